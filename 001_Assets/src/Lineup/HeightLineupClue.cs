/*
 * A lineup clue saying the boss is at least a given height. It keeps the real height plus a lower
 * threshold, variant. conforms, forceTruth, forceError and the clue text all work from that
 * threshold, while hasDataOn reports the real height. A suspect conforms when its height_index
 * reaches the threshold, and forceTruth or forceError rewrites a suspect's height_index to land at
 * or above it, or below it.
 */
using GaldeRex.Maybe;

namespace Lineup {
	public class HeightLineupClue : LineupClue {

		public int    height;
		public int    variant;

		public override ClueElementTypes type { get { return ClueElementTypes.HEIGHT; } }

		public override string clue_text {
			get {
				return Localisation.LocalisationHelper.checkTranslationWithData(localisation_asset, loc_height_key, englishHeight, SuspectClueHelper.getHeightString(variant));
			}
		}

		public override string loc_info_key { get { return loc_height_key; } }

		public HeightLineupClue(System.Random _rng) : this(_rng.Next(1,14),_rng){ }

		public HeightLineupClue(int _height, System.Random _rng) {
			height = _height;
			// Next(1,5) yields 1..4, so the threshold sits 1 to 4 steps below the height, floored
			// at 0. For example, height 3 with a roll of 4 gives -1, which is clamped to 0.
			variant = UnityEngine.Mathf.Max(height-_rng.Next(1, 5), 0);
		}

		public HeightLineupClue(string _save) {
			try {
				var split = _save.Split(',');
				height = int.Parse(split[0]);
				variant = int.Parse(split[1]);
			} catch(System.Exception _e) {
				UnityEngine.Debug.LogError("Failed to load AgeLineupClue from save! (" + _save + ") | Error: " + _e);
			}
		}

		public override bool conforms(LineupSuspectInfo _clues) {
			return _clues.height_index >= variant;
		}

		public override bool forceTruth(LineupSuspectInfo _clues, System.Random _rng) {
			// Next(variant+1,14) needs a non-empty range ending at 13, so a threshold of 13 or
			// more cannot be exceeded.
			if(variant >= 13) { return false; }
			_clues.height_index = _rng.Next(variant+1, 14);
			return true;
		}

		public override bool forceError(LineupSuspectInfo _clue, System.Random _rng) {
			// With threshold 0 there is no height_index in 0..variant-1 to pick.
			if(variant == 0) { return false; }
			_clue.height_index = _rng.Next(0, variant);
			return true;
		}

		public override GaldeRex.Maybe.Maybe<int> hasDataOn(ClueElementTypes _type) {
			if(_type != type) { return new GaldeRex.Maybe.Maybe<int>(); }
			return height.maybe();
		}

		public override GaldeRex.Maybe.Maybe<int> hasNoneConformingDataOn(ClueElementTypes _type, System.Random _rng) {
			if(_type != type) { return new GaldeRex.Maybe.Maybe<int>(); }
			if(variant == 0) {
				UnityEngine.Debug.LogWarning("Height of real suspect is at the lowest. Can't have a none-conforming person...");
				return _rng.Next(1, 14).maybe();
			}
			return _rng.Next(0, variant).maybe();
		}

		protected override string getSaveData() {
			return height + "," + variant;
		}

		private static string englishHeight(string _data) {
			return "I heard the boss is at least " + _data + ".";
		}

		private string loc_height_key {
			get {
				return "Clue [height_base]";
			}
		}
	}
}
