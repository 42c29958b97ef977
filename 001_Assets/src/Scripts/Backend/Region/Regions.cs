/// <summary>
/// The different regions the game contains (and eventually the DLC as well!)
/// </summary>
public enum Regions
{
    /// <summary>
    /// For loading the Demo
    /// </summary>
    DEMO = -1,

    /// <summary>
    /// Place holder to stop saves from crashing :)
    /// </summary>
    NONE = 0,

    /// <summary>
    /// For Testing
    /// </summary>
    TEST_1,
    
    /// <summary>
    /// For Unlocking Testing QUIRK_I
    /// </summary>
    QUIRK_I,
    
    /// <summary>
    /// For Unlocking Testing QUIRK_II
    /// </summary>
    QUIRK_II,
    
    /// <summary>
    /// For Unlocking Testing QUIRK_III
    /// </summary>
    QUIRK_III,

    /// <summary>
    /// Playtest Region 
    /// </summary>
    PLAYTEST = 11,

    /// <summary>
    /// Playtest Region Quirks
    /// </summary>
    PLAYTEST_QUIRKS = 12,

    /// <summary>
    /// TEST_1 through QUIRK_III are implicitly 1 to 4, counting on from NONE. CUSTOM is pinned at
    /// 99, below the story regions that start at 101.
    /// </summary>
    CUSTOM = 99,

    /// <summary>
    /// The first case and region! 
    /// <para>NOTE: has some special rules around cases when first beaten / lost </para>
    /// </summary>
    OFFICE = 101,

    /// <summary>
    /// The first major DLC case!
    /// <para>Contains the following Case Classes: <see cref="CasinoCase.CasinoCase"/></para>
    /// </summary>
    CASINO = 111,

    /// <summary>
    /// a potential second major DLC case!
    /// </summary>
    DOCKS = 121,

    /// <summary>
    /// The idea third major DLC case!
    /// </summary>
    SYNDICATE = 131,

    /// <summary>
    /// Sits at 201, apart from the 101–131 run spaced by tens. Explicit values keep these numbers
    /// fixed if members are added between them.
    /// </summary>
    BACK_ALLEYS = 201,
}
