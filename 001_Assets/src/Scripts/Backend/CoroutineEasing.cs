/// <summary>
/// Easing modes grouped by tens: plain curves from 10, back variants from 20.
/// </summary>
public enum CoroutineEasing
{
    NONE = 0,

    IN_OUT = 10,
    IN,
    OUT,
    IN_OUT_BACK = 20,
    IN_BACK,
    OUT_BACK
}
