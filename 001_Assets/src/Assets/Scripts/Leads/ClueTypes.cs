/*
 * Kinds of clue: a role suspected, in play or not in play, or a quirk in play.
 */
namespace Leads{
    public enum ClueTypes{
        ROLE_SUSPECTED = 0,

        ROLE_IN_PLAY = 1,

        ROLE_NOT_IN_PLAY = 2,

        QUIRK_IN_PLAY = 3
    }
}
