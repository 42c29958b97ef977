/// <summary>
/// How an input binding triggers: click or press, press only, or hold.
/// </summary>
public enum InputActionType
{
    CLICK_OR_PRESS = 0,
    PRESS,
    HOLD
}
