using UnityEngine;

using System;
using System.Collections.Generic;

using GaldeRex.Maybe;

namespace BraleRo {
    /// <summary>
    /// CUSTOM is -1, so ENGLISH is 0 and each later entry counts up in order. Inserting an entry
    /// shifts the value of every entry after it.
    /// </summary>
    public enum Languages {
		CUSTOM = -1,
		ENGLISH,
		BULGARIAN,
		CZECH,
		DANISH,
		DUTCH,
		FINNISH,
		FRENCH,
		GERMAN,
		GREEK,
		HUNGARIAN,
		ITALIAN,
		NORWEGIAN,
		POLISH,
		ROMANIAN,
		RUSSIAN,
		PORTUGUESE,
		PORTUGUESE_BRAZIL,
		SPANISH,
		SPANISH_LATIN_AMERICA,
		SWEDISH,
		TURKISH,
		UKRAINIAN,
		CHINESE_SIMPLIFIED,
		CHINESE_TRADITIONAL,
		INDONESIAN,
		JAPANESE,
		KOREAN,
		THAI,
		VIETNAMESE,
		ARABIC,
		CATALAN
	}

	/// <summary>
	/// The one localisation handler of the game (a singleton that lives across scenes).<br/>
	/// Holds the current language and hands out the translations of the <see cref="LocalisationDataSO"/>:
	/// each <see cref="AssetKey"/> of a language is a CSV file (key, translation) loaded when first asked for.<br/>
	/// The default language is the text held in the code, so it never needs translating.
	/// </summary>
	public class BraleRoHandler : MonoBehaviour {
		#region Static
		public static BraleRoHandler instance { get; private set; }

		/// <summary>
		/// False while there is no handler or the current language is the default one (the text in the code)
		/// </summary>
		public static bool needs_translation => instance != null && instance.current_language != instance.default_language;
		#endregion Static

		#region Inspector Variables
		[Header("Data"), SerializeField]
		protected LocalisationDataSO data;
		#endregion Inspector Variables

		#region Variables
		public LanguageKey current_language { get; private set; }

		/// <summary>
		/// the csv files of the current language loaded so far, by asset
		/// </summary>
		private readonly Dictionary<AssetKey, Dictionary<string, string>> m_loaded_assets = new Dictionary<AssetKey, Dictionary<string, string>>();
		#endregion Variables

		#region Virtual Members
		protected virtual LanguageKey default_language => Languages.ENGLISH;

		protected virtual LanguageKey getInitialLanguage() => default_language;

		/// <summary>
		/// The default language is always there (it is the text in the code); others need data for them
		/// </summary>
		public virtual bool isLanguageSupported(LanguageKey _key) => _key == default_language || (data != null && data.isSupported(_key));

		/// <summary>
		/// Called once the current language changed: what was loaded for the previous language is let go
		/// </summary>
		protected virtual void onLanguageChange() => m_loaded_assets.Clear();
		#endregion Virtual Members

		#region Monobehaviour Functions
		protected virtual void Awake() {
			// A second handler, such as one from a reloaded scene, removes itself. This keeps the
			// first handler and its loaded language; the return stops it from taking over
			// instance.
			if(instance != null && instance != this) {
				Destroy(gameObject);
				return;
			}

			// Set before changeLanguage, so overrides of onLanguageChange can already reach
			// instance.
			instance = this;
			DontDestroyOnLoad(gameObject);
			LanguageKey language = getInitialLanguage();
			if(!isLanguageSupported(language)) {
				Debug.LogWarning($"Language {language} is not supported! Setting {default_language} instead.");
				language = default_language;
			}
			// Calls changeLanguage directly rather than setNewLanguage. Its equality check could
			// match the unset current_language and skip onLanguageChange at start.
			changeLanguage(language);
		}

		protected virtual void OnDestroy() {
			// Only the registered handler clears instance, so a duplicate destroyed in Awake
			// leaves the live one in place.
			if(instance == this) {
				instance = null;
			}
		}
		#endregion Monobehaviour Functions

		#region Language
		/// <summary>
		/// Sets the language the game is shown in. A language without data falls back to the default language.
		/// </summary>
		public void setNewLanguage(LanguageKey _language) {
			if(!isLanguageSupported(_language)) {
				Debug.LogWarning($"Language {_language} is not supported! Setting {default_language} instead.");
				_language = default_language;
			}

			// Checked after the fallback: asking for an unsupported language while on the default
			// does nothing and keeps the loaded assets.
			if(_language == current_language) {
				return;
			}

			changeLanguage(_language);
		}

		private void changeLanguage(LanguageKey _language) {
			// The language is set before onLanguageChange, so overrides see the new language.
			current_language = _language;
			onLanguageChange();
		}
		#endregion Language

		#region Translation
		/// <summary>
		/// Gets the translation of <paramref name="_key"/> in the asset <paramref name="_asset"/> of the current language.<br/>
		/// Returns false when there is none (no data for the language or the asset, or no text for the key); the caller then keeps its own text.<br/>
		/// <paramref name="_allow_asset_loading"/>: whether the asset's file may be loaded now if it is not yet.
		/// </summary>
		public bool translate(AssetKey _asset, string _key, out string _translation, bool _allow_asset_loading = true) {
			// On every false return the out value is an empty string.
			_translation = "";

			if(!tryGetAsset(_asset, _allow_asset_loading, out Dictionary<string, string> translations)) {
				return false;
			}

			// An empty cell counts as no translation, so the caller keeps its own text.
			if(!translations.TryGetValue(_key, out string found) || string.IsNullOrEmpty(found)) {
				return false;
			}

			_translation = found;
			return true;
		}

		/// <summary>
		/// Same as <see cref="translate(AssetKey, string, out string, bool)"/>, then puts the replacements in the translation in order at its markers {1}, {2}...
		/// </summary>
		public bool translateAndReplace(AssetKey _asset, string _key, out string _translation, params string[] _replace) {
			if(!translate(_asset, _key, out _translation, true)) {
				return false;
			}

			// Markers start at 1, and every copy of a marker is replaced. For example, "Hi {1},
			// {2}" with ("Ann", "Bo") gives "Hi Ann, Bo".
			for(int i = 0; i < _replace.Length; i++) {
				_translation = _translation.Replace($"{{{i + 1}}}", _replace[i]);
			}

			return true;
		}

		/// <summary>
		/// Calls <paramref name="_on_translated"/> with the translation of <paramref name="_key"/> if there is one
		/// </summary>
		public void tryTranslate(AssetKey _asset, string _key, Action<string> _on_translated, bool _allow_asset_loading = true) {
			if(translate(_asset, _key, out string translation, _allow_asset_loading)) {
				_on_translated(translation);
			}
		}

		/// <summary>
		/// Calls <paramref name="_on_translated"/> with the current language's sprite for <paramref name="_key"/> if there is one
		/// </summary>
		public void tryTranslate(SpriteAssetKey _asset, string _key, Action<Sprite> _on_translated) {
			// Sprites are not cached; each call reads the bank again.
			Maybe<LocalisationLanguageSO> language = getLanguageData();
			if(!language.is_some || !language.value.hasSpriteBank(_asset)) {
				return;
			}

			// A key missing from the bank is only logged, and the callback is not called.
			try {
				_on_translated(language.value.getSprite(_asset, _key));
			} catch(KeyNotFoundException) {
				Debug.LogWarning($"No sprite for key {_key} in sprite asset {_asset} for language {current_language}!");
			}
		}

		private Maybe<LocalisationLanguageSO> getLanguageData()
			=> data != null ? data[current_language] : new Maybe<LocalisationLanguageSO>();

		private bool tryGetAsset(AssetKey _asset, bool _allow_asset_loading, out Dictionary<string, string> _translations) {
			// A cached asset is returned even when loading is not allowed.
			if(m_loaded_assets.TryGetValue(_asset, out _translations)) {
				return true;
			}

			Maybe<LocalisationLanguageSO> language = getLanguageData();
			// With loading not allowed, an asset that is not loaded yet counts as no translation.
			if(!_allow_asset_loading || !language.is_some || !language.value.hasAsset(_asset)) {
				return false;
			}

			_translations = language.value.loadCSV(_asset);
			// Kept until onLanguageChange clears the cache.
			m_loaded_assets[_asset] = _translations;
			return true;
		}
		#endregion Translation
	}
}
