/// <summary>
/// The list of possible classifications a role could have; Innocent, Meddler, Underling and Traitor.
/// </summary>
public enum RoleClassifications
{
    /// <summary>
    /// INNOCENT is 0 and so the default value.
    /// </summary>
    INNOCENT = 0,
    MEDDLER,
    UNDERLING,
    TRAITOR
}
