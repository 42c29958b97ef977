/// <summary>
/// The possible states a case can be in (either mid-play, won, or lost)
/// </summary>
public enum CaseState
{
    /// <summary>
    /// MID_PLAY is 0, so a default CaseState is mid-play.
    /// </summary>
    MID_PLAY = 0,
    WON,
    LOST
}
