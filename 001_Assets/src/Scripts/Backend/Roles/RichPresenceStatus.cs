/// <summary>
/// Used as an intermediate for Steam / Discord rich presence
/// </summary>
public enum RichPresenceStatus
{
    /// <summary>
    /// MAINMENU is 0 and so the default value.
    /// </summary>
    MAINMENU = 0,
    GENERIC_CASE,
    OFFICE,
    CASINO,
    DOCKS,
    SYNDICATE,
    CASE_CREATOR
}
