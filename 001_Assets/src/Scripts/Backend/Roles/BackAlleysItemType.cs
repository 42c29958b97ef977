/// <summary>
/// Item kinds numbered in blocks of a thousand by colour group: Lawful from 1001, Mischevious from
/// 2001, Illegal from 3001, counting up within each block.
/// </summary>
public enum BackAlleysItemType
{
    //Lawful
    STAB_VEST           = 1001,
    FALSE_POLICE_BADGE  = 1002,
    BUNDLE_OF_STRING    = 1003,
    FAMILIAL_LOCKET     = 1004,

    //Mischevious
    LIGHTER                 = 2001,
    FLIP_KNIFE              = 2002,

    //Illegal
    CERTIFICATE_OF_CREDIT   = 3001,
    WAD_OF_CASH             = 3002,
    THREE_SHOT_REVOLVER     = 3003,
    EVIL_MONOCLE            = 3004,
    SKEPTIC_LOOP            = 3005,

}
