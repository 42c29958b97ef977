using UnityEngine;

/// <summary>
/// Our wrapper over the Steam client (Steamworks): rich presence, the user's id, the overlay and the interface language.
/// <para>This build has no STEAM_BUILD define: Steam is not running, so the game behaves as it does without Steam
/// (no rich presence, a local user id, no Steam Deck, urls open in the browser, the interface language is English).</para>
/// </summary>
public static class SteamHandler
{
	/// <summary>
	/// The user id used when Steam does not give one: the name of the save folder under <see cref="Application.persistentDataPath"/>.
	/// </summary>
	public const string local_user_id = "local";

	/// <summary>
	/// Steam's language name given when Steam does not give one.
	/// </summary>
	public const string default_interface_language = "english";

	/// <summary>
	/// Sets the Steam rich presence; without Steam there is none to set.
	/// </summary>
	public static void setStatusRichPresence(RichPresenceStatus _status) { }

	/// <summary>
	/// The user's 64 bit id, naming the folder of their saves; without Steam, the local user id.
	/// </summary>
	public static string getUser64BitID() => local_user_id;

	/// <summary>
	/// Is the game running on a Steam Deck? Only Steam can tell: false without it.
	/// </summary>
	public static bool onSteamDeck() => false;

	/// <summary>
	/// Opens the url in the Steam overlay; without Steam, in the browser.
	/// </summary>
	public static void openUrlInSteamOverlay(string _url) => Application.OpenURL(_url);

	/// <summary>
	/// Steam's interface language (Steam's language name, e.g. "english"); without Steam, English.
	/// </summary>
	public static string getSteamInterfaceLanguage() => default_interface_language;
}
