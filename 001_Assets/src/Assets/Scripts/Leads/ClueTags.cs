/*
 * Tags that classify a clue by role kind, quirk or ability.
 */
namespace Leads{
    public enum ClueTags{
        ROLE = 0,
        INNOCENT = 1,
        MEDDLER = 2,
        UNDERLING = 3,
        TRAITOR = 4,
        QUIRK = 5,
        ABILITY = 6
    }
}
