namespace BraleRo {
	/// <summary>
	/// BraleRo's extension methods. Imported whole (<c>using static</c>) by the codex menu, which calls none of them yet.
	/// </summary>
	public static class BraleRoExtensions {
	}
}
