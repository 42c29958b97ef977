using System;
using UnityEngine;
using GaldeRex.Extensions.Random;

namespace GaldeRex.Generic {
	/// <summary> A range of floats from min to max, that Unity serializes (public fields). </summary>
	[Serializable]
	public class MinMaxFloat {
		public float min;
		public float max;

		public MinMaxFloat() { }

		public MinMaxFloat(float _min, float _max) {
			min = _min;
			max = _max;
		}

		/// <summary> The middle of the range. </summary>
		public float average => (min + max) / 2f;

		/// <summary> The value at _t along the range (0 gives min, 1 gives max; not clamped). </summary>
		public float estimate(float _t) => min + (max - min) * _t;

		/// <summary> A random value in the range, drawn from _rng. </summary>
		public float get(System.Random _rng) => _rng.nextFloat(min, max);

		public static implicit operator MinMaxFloat((float, float) _tuple) => new MinMaxFloat(_tuple.Item1, _tuple.Item2);

		public static MinMaxFloat operator +(MinMaxFloat _a, MinMaxFloat _b) => new MinMaxFloat(_a.min + _b.min, _a.max + _b.max);
		public static MinMaxFloat operator -(MinMaxFloat _a, MinMaxFloat _b) => new MinMaxFloat(_a.min - _b.min, _a.max - _b.max);
		public static MinMaxFloat operator *(MinMaxFloat _a, float _f) => new MinMaxFloat(_a.min * _f, _a.max * _f);

		public override string ToString() => $"({min}, {max})";
	}
}
