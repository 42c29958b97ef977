/// <summary>
/// Enum for all the case types
/// <para>NOTE: each new case must get it's own case type</para>
/// </summary>
public enum CaseType
{
    /// <summary>
    /// Place for this one shot to go
    /// </summary>
    CLOCK = 0,

    /// <summary>
    /// The docks-esque case
    /// </summary>
    DOCKS,

    /// <summary>
    /// The casino-esque case
    /// </summary>
    CASINO,
    /// <summary>
    /// Implicitly 3, counting on from CASINO. Inserting a member above it shifts its value.
    /// ALL_RANDOM sits at -1, outside this run.
    /// </summary>
    BACK_ALLEYS,
    /// <summary>
    /// A lead whose cases are of any type (CaseToCaseLead)
    /// </summary>
    ALL_RANDOM = -1,
}
