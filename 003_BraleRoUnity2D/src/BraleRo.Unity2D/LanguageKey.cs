using System;
using UnityEngine;

namespace BraleRo {
	/// <summary>
	/// The key a language is known by in the localisation data: one of <see cref="Languages"/>, and converts to and from it.
	/// </summary>
	[Serializable]
	public struct LanguageKey : IEquatable<LanguageKey> {
		[SerializeField]
		private Languages language;

		public LanguageKey(Languages _language) {
			language = _language;
		}

		/// <summary>
		/// The language of mainland China
		/// </summary>
		public static LanguageKey CHINA => Languages.CHINESE_SIMPLIFIED;

		public static implicit operator LanguageKey(Languages _language) => new LanguageKey(_language);
		public static implicit operator Languages(LanguageKey _key) => _key.language;

		public bool Equals(LanguageKey _other) => language == _other.language;
		public override bool Equals(object _obj) => _obj is LanguageKey other && Equals(other);
		public override int GetHashCode() => language.GetHashCode();

		public static bool operator ==(LanguageKey _a, LanguageKey _b) => _a.Equals(_b);
		public static bool operator !=(LanguageKey _a, LanguageKey _b) => !_a.Equals(_b);

		public override string ToString() => language.ToString();
	}
}
