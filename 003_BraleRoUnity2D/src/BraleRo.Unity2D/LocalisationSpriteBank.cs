/*
 * Maps string keys to sprites for one sprite asset of one language.
 * LocalisationLanguageSO.getSprite reads it through the indexer.
 */
using GaldeRex.Serializable;
using UnityEngine;

namespace BraleRo {
	[CreateAssetMenu(menuName = "BraleRo/Sprite Bank")]
	public class LocalisationSpriteBank : ScriptableObject {
		[Header("Sprites"), SerializeField]
		private SerializableDictionary<string, Sprite> sprites;

		public Sprite this[string _key] { get => sprites[_key]; }
	}
}
