namespace Nodes{
    // marks a node that gives a piece of dialogue text (the string nodes)
    public interface INodeStringMarker{
    }
}
