/// <summary>
/// Every member carries an explicit number, so reordering or inserting names leaves existing values
/// unchanged. A new achievement should take the next unused number (31 here) rather than shift the
/// others.
/// </summary>
public enum Achiements
{
    // Story Achievements
    COMPLETE_LEAD = 0,
    UNLOCK_CASINO = 1,
    UNLOCK_DOCKS = 2,
    UNLOCK_SYNDICATE = 3,
    BEAT_SYNDICATE = 4,

    /// <summary>
    /// Complete the first regions "story case"
    /// </summary>
    OFFICE_COMPLETE = 5,
    CASINO_COMPLETE = 6,
    DOCKS_COMPLETE = 7,
    CHALLENGE_ACCEPTED = 8,
    COMPLETE_ALT_MODE = 9,
    GOOD_ENDING = 10,
    BAD_ENDING = 11,

    // Special Gameplay Achievements
    DECISIVE_DETECTIVE = 12,
    ONE_FOR_THE_TEAM = 13,
    FLAWLESS_MIND = 14,
    SELF_RELIANT = 15,

    // Minor Gameplay Achievements
    NO_OVERTIME_PAY = 16,
    SUCCESSFUL_GAMBLER = 17,
    MONEY_MAKER = 18,
    POCKET_ROCKETS = 19,
    ECOLOGIST = 20,

    // BASE STAT ACHIEVEMENTS

    /// <summary>
    /// Investigate Roles
    /// </summary>
    INVESTIGATE_ROLES = 21,

    /// <summary>
    /// Arrest Roles
    /// </summary>
    ARREST_ROLES = 22,

    /// <summary>
    /// Cause Deaths
    /// </summary>
    KILL_ROLES = 23,

    /// <summary>
    /// Use abilities
    /// </summary>
    USE_ABILITIES = 24,

    /// <summary>
    /// Spend chips
    /// </summary>
    SPEND_CHIPS = 25,

    /// <summary>
    /// Use fuel
    /// </summary>
    USE_FUEL = 26,

    /// <summary>
    /// Dredge roles
    /// </summary>
    DREDGE_ROLES = 27,

    /// <summary>
    /// Place stamps
    /// </summary>
    PLACE_STAMPS = 28,

    /// <summary>
    /// Solve cases 
    /// </summary>
    SOLVE_CASES = 29,

    /// <summary>
    /// Solve cases without making a mistake
    /// </summary>
    SOLVE_CASES_FLAWLESS = 30,
}
