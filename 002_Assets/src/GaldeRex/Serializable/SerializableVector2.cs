using System;
using UnityEngine;

namespace GaldeRex.Serializable {
	/// <summary> A Vector2 as plain serializable floats. </summary>
	[Serializable]
	public struct SerializableVector2 {
		public float x;
		public float y;

		public SerializableVector2(float _x, float _y) {
			x = _x;
			y = _y;
		}

		public SerializableVector2(Vector2 _v) : this(_v.x, _v.y) { }

		public SerializableVector2(Vector3 _v) : this(_v.x, _v.y) { }
	}
}
