/// <summary>
/// Six price tiers, from VERY_CHEAP at zero to ULTRA_EXPENSIVE at five.
/// </summary>
public enum BackAlleysItemCost
{
    VERY_CHEAP       = 0,
    CHEAP            = 1,
    NORMAL           = 2,
    PRICEY           = 3,
    EXPENSIVE        = 4,
    ULTRA_EXPENSIVE  = 5,
}
