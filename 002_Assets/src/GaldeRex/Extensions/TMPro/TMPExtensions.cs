namespace GaldeRex.Extensions.TMPro {
    /// <summary>
    /// Extensions for TextMeshPro texts. Its one user (Hover/TextLinkHover.cs) imports it statically and,
    /// as it stands, calls nothing of it: the text helpers it uses live in StringExtensions and UnityExtensions.
    /// </summary>
    public static class TMPExtensions {
    }
}
