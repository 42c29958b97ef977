/*
 * Checks the GaldeRex helpers the game relies on: weighted choice with a seeded Random, inclusive
 * int and float ranges with their average and estimate, and a SerializableDictionary that survives
 * a JsonUtility round trip. Seeded Random instances keep the counted outcomes repeatable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Generic;
using GaldeRex.Serializable;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rules of GaldeRex that the game rests on: seeded random picks, ranges, serializable dictionaries.</summary>
	public class GaldeRexTests
	{
		[Fact]
		public void weightedChooseFollowsTheWeightsAndGivesNoneOnAnEmptyList()
		{
			var rng = new System.Random(11);
			var choices = new List<(string, int)> { ("never", 0), ("rare", 1), ("often", 9) };
			// Weights 0, 1 and 9 sum to 10, so "often" should take about 1800 of 2000 picks; the
			// range allows for the seed.
			var picks = Enumerable.Range(0, 2000).Select(_ => choices.weightedChoose(rng).value).ToList();
			Assert.DoesNotContain("never", picks);
			int often = picks.Count(p => p == "often");
			Assert.InRange(often, 1700, 1900);
			// An empty list, or a list whose weights are all zero, gives none.
			Assert.False(new List<(string, int)>().weightedChoose(rng).is_some);
			Assert.False(new List<(string, int)> { ("none", 0) }.weightedChoose(rng).is_some);
		}

		[Fact]
		public void minMaxRangesStayWithinTheirBounds()
		{
			MinMaxInt ints = (2, 4);
			var rng = new System.Random(5);
			// 300 draws must hit every value from 2 to 4, both bounds included, and nothing else.
			var got = Enumerable.Range(0, 300).Select(_ => ints.get(rng)).ToHashSet();
			Assert.Equal(new HashSet<int> { 2, 3, 4 }, got);
			Assert.Equal(3f, ints.average);
			// estimate(1) gives the max.
			Assert.Equal(4, ints.estimate(1f));
			// Sums add each bound: (2 + 1, 4 + 2) = (3, 6), compared through ToString.
			Assert.Equal(new MinMaxInt(3, 6).ToString(), (ints + new MinMaxInt(1, 2)).ToString());

			MinMaxFloat floats = (0.5f, 1.5f);
			Assert.All(Enumerable.Range(0, 300).Select(_ => floats.get(rng)), f => Assert.InRange(f, 0.5f, 1.5f));
			Assert.Equal(1f, floats.average);
			// 0.5 + 0.25 × (1.5 − 0.5) = 0.75.
			Assert.Equal(0.75f, floats.estimate(0.25f));
		}

		/// <summary>
		/// JsonUtility serializes only [Serializable] classes and their public fields.
		/// </summary>
		[Serializable]
		class Holder { public SerializableDictionary<string, int> counts = new SerializableDictionary<string, int>(); public MinMaxInt range = new MinMaxInt(1, 9); }

		[Fact]
		public void aSerializableDictionarySurvivesJsonUtility()
		{
			var holder = new Holder();
			holder.counts["clock"] = 8;
			holder.counts["docks"] = 4;
			var back = JsonUtility.FromJson<Holder>(JsonUtility.ToJson(holder));
			Assert.Equal(2, back.counts.Count);
			Assert.Equal(8, back.counts["clock"]);
			Assert.Equal(4, back.counts["docks"]);
			Assert.False(back.counts.ContainsKey("casino"));
			// A MinMaxInt field keeps both bounds through the same round trip.
			Assert.Equal((1, 9), (back.range.min, back.range.max));
		}
	}
}
