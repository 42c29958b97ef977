/*
 * A lineup clue about the boss's name. It picks a gender, first and last name indices and one of
 * two forms, then stores the letters the clue reveals in name_characters. Form 1 reveals one
 * letter that starts the first or second name, and form 0 reveals three distinct letters found
 * somewhere in the full name. conforms rebuilds each suspect's name from its indices and tests
 * those letters, and the save string keeps the chosen letters so a reload shows the same clue.
 */
using System.Linq;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

namespace Lineup {
	public class NameLineupClue : LineupClue {

		public int    first_name_index;
		public int    second_name_index;
		public bool   gender;

		public string name_characters;

		public int    variant;

		public override ClueElementTypes type { get { return ClueElementTypes.NAME; } }

		public override string clue_text {
			get {
				if(variant == 1) {
					return Localisation.LocalisationHelper.checkTranslationWithData(localisation_asset, loc_info_key, englishFirstLetterClue, name_characters[0]+"");
				}
				return Localisation.LocalisationHelper.checkTranslationWithReplace(localisation_asset, loc_info_key, () => englishHasLettersClue(name_characters[0]+"", name_characters[1]+"",name_characters[2]+""), true, name_characters[0]+"", name_characters[1]+"",name_characters[2]+"");
			}
		}

		public override string loc_info_key { get { return constructLocKey(variant); } }

		private string constructLocKey(int _variant) {
			return string.Format("Clue [Name{0}]", _variant);
		}

		public NameLineupClue(System.Collections.Generic.List<LineupClue> _given_clues, System.Random _rng) {
			// Gender follows a GENDER clue if one exists. Otherwise a true FACIAL_HAIR clue forces
			// true, the value used as male when names are built, and failing both it is random.
			LineupClue gender_clue = _given_clues.Find((LineupClue _c) => _c.type == ClueElementTypes.GENDER);
			if(gender_clue != null && gender_clue is SimpleLineupClue) {
				gender = ((SimpleLineupClue)gender_clue).data;
			}else {
				LineupClue facial_hair_clue = _given_clues.Find((LineupClue _c) => _c.type == ClueElementTypes.FACIAL_HAIR);
				if(facial_hair_clue != null && facial_hair_clue is SimpleLineupClue && ((SimpleLineupClue)facial_hair_clue).data) {
					gender = true;
				} else {
					gender = _rng.Next(0, 2) == 1;
				}
			}
			first_name_index = _rng.Next(0, gender ? SuspectClueHelper.male_first_name_list_length : SuspectClueHelper.female_first_name_list_length);
			second_name_index = _rng.Next(0, SuspectClueHelper.last_name_list_length);
			// Next(0,2) gives 0 or 1, which selects both the clue form and the localisation key
			// Clue [Name0] or Clue [Name1].
			variant = _rng.Next(0,2);
			setUpNameCharacters(_rng);
		}

		public NameLineupClue(int _first_name_index, int _second_name_index, bool _gender, int _variant, System.Random _rng) {
			first_name_index = _first_name_index;
			second_name_index = _second_name_index;
			gender = _gender;
			variant = _variant;
			setUpNameCharacters(_rng);
		}

		public NameLineupClue(string _save) {
			try {
				var split = _save.Split(',');
				first_name_index = int.Parse(split[0]);
				second_name_index = int.Parse(split[1]);
				gender = split[2] == "t";
				variant = int.Parse(split[3]);
				name_characters = split[4];
			}catch(System.Exception _e) {
				UnityEngine.Debug.LogError("Failed to load NameLineupClue! (" + _save + ") | Error: " + _e);
			}
		}

		private void setUpNameCharacters(System.Random _rng) {
			if(variant == 1) {
				name_characters = SuspectClueHelper.getFirstCharOfFirstOrSecondName(_rng, gender, first_name_index, second_name_index)+"";
				return;
			}
			string name = SuspectClueHelper.createName(gender, first_name_index, second_name_index);
			// Drops spaces and repeated characters before picking three; for example, name text
			// 'ab cab' leaves a, b and c. clue_text and conforms read three characters, so this
			// form relies on the string holding three.
			name_characters = name.Where((char _e) => !char.IsWhiteSpace(_e)).Distinct().ToList().getRandomElementsFromList(_rng, 3).Aggregate("", (string _a, char _c) => _a+=_c);
		}

		private string englishFirstLetterClue(string _data) {
			return "The boss' first or second name begins with the letter '"+_data+"'.";
		}

		private string englishHasLettersClue(string _data_1, string _data_2, string _data_3) {
			return "The boss' name has the following letters in it: '"+_data_1+"', '"+_data_2+"' and '"+_data_3 + "'.";
		}

		protected override string getSaveData() {
			return first_name_index+","+second_name_index+","+(gender ? "t" : "f")+","+variant+","+name_characters;
		}

		public override bool conforms(LineupSuspectInfo _clues) {
			string name = SuspectClueHelper.createName(_clues.male, _clues.first_name_index, _clues.second_name_index);
			if(variant == 1) {
				string[] split_name = name.Split(' ');
				// Compares only the first character of the first two space-separated parts,
				// case-sensitively.
				return split_name[0][0] == name_characters[0] || split_name[1][0] == name_characters[0];
			}
			return name.Contains(name_characters[0]) && name.Contains(name_characters[1]) && name.Contains(name_characters[2]);
		}

		public override bool forceTruth(LineupSuspectInfo _clues, System.Random _rng) {
			// A suspect's name cannot be rewritten to match, so this always reports false.
			return false;
		}

		public override bool forceError(LineupSuspectInfo _clue, System.Random _rng) {
			// A suspect sharing the boss's first-name index is moved one index away (0 becomes 1,
			// any other index drops by one), and false is returned either way.
			if(_clue.first_name_index == first_name_index) {
				_clue.first_name_index += _clue.first_name_index == 0 ? 1 : -1;
			}
			return false;
		}

		public override GaldeRex.Maybe.Maybe<int> hasDataOn(ClueElementTypes _type) {
			return new GaldeRex.Maybe.Maybe<int>();
		}

		/// <summary>
		/// Name data is exposed only here, as the index pair; hasDataOn returns empty for every
		/// type.
		/// </summary>
		public override GaldeRex.Maybe.Maybe<System.ValueTuple<int, int>> hasDataOnName() {
			return (first_name_index, second_name_index).maybe();
		}
	}
}
