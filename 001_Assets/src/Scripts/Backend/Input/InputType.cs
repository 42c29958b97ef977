/// <summary>
/// Input device kinds, with UNKNOWN at -1 and the other values from zero.
/// </summary>
public enum InputType
{
    UNKNOWN = -1,
    KBM = 0,
    G_PS,
    G_XBOX,
    G_SWITCH,
    STEAM_DECK,
    G_UNKNOWN
}
