using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Maybe;

namespace GaldeRex.Extensions.Random {
	/// <summary> Helpers on System.Random. Every pick goes through the given generator only, so that a seeded
	/// generator gives the same result for the same seed (never UnityEngine.Random in here). </summary>
	public static class RandomExtensions {
		#region [Generators]
		/// <summary> A new generator with a fresh seed, drawn from Unity's random (which UnityEngine.Random.InitState seeds). </summary>
		public static System.Random freshRandom() => new System.Random(UnityEngine.Random.Range(int.MinValue, int.MaxValue));
		#endregion

		#region [Numbers]
		/// <summary> A float in [_min, _max). </summary>
		public static float nextFloat(this System.Random _rng, float _min, float _max) => _min + (float)_rng.NextDouble() * (_max - _min);

		/// <summary> A vector whose components each lie between those of _min and _max. </summary>
		public static Vector2 nextVector2(this System.Random _rng, Vector2 _min, Vector2 _max) =>
			new Vector2(_rng.nextFloat(_min.x, _max.x), _rng.nextFloat(_min.y, _max.y));
		#endregion

		#region [Picking]
		/// <summary> One element of the list, each with the same odds. </summary>
		public static T getRandomElementFromList<T>(this List<T> _list, System.Random _rng) => _list[_rng.Next(_list.Count)];

		/// <summary> _count different elements of the list (fewer if the list is shorter), in random order. </summary>
		public static List<T> getRandomElementsFromList<T>(this List<T> _list, System.Random _rng, int _count) {
			List<T> pool = new List<T>(_list);
			pool.shuffle(_rng);
			return pool.GetRange(0, Math.Max(0, Math.Min(_count, pool.Count)));
		}

		/// <summary> One element of the set, each with the same odds (the set's order of enumeration is kept). </summary>
		public static T getRandomElement<T>(this HashSet<T> _set, System.Random _rng) => _set.ElementAt(_rng.Next(_set.Count));
		#endregion

		#region [Shuffling]
		/// <summary> Shuffles the list in place (Fisher-Yates) and returns it. </summary>
		public static List<T> shuffle<T>(this List<T> _list, System.Random _rng) {
			for (int i = _list.Count - 1; i > 0; i--) {
				int j = _rng.Next(i + 1);
				T tmp = _list[i];
				_list[i] = _list[j];
				_list[j] = tmp;
			}
			return _list;
		}

		/// <summary> A new queue holding the same elements in a random order. </summary>
		public static Queue<T> shuffle<T>(this Queue<T> _queue, System.Random _rng) => new Queue<T>(_queue.ToList().shuffle(_rng));
		#endregion

		#region [Weighted Choices]
		/// <summary> Picks one element with odds proportional to its weight; none if nothing has a positive weight. </summary>
		public static Maybe<T> weightedChoose<T>(this List<(T, int)> _choices, System.Random _rng) {
			int total = 0;
			foreach ((T, int) choice in _choices)
				if (choice.Item2 > 0)
					total += choice.Item2;
			if (total <= 0)
				return new Maybe<T>();

			int roll = _rng.Next(total);
			foreach ((T, int) choice in _choices) {
				if (choice.Item2 <= 0)
					continue;
				if (roll < choice.Item2)
					return new Maybe<T>(choice.Item1);
				roll -= choice.Item2;
			}
			return new Maybe<T>();
		}

		/// <summary> Picks one element with odds proportional to its weight; none if nothing has a positive weight. </summary>
		public static Maybe<T> weightedChoose<T>(this System.Random _rng, List<(T, int)> _choices) => _choices.weightedChoose(_rng);

		/// <summary> Picks _count elements by weight; with _unique an element is picked at most once.
		/// None if there is nothing to pick from. </summary>
		public static Maybe<List<T>> weightedChooseMany<T>(this List<(T, int)> _choices, int _count, System.Random _rng, bool _unique) {
			List<(T, int)> pool = new List<(T, int)>(_choices);
			List<T> chosen = new List<T>();
			for (int i = 0; i < _count; i++) {
				int total = 0;
				foreach ((T, int) choice in pool)
					if (choice.Item2 > 0)
						total += choice.Item2;
				if (total <= 0)
					break;

				int roll = _rng.Next(total);
				for (int c = 0; c < pool.Count; c++) {
					if (pool[c].Item2 <= 0)
						continue;
					if (roll < pool[c].Item2) {
						chosen.Add(pool[c].Item1);
						if (_unique)
							pool.RemoveAt(c);
						break;
					}
					roll -= pool[c].Item2;
				}
			}
			if (chosen.Count == 0 && _count > 0)
				return new Maybe<List<T>>();
			return new Maybe<List<T>>(chosen);
		}
		#endregion
	}
}
