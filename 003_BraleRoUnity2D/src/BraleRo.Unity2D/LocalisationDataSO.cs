/*
 * Maps each language key to that language's data asset. The handler reads it through the indexer,
 * which gives an empty Maybe for a language not in the map.
 */
using GaldeRex.Maybe;
using GaldeRex.Serializable;
using UnityEngine;

namespace BraleRo {
	[CreateAssetMenu(menuName = "ScriptableObject/Localisation Data")]
	public class LocalisationDataSO : ScriptableObject {
		[Header("Languages"), SerializeField] private SerializableDictionary<LanguageKey, LocalisationLanguageSO> languages;

		public Maybe<LocalisationLanguageSO> this[LanguageKey _lang] => languages.ContainsKey(_lang) ? languages[_lang].maybe() : new Maybe<LocalisationLanguageSO>();

		public bool isSupported(LanguageKey _lang) => languages.ContainsKey(_lang);
	}
}
