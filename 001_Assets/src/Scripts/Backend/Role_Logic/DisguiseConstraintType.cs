/// <summary>
/// Not really used anymore TBH but allows me the option to strictly disallow something, rather than just turning it off when lying
/// </summary>
public enum DisguiseConstraintType
{
    /// <summary>
    /// ALWAYS_IGNORE is 0 and so the default value.
    /// </summary>
    ALWAYS_IGNORE = 0,
    IGNORE_WHEN_LYING,
    NEVER_IGNORE
}
