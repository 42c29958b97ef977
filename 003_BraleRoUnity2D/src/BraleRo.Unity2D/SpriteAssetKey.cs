using System;
using UnityEngine;

namespace BraleRo {
	/// <summary>
	/// Names one sprite bank (<see cref="LocalisationSpriteBank"/>) of a language, by its id.<br/>
	/// Used as a dictionary key: two keys with the same id are the same bank.
	/// </summary>
	[Serializable]
	public struct SpriteAssetKey : IEquatable<SpriteAssetKey> {
		[SerializeField]
		private int id;

		public bool Equals(SpriteAssetKey _other) => id == _other.id;
		public override bool Equals(object _obj) => _obj is SpriteAssetKey other && Equals(other);
		public override int GetHashCode() => id.GetHashCode();

		public override string ToString() => $"Sprite Asset {id}";
	}
}
