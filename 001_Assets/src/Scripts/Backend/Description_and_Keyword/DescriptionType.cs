/// <summary>
/// Description text kinds: main, lying-or-tainted, and special.
/// </summary>
public enum DescriptionType
{
    MAIN = 0,
    LYING_OR_TAINTED,
    SPECIAL
}
