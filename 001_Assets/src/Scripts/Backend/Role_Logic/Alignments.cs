/// <summary>
/// There are only two alignments, Good and Evil.
/// <para>
///     Many roles will interact differently with people of differing alignments (Eg a good role might want to arest an
///     evil one)
/// </para>
/// </summary>
public enum Alignments { GOOD = 0, EVIL }
