/// <summary>
/// Pad inputs numbered 36 to 67, picking up where the keyboard run stops, in ON/OFF pairs with ALT
/// variants; the joystick members reuse 148 and 149 like the other pad enums.
/// </summary>
public enum TextAssetsPSInputs{
    CIRCLE_ON = 36,
    CIRCLE_OFF = 37,


    X_ON = 38,
    X_OFF = 39,


    SQUARE_ON = 40,
    SQUARE_OFF = 41,

    TRIANGLE_ON = 42,
    TRIANGLE_OFF = 43,

    L1_ON = 44,
    L1_OFF = 45,
    L1_ALT_ON = 46,
    L1_ALT_OFF = 47,
    L2_ON = 48,
    L2_OFF = 49,
    L2_ALT_ON = 50,
    L2_ALT_OFF = 51,

    R1_ON = 52,
    R1_OFF = 53,
    R1_ALT_ON = 54,
    R1_ALT_OFF = 55,
    R2_ON = 56,
    R2_OFF = 57,
    R2_ALT_ON = 58,
    R2_ALT_OFF = 59,

    CREATE_ON= 60,
    CREATE_OFF = 61,
    CREATE_ALT_ON= 62,
    CREATE_ALT_OFF = 63,
    OPTIONS_ON = 64,
    OPTIONS_OFF = 65,
    OPTIONS_ALT_ON = 66,
    OPTIONS_ALT_OFF = 67,

    LEFT_JOYSTICK = 148,
    RIGHT_JOYSTICK = 149
}
