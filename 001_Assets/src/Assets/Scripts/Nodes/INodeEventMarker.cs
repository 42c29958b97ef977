namespace Nodes{
    // marks a node that is an event the events runner plays
    public interface INodeEventMarker{
    }
}
