using System;
using UnityEngine;

namespace GaldeRex.Serializable {
	/// <summary> A Vector3 as plain serializable floats. </summary>
	[Serializable]
	public struct SerializableVector3 {
		public float x;
		public float y;
		public float z;

		public SerializableVector3(float _x, float _y, float _z) {
			x = _x;
			y = _y;
			z = _z;
		}

		public SerializableVector3(Vector3 _v) : this(_v.x, _v.y, _v.z) { }
	}
}
