/*
 * Interaction kinds: investigate, arrest, kill or ability, numbered 0 to 3.
 */
namespace Visual{
    public enum InteractionType{
        INVESTIGATE=0,

        ARREST = 1,

        KILL = 2,

        ABILITY = 3
    }
}
