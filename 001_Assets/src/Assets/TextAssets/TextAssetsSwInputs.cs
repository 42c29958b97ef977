/// <summary>
/// Pad inputs numbered 100 to 125 in ON/OFF pairs, following the SD enum; the joystick members
/// reuse 148 and 149 like the other pad enums.
/// </summary>
public enum TextAssetsSwInputs{
    A_ON = 100,
    A_OFF = 101,


    B_ON = 102,
    B_OFF = 103,


    X_ON = 104,
    X_OFF = 105,


    Y_ON = 106,
    Y_OFF = 107,


    L_ON = 108,
    L_OFF = 109,
    SL_ON = 110,
    SL_OFF = 111,
    ZL_ON = 112,
    ZL_OFF = 113,


    R_ON = 114,
    R_OFF = 115,
    SR_ON = 116,
    SR_OFF = 117, 
    ZR_ON = 118,
    ZR_OFF = 119, 


    PLUS_ON = 120,
    PLUS_OFF = 121,


    MINUS_ON = 122,
    MINUS_OFF = 123,


    HOME_ON = 124,
    HOME_OFF = 125,

    LEFT_JOYSTICK = 148,
    RIGHT_JOYSTICK = 149
}
