/// <summary>
/// What a special ability targets, with NONE at zero.
/// </summary>
public enum SpecialAbilityType
{
    NONE = 0,
    SUSPECT,
    EMPTY_SLOT,
    LOCATION,
    CARD_ABILITY
}
