public enum RegionEventsType
{
    /// <summary>
    /// Starts at 100, so 0 is no member and a default value matches no event. MAX follows at 103.
    /// </summary>
    ROLE_SET_CHOICE = 100,
    ROLE_REMOVAL_CHOICE,
    QUIRK_CHOICE,
    /// <summary> Past the last event type: an improper value for unset data </summary>
    MAX
}
