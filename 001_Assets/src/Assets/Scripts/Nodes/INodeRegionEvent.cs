namespace Nodes{
    // marks a region node that is an event between cases (role removal, quirk addition)
    public interface INodeRegionEvent{
    }
}
