/// <summary>
///     How role positions are relative to the queried role
/// </summary>
public enum GCPosition
{
    /// <summary>
    /// ADJACENT is 0 and so the default value.
    /// </summary>
    ADJACENT = 0,
    SURROUNDING,
    NOT_ADJACENT,
    NOT_SURROUNDING,
    BOARD_EDGE,
    BOARD_INNER,
    COLUMN,
    ROW,
    COLUMN_OR_ROW
}
