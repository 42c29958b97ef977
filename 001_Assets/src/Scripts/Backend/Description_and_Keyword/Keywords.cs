/// <summary>
/// Groups start on round bases (100, 200, …). Members without a value count on from the previous
/// one.
/// </summary>
public enum Keywords
{
    // Generic terms
    ROLE = 0,
    TARGET,
    BOARD,
    ALIGNMENT,
    REPUTATION,
    REPUTATION_STATUS,
    ADDRESS,
    LOCATION,
    SUSPECT_LIST,
    CLASSIFICATION,
    TRUTHFUL,
    QUIRK,
    CASE,

    // Role Info Effects
    ANNOUNCE = 100,
    PRETEND,
    LIE,
    TAINT,
    REVEAL,
    TRANSFORM,

    // Game States
    INVESTIGATE = 200,
    UNINVESTIGATED,
    ARREST,
    UNARRESTED,
    KILL,
    DEAD,
    ALIVE,
    OBSCURE,
    SUSPECTED,
    IN_PLAY,
    NOT_IN_PLAY,
    
    // Game Interactions (for tooltips)
    ABILITY,
    /// <summary>
    /// This group has no base of its own and continues the game-state run: ABILITY is 211,
    /// APPEARANCE 212, SELF_CONFIRM 213.
    /// </summary>
    APPEARANCE,
    SELF_CONFIRM,

    // Directions
    CARDINALLY_ADJACENT = 300,
    SURROUNDING,
    CA_NEIGHBOURS,
    S_NEIGHBOURS,
    STEPS,

    // Docks Case Stuff
    BOAT = 400,
    FUEL,
    HIDE,
    DREDGE,

    // Casino Case Stuf
    CHIPS = 500,
    CARD,
    CARD_VALUE,
    CARD_SUIT,
    JOKER,
    FACE_CARD,
    SUIT_ASSOCIATION,

    // Backal Alleys Case Stuff
    CREDITS = 600,
    ITEM,
    POCKET,
    HOLD,
    HEALTH,
    STEAL,

    // Case Creator
    LEAD = 1001,
    STAMP,
    // Misc
    EVENT,
    /// <summary>
    /// Counts on from LEAD = 1001: STAMP 1002, EVENT 1003, PRIME_SUSPECTS 1004.
    /// </summary>
    PRIME_SUSPECTS
}
