/// <summary>
/// Pad inputs numbered 68 to 99, following the PS enum, in ON/OFF pairs including L4, L5, R4 and
/// R5; LEFT_JOYSTICK and RIGHT_JOYSTICK reuse 148 and 149.
/// </summary>
public enum TextAssetsSDInputs{
    A_ON = 68,
    A_OFF = 69,

    B_ON = 70, 
    B_OFF = 71,

    X_ON = 72,
    X_OFF = 73,

    Y_ON = 74,
    Y_OFF = 75,


    L1_ON = 76,
    L1_OFF = 77,
    L2_ON = 78,
    L2_OFF = 79,

    L4_ON = 80,
    L4_OFF = 81,
    L5_ON = 82,
    L5_OFF = 83,

    R1_ON = 84,
    R1_OFF = 85,
    R2_ON = 86,
    R2_OFF = 87,

    R4_ON = 88,
    R4_OFF = 89,
    R5_ON = 90,
    R5_OFF = 91,


    VIEW_ON = 92,
    VIEW_OFF = 93,
    OPTIONS_ON = 94,
    OPTIONS_OFF = 95,
    QUICKACCESS_ON = 96,
    QUICKACCESS_OFF = 97,
    GUIDE_ON = 98,
    GUIDE_OFF = 99,

    LEFT_JOYSTICK = 148,
    RIGHT_JOYSTICK = 149
}
