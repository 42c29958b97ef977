namespace Nodes{
    // marks a node that answers a gate node's question
    public interface IPredicateNodeMarker{
    }
}
