/// <summary>
/// Four item colour tiers, numbered zero to three.
/// </summary>
public enum BackAlleysItemColour
{
    LAWFUL       = 0,
    MISCHEVIOUS  = 1,
    ILLEGAL      = 2,
    BLACKMARKET  = 3,
}
