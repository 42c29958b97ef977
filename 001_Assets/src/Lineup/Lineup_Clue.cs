/*
 * Builds, checks and saves the clues used in a lineup. Each LineupClue states one fact about the
 * boss. A LineupSuspectInfo is either tested against that fact with conforms, or rewritten in
 * place with forceTruth or forceError so the suspect matches or contradicts it. createClue picks a
 * clue type that the given list does not already hold and hands it to a concrete class;
 * SimpleLineupClue and AgeLineupClue are defined here. Clues pass through LineupClueSave, which
 * pairs the type with a comma-separated string that each class writes in getSaveData and parses in
 * its string constructor. Clue text is looked up by localisation key, with built-in English
 * methods as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Numbers;
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.Unity;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using BraleRo;
using Localisation;
using UnityEngine;

namespace Lineup {

	/// <summary>
	/// Serializable snapshot of one clue. On load, clue_type selects which concrete class parses
	/// data.
	/// </summary>
	[Serializable]
	public struct LineupClueSave {
		public ClueElementTypes clue_type;
		public string data;

		/// <summary>
		/// Any type without its own class falls to SimpleLineupClue. Its parser reads the real type
		/// back out of data, so the switch does not have to list the simple types.
		/// </summary>
		public static LineupClue loadClue(LineupClueSave _save) {
			switch(_save.clue_type) {
				case ClueElementTypes.AGE:
					return new AgeLineupClue(_save.data);
				case ClueElementTypes.HEIGHT:
					return new HeightLineupClue(_save.data);
				case ClueElementTypes.NAME:
					return new NameLineupClue(_save.data);
				default:
					return new SimpleLineupClue(_save.data);
			}
		}

		public LineupClueSave(ClueElementTypes _type, string _data) {
			clue_type = _type;
			data = _data;
		}

		public LineupClue loadClue() => loadClue(this);
	}

	/// <summary>
	/// Base for one lineup clue. conforms only reads the suspect info, while forceTruth and
	/// forceError change it in place and return whether the type was handled. hasDataOn exposes the
	/// stored value as an int when the clue says something about the requested type, so other clues
	/// can be checked against it.
	/// </summary>
	public abstract class LineupClue {

		public abstract ClueElementTypes type { get; }
		public abstract string clue_text { get; }
		public abstract string loc_info_key { get; }
		public abstract bool conforms(LineupSuspectInfo _clues);
		public abstract bool forceError(LineupSuspectInfo _clue, System.Random _rng);
 		public abstract bool forceTruth(LineupSuspectInfo _clues, System.Random _rng);
 		public abstract Maybe<int> hasDataOn(ClueElementTypes _type);
 		protected abstract string getSaveData();

		public static LineupClue createClue(List<LineupClue> _given, System.Random _rng) {
			// The candidate types come from addAll on an empty list, minus every type already held
			// by a clue in _given, so the same type is not chosen twice. The random pick then goes
			// through the type-based overload.
			return createClue(new List<ClueElementTypes>().addAll().removeAll(t => _given.Any(_c => _c.type == t)).getRandomElementFromList(_rng), _given, _rng);
		}

		/// <summary>
		/// Name and simple clues receive _given so they can stay consistent with clues already
		/// chosen; age and height clues only use the rng.
		/// </summary>
		public static LineupClue createClue(ClueElementTypes _type, List<LineupClue> _given, System.Random _rng) {
			switch(_type) {
				case ClueElementTypes.AGE:
					return new AgeLineupClue(_rng);
				case ClueElementTypes.HEIGHT:
					return new HeightLineupClue(_rng);
				case ClueElementTypes.NAME:
					return new NameLineupClue(_given, _rng);
				default:
					return new SimpleLineupClue(_given, _type, _rng);
			}
		}

		/// <summary>
		/// Returns none if not found, returns 1 if the held data is 0, otherwise returns 0
		/// </summary>
		public virtual Maybe<int> hasNoneConformingDataOn(ClueElementTypes _type, System.Random _rng) {
			Maybe<int> data = hasDataOn(_type);
			// A none result is passed straight back, so callers can tell "no data on this type"
			// apart from a held value of 0.
			if(data.is_some == false) return data;
			if(data.value == 0) return 1.maybe();
			return 0.maybe();
		}

		/// <summary>
		/// Returns none if not found, then returns true/false on if the given_name and surname are a match
		/// </summary>
		public virtual Maybe<(int given_name, int surname)> hasDataOnName() => new Maybe<(int given_name, int surname)>();

		/// <summary>
		/// The save stores the concrete type next to the subclass's own data string, so loadClue
		/// can pick the right parser.
		/// </summary>
		public LineupClueSave getSave() => new LineupClueSave(type, getSaveData());

		//  ------ LOCALISATION HANDLING ------
		public AssetKey localisation_asset => LocalisationHelper.lineup_asset;
	}

	/// <summary>
	/// A simple clue class where it can only either say something true, or something false
	/// </summary>
	public class SimpleLineupClue : LineupClue {

		private ClueElementTypes clue_type;		// save this so it can change what type it's clueing even when it doesn't have the associated data

		public override ClueElementTypes type => clue_type;
		/// <summary>
		/// True means the clue claims the trait is present. For GENDER, true means the boss is
		/// male, as conforms compares it with male.
		/// </summary>
		public bool data { get; private set; }

		/// <summary>
		/// Either 0 or 1. It chooses between two English wordings and is also part of the
		/// localisation key.
		/// </summary>
		private int variant;

		/// <summary>
		/// Example: GENDER with data true and variant 0 gives "Clue [GENDER_True0]", because a bool
		/// interpolates as True or False.
		/// </summary>
		public override string loc_info_key => constructLocKey(type, data, variant);
		public override string clue_text => LocalisationHelper.checkTranslation(localisation_asset, loc_info_key, getEnglishText());

		/// <summary>
		/// The variant is drawn first, so the rng always advances once even when another clue then
		/// fixes data. Gender and facial-hair clues are kept consistent with clues already in
		/// _clues. Only when no such clue decides the value is data a coin flip.
		/// </summary>
		public SimpleLineupClue(List<LineupClue> _clues, ClueElementTypes _type, System.Random _rng) {
			clue_type = _type;
			variant = _rng.Next(0, 2);
			if(_type == ClueElementTypes.GENDER) {
				var facial_hair_clue = _clues.Find(_c => _c.type == ClueElementTypes.FACIAL_HAIR);
				// forceTruth makes any suspect with facial hair male, so a clue saying facial hair
				// is present fixes gender to male.
				if(facial_hair_clue != null && facial_hair_clue is SimpleLineupClue _f_sc && _f_sc.data == true) {
					data = true;
					return;
				}
				var name_clue = _clues.Find(_c => _c.type == ClueElementTypes.NAME);
				// With no facial-hair clue to decide it, a name clue supplies its own gender
				// directly.
				if(name_clue != null && name_clue is NameLineupClue _n_sc) {
					data = _n_sc.gender;
					return;
				}
			} else if(_type == ClueElementTypes.FACIAL_HAIR) {
				var gender_clue = _clues.Find(_c => _c.type == ClueElementTypes.GENDER);
				// A gender clue saying not male rules out facial hair.
				if(gender_clue != null && gender_clue is SimpleLineupClue _g_sc && _g_sc.data == false) {
					data = false;
					return;
				}
				var name_clue = _clues.Find(_c => _c.type == ClueElementTypes.NAME);
				// A name clue whose gender is false would make a gender clue not male, so facial
				// hair is ruled out here as well.
				if(name_clue != null && name_clue is NameLineupClue _n_sc2 && _n_sc2.gender == false) {
					data = false;
					return;
				}

			}
			data = _rng.Next(0, 2) == 1;
		}
		/// <summary>
		/// Parses "type,t or f,variant", where type is the enum's int value. If parsing fails, the
		/// error is logged and the fields keep their default values.
		/// </summary>
		public SimpleLineupClue(string _save) {
			// save format is type, data(t/f), variant
			try {
				string[] split = _save.Split(',');
				clue_type = (ClueElementTypes) int.Parse(split[0]);
				data = split[1] == "t";
				variant = int.Parse(split[2]);
			} catch(Exception _e) {
				Debug.LogError($"Failed to load SimpleLineupClue! ({_save}) | Error: {_e}");
			}
		}

		/// <summary> Checks to see if the given suspect info matches this clue's information. </summary>
		public override bool conforms(LineupSuspectInfo _clues) {
			// Any type other than the five simple ones throws here, instead of returning false.
			switch(clue_type) {
				case ClueElementTypes.GENDER:
					return _clues.male == data;
				case ClueElementTypes.HAIR_OR_HAT:
					return _clues.has_hair == data;
				case ClueElementTypes.FACIAL_HAIR:
					return _clues.has_facial_hair == data;
				case ClueElementTypes.GLASSES:
					return _clues.has_glasses == data;
				case ClueElementTypes.EARING:
					return _clues.has_earing == data;
				default:
					throw new ArgumentException($"No confroms function set up for clue type {clue_type}!");
			}
		}

		/// <summary>
		/// Writes the claimed value into the suspect so it matches. HAIR_OR_HAT sets hat to the
		/// opposite of hair, keeping the two exclusive. A facial-hair-present clue also makes the
		/// suspect male.
		/// </summary>
		public override bool forceTruth(LineupSuspectInfo _clues, System.Random _rng) {
			switch(type) {
			case ClueElementTypes.GENDER:
				_clues.male = data;
				return true;
			case ClueElementTypes.HAIR_OR_HAT:
				_clues.has_hair = data;
				_clues.has_hat = !data;
				return true;
			case ClueElementTypes.GLASSES:
				_clues.has_glasses = data;
				return true;
			case ClueElementTypes.FACIAL_HAIR:
				if(data) _clues.male = true;
				_clues.has_facial_hair = data;
				return true;
			case ClueElementTypes.EARING:
				_clues.has_earing = data;
				return true;
			default:
				Debug.LogError($"No ForceError function set up for type {type}!");
				return false;
			}
		}

		/// <summary> Changes the given clue to conform to the opposite state. </summary>
		public override bool forceError(LineupSuspectInfo _clues, System.Random _rng) {
			switch(type) {
				case ClueElementTypes.GENDER:
					_clues.male = !data;
					// if someone doesn't have a male clue, they're shown as female. if they have facial hair then this is a problem so change that here too
					if(_clues.has_facial_hair && data) {		
						_clues.has_facial_hair = false;
					}
					return true;
				case ClueElementTypes.HAIR_OR_HAT:
					// Hair and hat are swapped together, so the suspect shows the opposite of what
					// the clue claims.
					_clues.has_hair = !data;
					_clues.has_hat = data;
					return true;
				case ClueElementTypes.GLASSES:
					_clues.has_glasses = !data;
					return true;
				case ClueElementTypes.FACIAL_HAIR:
					// The suspect is made male first even when the opposite state is no facial
					// hair, so this suspect always ends up male.
					if(_clues.male == false) _clues.male = true;
					_clues.has_facial_hair = !data;
					return true;
				case ClueElementTypes.EARING:
					_clues.has_earing = !data;
					return true;
				default:
					Debug.LogError($"No ForceError function set up for type {type}!");
					return false;
			}
		}

		/// <summary>
		/// Besides its own type, this answers two implied questions. A facial-hair-present clue
		/// implies gender 1 (male), and a not-male gender clue implies facial hair 0. Any other
		/// request returns none.
		/// </summary>
		public override Maybe<int> hasDataOn(ClueElementTypes _type) {
			if(_type == type) return (data ? 1 : 0).maybe();
			if(_type == ClueElementTypes.GENDER && type == ClueElementTypes.FACIAL_HAIR && data) return 1.maybe();
			if(_type == ClueElementTypes.FACIAL_HAIR && type == ClueElementTypes.GENDER && !data) return 0.maybe();
			return new Maybe<int>();
		}

		/// <summary>
		/// Inverse of the string constructor. Example: an earring clue with data false and variant
		/// 1 writes "&lt;type int&gt;,f,1".
		/// </summary>
		protected override string getSaveData() => $"{(int) clue_type},{(data ? "t" : "f")},{variant}";

		//  ------ ENGLISH TEXT ------

		private Func<string> getEnglishText() {
			// Returns the matching English method as a delegate, which is handed to
			// checkTranslation as the fallback text. Variant 1 picks the alternate wording.
			switch(clue_type) {
				case ClueElementTypes.GENDER:
					return variant == 1 ? (data ? englishGenderIsNotFemale : englishGenderIsNotMale) : (data ? englishGenderIsMale : englishGenderIsFemale);
				case ClueElementTypes.HAIR_OR_HAT:
					return variant == 1 ? (data ? englishNoHat : englishNoHair) : (data ? englishHair : englishHat);
				case ClueElementTypes.FACIAL_HAIR:
					return variant == 1 ? (data ? englishFacialHairv1 : englishNoFacialHairv1) : (data ? englishFacialHair : englishNoFacialHair);
				case ClueElementTypes.GLASSES:
					return variant == 1 ? (data ? englishGlassesv1 : englishNoGlassesv1) : (data ? englishGlasses : englishNoGlasses);
				case ClueElementTypes.EARING:
					return variant == 1 ? (data ? englishEaringv1 : englishNoEaringv1) : (data ? englishEaring : englishNoEaring);
				default:
					throw new ArgumentException($"No getEnglishText function set up for clue type {clue_type}!");
			}
		}

		private string constructLocKey(ClueElementTypes _type, bool _data, int _variant) {
			return $"Clue [{_type}_{_data}{_variant}]";
		}

		// Normal
		private string englishGenderIsMale() => "I header the boss is a man.";
		private string englishGenderIsNotMale() => "I header the boss is a woman.";
		private string englishGenderIsFemale() => "I header the boss isn't a man.";
		private string englishGenderIsNotFemale() => "I header the boss isn't a woman.";
		private string englishHair() => "The boss hates to wear hats.";
		private string englishHat() => "The boss never leaves without their hat.";
		private string englishNoHair() => "The boss always tries to hide their hair with something.";
		private string englishNoHat() => "The boss loves showing off their hair.";
		private string englishGlasses() => "I'm pretty sure the boss wears glasses.";
		private string englishNoGlasses() => "I heard the boss has perfect vision.";
		private string englishGlassesv1() => "The boss has terrible vision I heard.";
		private string englishNoGlassesv1() => "I heard the boss wears contacts.";
		private string englishFacialHair() => "The boss has facial hair.";
		private string englishNoFacialHair() => "The boss is clean shaven.";
		private string englishFacialHairv1() => "The boss is never clean shaven.";
		private string englishNoFacialHairv1() => "The boss has no facial hair.";
		private string englishEaring() => "The boss always had their earings in.";
		private string englishNoEaring() => "The boss hates earings.";
		private string englishEaringv1() => "The boss loves earings.";
		private string englishNoEaringv1() => "The boss never wears earings.";
	}

	/// <summary>
	/// Clue giving an age range for the boss. age is the generated age, and valid_ages is the range
	/// a conforming suspect's age must fall in. variant 0 means an open "older than" range, while
	/// variants 2 to 4 name a decade.
	/// </summary>
	public class AgeLineupClue : LineupClue {

		public int age;
		public MinMaxInt valid_ages;
		public int variant;

		public override ClueElementTypes type => ClueElementTypes.AGE;
		public override string clue_text {
			get {
				// A variant outside 2..4, in practice 0, uses the "older than" wording with
				// valid_ages.min inserted. The other variants pick the matching decade wording.
				if(variant.between(2, 4, true) == false) return LocalisationHelper.checkTranslationWithData(localisation_asset, loc_info_key, englishAgeOlderThan, valid_ages.min);
				return LocalisationHelper.checkTranslation(localisation_asset, loc_info_key, variant == 2 ? englishAge20 : variant == 3 ? englishAge30 : englishAge40);
			}
		}
		public override string loc_info_key => constructLocKey(variant);

		/// <summary> The age here defines what is the age of the conforming person and also which it aren't </summary>
		public AgeLineupClue(System.Random _rng) : this(_rng.Next(21, 46), _rng) {}

		/// <summary>
		/// Ages of 25 and under always take the decade form. Example: age 34 with a drawn variant
		/// of 1 becomes variant 3 with range 30 to 40. Age 34 with variant 0 and a draw of 2 gives
		/// range 32 to 99.
		/// </summary>
		public AgeLineupClue(int _age, System.Random _rng) {
			age = _age;
			variant = _age > 25 ? _rng.Next(0, 2) : 1;					// if it's above 25 then 2 variants being minimum, if under it's only 1
			if(variant == 0) {
				valid_ages = new MinMaxInt(age - _rng.Next(1, 5), 99);
			} else {
				variant = (age / 10);
				valid_ages = new MinMaxInt(age - (age % 10), 10 + (age - (age % 10)));
			}

		}
		// load from save
		public AgeLineupClue(string _save) {
			// Parses "age,variant,min". The maximum is rebuilt as 99 for variant 0 or min + 10
			// otherwise, the same way the constructor sets it.
			try {
				string[] split = _save.Split(',');
				age = int.Parse(split[0]);
				variant = int.Parse(split[1]);
				int min = int.Parse(split[2]);
				if(variant == 0) {
					valid_ages = new MinMaxInt(min, 99);
				} else {
					valid_ages = new MinMaxInt(min, min + 10);
				}
			} catch(Exception _e) {
				Debug.LogError($"Failed to load AgeLineupClue from save! ({_save}) | Error: {_e}");
			}
		}
		public override bool conforms(LineupSuspectInfo _clues) => _clues.age.between(valid_ages.min, valid_ages.max, true);
		public override bool forceTruth(LineupSuspectInfo _clues, System.Random _rng) {
			// Random.Next excludes its upper bound, and the cap of 46 keeps the age inside the 21
			// to 45 pool. Example: range 30 to 40 yields 30 to 39, and range 32 to 99 yields 32 to
			// 45.
			_clues.age = _rng.Next(valid_ages.min, Mathf.Min(46, valid_ages.max));
			return true;
		}
		public override bool forceError(LineupSuspectInfo _clue, System.Random _rng) {
			_clue.age = getRandomWrongAge(_rng);
			return true;
		}


		public override Maybe<int> hasDataOn(ClueElementTypes _type) {
			if(_type != type) return new Maybe<int>();
			return age.maybe();
		}
		/// <summary>
		/// Unlike the base flip, this returns a concrete wrong age, drawn the same way forceError
		/// draws one.
		/// </summary>
		public override Maybe<int> hasNoneConformingDataOn(ClueElementTypes _type, System.Random _rng) {
			if(_type != type) return new Maybe<int>();
			return getRandomWrongAge(_rng).maybe();
		}
		/// <summary>
		/// Draws an age from 21 to 45. If it lands inside the valid range, it is moved 1 to 4 years
		/// outside: below min when max is 40 or more, otherwise above max. Example: range 30 to 40
		/// with a draw of 35 gives 26 to 29; range 20 to 30 with a draw of 25 gives 31 to 34.
		/// </summary>
		private int getRandomWrongAge(System.Random _rng) { 
			int age = _rng.Next(21, 46);		// randomly picks a new age
			if(age.between(valid_ages.min, valid_ages.max, true)) {
				age = valid_ages.max >= 40 ? valid_ages.min - _rng.Next(1, 5) : valid_ages.max + _rng.Next(1, 5);
			}
			return age;
		}
		/// <summary>
		/// Only min is stored, because the maximum can be rebuilt from the variant on load.
		/// </summary>
		protected override string getSaveData() => $"{age},{variant},{valid_ages.min}";


		//  ------ LOCALISATION ------
		private string constructLocKey(int _variant) { 
			return $"Clue [Age_{_variant}]";
		}

		private static string englishAge20() => "I heard the boss is in their twenties";
		private static string englishAge30() => "I heard the boss is in their thirties";
		private static string englishAge40() => "I heard the boss is in their fourties";
		private static string englishAgeOlderThan(string _data) => $"The boss is older than {_data}.";
	}
}
