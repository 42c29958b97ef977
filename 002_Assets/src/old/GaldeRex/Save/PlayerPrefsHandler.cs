using UnityEngine;

namespace GaldeRex
{
namespace Save
{
	public static class PlayerPrefsHandler {
		/// <summary>
		/// Gets a player pref string, if it does not exist, then it returns the default value.
		/// </summary>
		/// <param name="_key">Key.</param>
		/// <param name="_default">Default.</param>
		public static string getPlayerPrefsString(string _key, string _default)
		{
			// HasKey is checked first so the caller's default applies to a missing key, rather
			// than the getter's own fallback.
			if (PlayerPrefs.HasKey (_key))
				return PlayerPrefs.GetString (_key);

			return _default;
		}

		/// <summary>
		/// Gets a player pref float, if it does not exist, then it returns the default value.
		/// </summary>
		/// <returns>The player prefs float.</returns>
		/// <param name="_key">Key.</param>
		/// <param name="_default">Default.</param>
		public static float getPlayerPrefsFloat(string _key, float _default = -1)
		{
			if (PlayerPrefs.HasKey (_key))
				return PlayerPrefs.GetFloat (_key);

			return _default;
		}

		/// <summary>
		/// Gets a player pref int, if it does not exist, then it returns the default value.
		/// </summary>
		/// <returns>The player prefs int.</returns>
		/// <param name="_key">Key.</param>
		/// <param name="_default">Default.</param>
		public static int getPlayerPrefsInt(string _key, int _default = -1)
		{
			if (PlayerPrefs.HasKey (_key))
				return PlayerPrefs.GetInt (_key);

			return _default;
		}

		/// <summary>
		/// Gets a player pref int (usable as bool), if it does not exist, then it returns the default value.
		/// </summary>
		/// <returns>The player prefs bool.</returns>
		/// <param name="_key">Key.</param>
		/// <param name="_default">Default.</param>
		public static bool getPlayerPrefsBool(string _key, bool _default = false)
		{
			// A missing key and a stored -1 both fall back to _default. Any other stored value
			// except 1, such as 0 or 2, reads as false.
			int number_found = getPlayerPrefsInt (_key);

			if (number_found != -1)
				return number_found == 1;

			return _default;
		}

		/// <summary>
		/// Sets a player pref.
		/// </summary>
		/// <param name="_key">Key.</param>
		/// <param name="_value">Value.</param>
		/// <param name="_save">If set to <c>true</c> saves all player prefs.</param>
		public static void savePlayerPref(string _key, string _value, bool _save = true)
		{
			PlayerPrefs.SetString (_key, _value);

			// Save writes every pending pref, not just this key. Pass false when setting several
			// keys and save once at the end.
			if(_save)
				PlayerPrefs.Save ();
		}

		/// <summary>
		/// Sets a player pref.
		/// </summary>
		public static void savePlayerPref(string _key, float _value, bool _save = true)
		{
			PlayerPrefs.SetFloat (_key, _value);

			if(_save)
				PlayerPrefs.Save ();
		}

		/// <summary>
		/// Sets a player pref.
		/// </summary>
		public static void savePlayerPref(string _key, int _value, bool _save = true)
		{
			PlayerPrefs.SetInt (_key, _value);

			if(_save)
				PlayerPrefs.Save ();
		}

		/// <summary>
		/// Sets a player pref (as an int).
		/// </summary>
		public static void savePlayerPref(string _key, bool _value, bool _save = true)
		{
			// Bools are stored as 1 or 0, which getPlayerPrefsBool maps back to true or false.
			savePlayerPref (_key, _value ? 1 : 0, _save);
		}

		/// <summary>
		/// Checks if a player pref exists before deleting it.
		/// </summary>
		public static void removePlayerPref(string _key)
        {
			if (!PlayerPrefs.HasKey (_key))
				return;

			PlayerPrefs.DeleteKey (_key);
		}

		/// <summary>
		/// Deletes all player preferences.
		/// </summary>
		public static void removeAllPlayerPrefs()
        {
			// This removes every key, including ones not written through this class.
			PlayerPrefs.DeleteAll ();
		}
	}
}
}
