namespace Nodes{
    // marks a region node that offers a choice of role sets
    public interface INodeRoleSets{
    }
}
