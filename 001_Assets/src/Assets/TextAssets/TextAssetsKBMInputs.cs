/// <summary>
/// Keyboard and mouse inputs in ON/OFF pairs with consecutive values from 10 to 35, plus a
/// MIDDLE_CLOCK pair at 146 and 147; these values do not overlap the other TextAssets input enums.
/// </summary>
public enum TextAssetsKBMInputs{
    ENTER_ON = 10,
    ENTER_OFF = 11,

    ENTER_ALT_ON = 12,
    ENTER_ALT_OFF = 13,

    ESCAPE_ON = 14,
    ESCAPE_OFF = 15,

    SPACE_ON = 16,
    SPACE_OFF = 17,

    TAB_ON = 18,
    TAB_OFF = 19,

    BACK_ON = 20,
    BACK_OFF = 21,

    SHIFT_ON = 22,
    SHIFT_OFF = 23,

    LEFT_CLICK_ON = 24,
    LEFT_CLICK_OFF = 25,

    RIGHT_CLICK_ON = 26,
    RIGHT_CLICK_OFF = 27,

    DOWN_ON = 28,
    DOWN_OFF= 29,
    LEFT_ON = 30,
    LEFT_OFF= 31,
    UP_ON = 32,
    UP_OFF = 33,
    RIGHT_ON = 34,
    RIGHT_OFF = 35,

    MIDDLE_CLOCK_OFF = 146,
    MIDDLE_CLOCK_ON = 147,
}
