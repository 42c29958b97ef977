/// <summary>
/// Disguise look targets: NOT_SET is -1, the others are numbered zero to six.
/// </summary>
public enum DisguiseTarget
{
    NOT_SET = -1,
    SUSPECTED = 0,
    IN_PLAY = 1,
    NOT_IN_PLAY = 2,
    CUSTOM_SUSPECTED = 3,
    SPECIFIC_ROLE = 4,
    CUSTOM_IN_PLAY = 5,
    CUSTOM_NOT_IN_PLAY = 6
}
