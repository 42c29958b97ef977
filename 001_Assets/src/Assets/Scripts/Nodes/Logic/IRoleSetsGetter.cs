/*
 * Kinds of role set: standard, challenge and traitor.
 */
using GaldeRex.Maybe;

namespace Nodes.Logic{
    public enum RoleSetsType{
        STANDARD = 0,
        CHALLENGE = 1,
        TRAITOR = 2
    }
}
