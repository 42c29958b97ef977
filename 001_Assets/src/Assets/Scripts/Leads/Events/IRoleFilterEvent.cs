/*
 * Lets an event decide whether a given role may appear.
 */
namespace Leads{
    public interface IRoleFilterEvent{
        bool canRoleAppear(Roles _role);
    }
}
