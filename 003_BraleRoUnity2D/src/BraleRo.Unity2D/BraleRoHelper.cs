using UnityEngine;

namespace BraleRo {
	public static class BraleRoHelper {
		#region Options
		public const string options_start = "{#";
		public const string options_end = "}";
		public const char options_separator = '/';

		/// <summary>
		/// Picks one option of each option marker in the text: {#first/second} gives "first" if <paramref name="_first_option"/>, else "second".<br/>
		/// e.g. "a{#/n} apple" gives "a apple" / "an apple"; "{#is/are}" gives "is" / "are".
		/// </summary>
		public static string checkOption(string _text, bool _first_option) {
			if(string.IsNullOrEmpty(_text)) {
				return _text;
			}

			int start = _text.IndexOf(options_start, System.StringComparison.Ordinal);
			while(start >= 0) {
				int end = _text.IndexOf(options_end, start + options_start.Length, System.StringComparison.Ordinal);
				if(end < 0) {
					Debug.LogError($"Option marker not closed in text: {_text}");
					return _text;
				}

				string options = _text.Substring(start + options_start.Length, end - start - options_start.Length);
				int separator = options.IndexOf(options_separator);
				string chosen = separator < 0
					? (_first_option ? options : "")
					: (_first_option ? options.Substring(0, separator) : options.Substring(separator + 1));

				_text = _text.Substring(0, start) + chosen + _text.Substring(end + options_end.Length);
				start = _text.IndexOf(options_start, start + chosen.Length, System.StringComparison.Ordinal);
			}

			return _text;
		}

		/// <summary>
		/// <see cref="checkOption(string, bool)"/> where the first option is the singular and the second the plural: "step{#/s}"
		/// </summary>
		public static string checkPlural(string _text, bool _singular)
			=> checkOption(_text, _singular);
		#endregion Options

		#region Languages
		/// <summary>
		/// The language for the language name that Steam gives (its API language code: "english", "schinese", "latam"...).<br/>
		/// Unknown names give English.
		/// </summary>
		public static Languages getLanguageFromSteam(string _steam_language)
			=> (_steam_language ?? "").Trim().ToLowerInvariant() switch {
				"english" => Languages.ENGLISH,
				"bulgarian" => Languages.BULGARIAN,
				"czech" => Languages.CZECH,
				"danish" => Languages.DANISH,
				"dutch" => Languages.DUTCH,
				"finnish" => Languages.FINNISH,
				"french" => Languages.FRENCH,
				"german" => Languages.GERMAN,
				"greek" => Languages.GREEK,
				"hungarian" => Languages.HUNGARIAN,
				"italian" => Languages.ITALIAN,
				"norwegian" => Languages.NORWEGIAN,
				"polish" => Languages.POLISH,
				"romanian" => Languages.ROMANIAN,
				"russian" => Languages.RUSSIAN,
				"portuguese" => Languages.PORTUGUESE,
				"brazilian" => Languages.PORTUGUESE_BRAZIL,
				"spanish" => Languages.SPANISH,
				"latam" => Languages.SPANISH_LATIN_AMERICA,
				"swedish" => Languages.SWEDISH,
				"turkish" => Languages.TURKISH,
				"ukrainian" => Languages.UKRAINIAN,
				"schinese" => Languages.CHINESE_SIMPLIFIED,
				"tchinese" => Languages.CHINESE_TRADITIONAL,
				"indonesian" => Languages.INDONESIAN,
				"japanese" => Languages.JAPANESE,
				"koreana" => Languages.KOREAN,
				"korean" => Languages.KOREAN,
				"thai" => Languages.THAI,
				"vietnamese" => Languages.VIETNAMESE,
				"arabic" => Languages.ARABIC,
				_ => Languages.ENGLISH,
			};
		#endregion Languages
	}
}
