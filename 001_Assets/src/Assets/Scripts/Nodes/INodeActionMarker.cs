namespace Nodes{
    // marks a story node that acts when the navigator reaches it (dialogue, wait, variable, events ...)
    public interface INodeActionMarker{
    }
}
