/// <summary>
/// <para> A list of markers used in generating a case </para>
/// <para><seealso href="Scripts/Backend/Cases/CaseGenerator.cs">CaseGenerator</seealso> </para>
/// </summary>
public enum RoleGenerationMarkers
{
    /// <summary>
    /// Implicitly numbered from 0, so inserting a member mid-list shifts every later value.
    /// </summary>
    SELF_CONFIRM = 0,
    CANT_SPAWN_NATURALLY,
    HAS_ABILITY,
    CANT_BE_ONLY_NOT_IN_PLAY,
    INVESTIGATION_BLOCKER,
    OBSCURES,
    HIDES,
    TAINTS,
    LEADS,
    IMPACTS_TOWN_KNOWLEDGE,
    FISH
}
