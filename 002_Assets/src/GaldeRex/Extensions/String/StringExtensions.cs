using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GaldeRex.Extensions.String {
	/// <summary> String helpers, mostly TextMeshPro rich-text tags. </summary>
	public static class StringExtensions {
		#region [Rich Text]
		/// <summary> Puts _start before and _end after the string. </summary>
		public static string sandwichString(this string _string, string _start, string _end) => _start + _string + _end;

		/// <summary> Puts the first string of the pair before and the second after the string. </summary>
		public static string sandwichString(this string _string, (string start, string end) _sandwich) => _sandwich.start + _string + _sandwich.end;

		/// <summary> &lt;b&gt;string&lt;/b&gt; </summary>
		public static string bold(this string _string) => _string.sandwichString("<b>", "</b>");

		/// <summary> &lt;i&gt;string&lt;/i&gt; </summary>
		public static string italics(this string _string) => _string.sandwichString("<i>", "</i>");

		/// <summary> &lt;color=#RRGGBB&gt;string&lt;/color&gt; (#RRGGBBAA when the colour is not opaque). </summary>
		public static string sandwichWithColour(this string _string, Color _colour) =>
			_string.sandwichString("<color=#" + toHex(_colour) + ">", "</color>");

		/// <summary> Same as sandwichWithColour. </summary>
		public static string colour(this string _string, Color _colour) => _string.sandwichWithColour(_colour);

		/// <summary> &lt;link="id"&gt;string&lt;/link&gt; </summary>
		public static string link(this string _string, string _link_id) => _string.sandwichString("<link=\"" + _link_id + "\">", "</link>");

		/// <summary> &lt;size=N%&gt;string&lt;/size&gt;: the size relative to the text's own, in percent. </summary>
		public static string sizeRelative(this string _string, float _percent) =>
			_string.sandwichString("<size=" + _percent.ToString(CultureInfo.InvariantCulture) + "%>", "</size>");

		private static string toHex(Color _colour) {
			// Clamping keeps each channel within 0 to 255, so X2 always yields exactly two digits.
			int r = Mathf.RoundToInt(Mathf.Clamp01(_colour.r) * 255f);
			int g = Mathf.RoundToInt(Mathf.Clamp01(_colour.g) * 255f);
			int b = Mathf.RoundToInt(Mathf.Clamp01(_colour.b) * 255f);
			int a = Mathf.RoundToInt(Mathf.Clamp01(_colour.a) * 255f);
			// Opaque red gives "FF0000"; fully transparent red gives "FF000000".
			return a == 255 ? $"{r:X2}{g:X2}{b:X2}" : $"{r:X2}{g:X2}{b:X2}{a:X2}";
		}
		#endregion

		#region [Cutting]
		/// <summary> The string with its first letter in upper case. </summary>
		public static string firstToUpper(this string _string) {
			// Indexing [0] would throw on an empty string, so null and empty are returned
			// unchanged.
			if (string.IsNullOrEmpty(_string))
				return _string;
			return char.ToUpper(_string[0]) + _string.Substring(1);
		}

		/// <summary> The string without its last _count characters (empty if it is shorter). </summary>
		public static string removeFromEnd(this string _string, int _count) =>
			_count >= _string.Length ? "" : _string.Substring(0, _string.Length - Math.Max(0, _count));

		/// <summary> What follows the first _substring (with _substring itself kept in front if _keep_substring);
		/// the whole string if _substring is not in it. </summary>
		public static string removeUntilSubstring(this string _string, string _substring, bool _keep_substring) {
			// Ordinal comparison keeps the current culture from changing which match is found.
			int at = _string.IndexOf(_substring, StringComparison.Ordinal);
			if (at < 0)
				return _string;
			return _string.Substring(_keep_substring ? at : at + _substring.Length);
		}

		/// <summary> What comes before the first _substring; the whole string if _substring is not in it. </summary>
		public static string untilSubstring(this string _string, string _substring) {
			int at = _string.IndexOf(_substring, StringComparison.Ordinal);
			return at < 0 ? _string : _string.Substring(0, at);
		}
		#endregion

		#region [Numbers]
		/// <summary> A duration in seconds as text: the _units largest units among days, hours, minutes and seconds.
		/// With _letters "1h 05m", else "01:05"; with _skip_empty_leading the units that are zero at the front are left out. </summary>
		public static string toTime(this float _seconds, int _units, bool _letters, bool _skip_empty_leading) {
			// Negative input counts as zero and fractions are dropped, so 59.9 shows as 59
			// seconds.
			long total = (long)Math.Floor(Math.Max(0f, _seconds));
			// Days are not wrapped, the others are; 90061 seconds splits into 1d, 1h, 1m, 1s.
			List<(long value, string letter)> parts = new List<(long, string)> {
				(total / 86400, "d"),
				(total / 3600 % 24, "h"),
				(total / 60 % 60, "m"),
				(total % 60, "s"),
			};
			int first = 0;
			// The loop stops at the seconds part, so a zero duration still shows "0s" or "00"
			// rather than nothing.
			if (_skip_empty_leading)
				while (first < parts.Count - 1 && parts[first].value == 0)
					first++;
			else
				first = 0;

			List<string> shown = new List<string>();
			// At least one unit is shown even when _units is zero or negative.
			for (int i = first; i < parts.Count && shown.Count < Math.Max(1, _units); i++) {
				bool leading = shown.Count == 0;
				string number = leading ? parts[i].value.ToString() : parts[i].value.ToString("00");
				// With letters only the first unit is unpadded ("1h 05m"), while the colon form
				// pads every unit ("01:05"); 3900 seconds with two units gives either.
				shown.Add(_letters ? number + parts[i].letter : (leading ? parts[i].value.ToString("00") : number));
			}
			return string.Join(_letters ? " " : ":", shown);
		}
		#endregion
	}
}
