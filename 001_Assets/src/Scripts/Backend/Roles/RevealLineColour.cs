/// <summary>
/// Colours for reveal lines, numbered from WHITE at zero.
/// </summary>
public enum RevealLineColour
{
    WHITE = 0,
    BLACK,
    BLUE,
    YELLOW,
    RED,
    PURPLE
}
