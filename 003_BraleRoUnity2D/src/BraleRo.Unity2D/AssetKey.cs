using System;
using UnityEngine;

namespace BraleRo {
	/// <summary>
	/// Names one text asset (a csv file of translations) of a language, by its id.<br/>
	/// Used as a dictionary key: two keys with the same id are the same asset.
	/// </summary>
	[Serializable]
	public struct AssetKey : IEquatable<AssetKey> {
		[SerializeField]
		private int id;

		public AssetKey(int _id) {
			id = _id;
		}

		public bool Equals(AssetKey _other) => id == _other.id;
		public override bool Equals(object _obj) => _obj is AssetKey other && Equals(other);
		public override int GetHashCode() => id.GetHashCode();

		public override string ToString() => $"Asset {id}";
	}
}
