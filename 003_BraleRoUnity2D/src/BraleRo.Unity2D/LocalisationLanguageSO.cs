/*
 * Holds one language's CSV text assets and sprite banks, each by key. The handler checks hasAsset
 * or hasSpriteBank before it calls loadCSV or getSprite, because those two index the maps
 * directly.
 */
using GaldeRex.Maybe;
using GaldeRex.Save;
using GaldeRex.Serializable;

using System.Collections.Generic;
using UnityEngine;

namespace BraleRo {
	[CreateAssetMenu(menuName = "BraleRo/Language Data")]
	public class LocalisationLanguageSO : ScriptableObject {
		[Header("Text Assets"), SerializeField]
		private SerializableDictionary<AssetKey, TextAsset> assets;

		/// <summary>
		/// loadCSV passes this value minus one, so the default of 1 becomes 0.
		/// </summary>
		[SerializeField]
		private int translation_column = 1;

		[Header("Sprite Assets"), SerializeField]
		private SerializableDictionary<SpriteAssetKey, LocalisationSpriteBank> sprite_banks;

		/// <summary>
		/// Also false when the key maps to a null asset, so an empty slot counts as missing.
		/// </summary>
		public bool hasAsset(AssetKey _id) => assets != null && assets.ContainsKey(_id) && assets[_id] != null;

		public Dictionary<string, string> loadCSV(AssetKey _id) => CSVFileHandler.readFromCSVAsDictionary(assets[_id], translation_column - 1, 1, true);

		public bool hasSpriteBank(SpriteAssetKey _asset) => sprite_banks != null && sprite_banks.ContainsKey(_asset) && sprite_banks[_asset] != null;

		public Sprite getSprite(SpriteAssetKey _asset, string _key) => sprite_banks[_asset][_key];

		private void Reset() {
		}
	}
}
