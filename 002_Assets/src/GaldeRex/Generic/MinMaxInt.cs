using System;
using UnityEngine;

namespace GaldeRex.Generic {
	/// <summary> A range of integers from min to max (both included), that Unity serializes (public fields). </summary>
	[Serializable]
	public class MinMaxInt {
		public int min;
		public int max;

		public MinMaxInt() { }

		public MinMaxInt(int _min, int _max) {
			min = _min;
			max = _max;
		}

		/// <summary> The middle of the range. </summary>
		public float average => (min + max) / 2f;

		/// <summary> The value at _t along the range, rounded (0 gives min, 1 gives max; not clamped). </summary>
		public int estimate(float _t) => Mathf.RoundToInt(min + (max - min) * _t);

		/// <summary> A random value from min to max, both included, drawn from _rng. </summary>
		public int get(System.Random _rng) => _rng.Next(Math.Min(min, max), Math.Max(min, max) + 1);

		public static implicit operator MinMaxInt((int, int) _tuple) => new MinMaxInt(_tuple.Item1, _tuple.Item2);

		public static MinMaxInt operator +(MinMaxInt _a, MinMaxInt _b) => new MinMaxInt(_a.min + _b.min, _a.max + _b.max);
		public static MinMaxInt operator -(MinMaxInt _a, MinMaxInt _b) => new MinMaxInt(_a.min - _b.min, _a.max - _b.max);

		public override string ToString() => $"({min}, {max})";
	}
}
