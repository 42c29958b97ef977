/*
 * Turns suspect indices into display text and supplies the clue lookups LineupSuspectInfo uses.
 * Names and heights are looked up by localisation key, and the built-in English lists are the
 * fallback. The generic lookup either draws randomly or takes the first clue that has data,
 * depending on the conform type. The static lists set the valid index ranges for name and height
 * indices.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using GaldeRex.Generic;
using BraleRo;
using Localisation;

namespace Lineup
{
    public static class SuspectClueHelper
    {
        /// <summary>
        /// Each name list holds 12 entries. Random name indices are bounded by the list_length
        /// properties, so lengths can differ without breaking generation.
        /// </summary>
        private static List<string> male_first_names = new List<string>() { "MARCUS", "ALEXANDER", "CHRISTOPHER", "SAMUEL", "RYAN", "MASON", "JAMES", "BRANDON", "DAVID", "JOHN", "MATTHEW", "LUKE" };
        private static List<string> female_first_names = new List<string>() { "REBECCA", "JESSICA", "VICTORIA", "OLIVIA", "GRACE", "LYDIA", "AMBER", "ANNA", "CHARLOTTE", "RUTH", "HELEN", "MADISON" };
        private static List<string> last_names = new List<string>() { "MALLET", "FLETCHER", "FIGG", "CARRAWAY", "ACRES", "KERSWELL", "SMITH", "HYDE", "WALSH", "HILL", "MOSS", "REID" };
        /// <summary>
        /// Fourteen entries, indices 0 to 13, rising by one inch; for example, index 9 is 6ft.
        /// </summary>
        private static List<string> heights = new List<string>() { "5ft 3\"", "5ft 4\"", "5ft 5\"", "5ft 6\"", "5ft 7\"", "5ft 8\"", "5ft 9\"", "5ft 10\"", "5ft 11\"", "6ft", "6ft 1\"", "6ft 2\"", "6ft 3\"", "6ft 4\"" };

        public static string createName(LineupSuspectInfo _clues) => createName(_clues.male, _clues.first_name_index, _clues.second_name_index);
        /// <summary>
        /// Each part is translated separately with its own key; the fallback reads the matching
        /// English list by index, and a space joins the two.
        /// </summary>
        public static string createName(bool is_male, int _first_index, int _second_index) => (LocalisationHelper.checkTranslation(localisation_asset, getLocFirstNameKey(is_male, _first_index), () => is_male? male_first_names[_first_index] : female_first_names[_first_index])) + " " + (LocalisationHelper.checkTranslation(localisation_asset, getLocLastNameKey(_second_index), () => last_names[_second_index]));

        public static string getHeightString(int _height_index) => LocalisationHelper.checkTranslation(localisation_asset, getLocHeightKey(_height_index), () => heights[_height_index]);
        public static int male_first_name_list_length { get => male_first_names.Count; }
        public static int female_first_name_list_length { get => female_first_names.Count; }
        public static int last_name_list_length { get => last_names.Count; }
        /// <summary>
        /// Uses one draw from _r. A nonzero result gives the last name's first letter; otherwise
        /// the first name's first letter comes from the list matching is_male.
        /// </summary>
        public static char getFirstCharOfFirstOrSecondName(System.Random _r, bool is_male, int _first_index, int _second_index)
        {
            // both first and last name can be given so 50/50 split decides which one to use
            int _random_split = _r.Next(0, 2);
            if (_random_split != 0)
            {
                return last_names[_second_index][0];
            }
            else if (!is_male)
            {
                return female_first_names[_first_index][0];
            }
            return male_first_names[_first_index][0];
        }

        /// <summary>
        /// In the boolean form a clue value of 1 means true, and the random fallback is a coin
        /// flip.
        /// </summary>
        public static bool getDataFromClueOrRandom(this List<LineupClue> _clues, ClueElementTypes _type, System.Random _rng, LineupSuspectInfo.ClueConformType _conformity) => getDataFromClueOrRandom(_clues, _rng, _c => _c.hasDataOn(_type), _i => _i == 1, r => r.Next(0, 2) == 1, _conformity);
        public static int getDataFromClueOrRandom(this List<LineupClue> _clues, ClueElementTypes _type, System.Random _rng, MinMaxInt _min_max_value, LineupSuspectInfo.ClueConformType _conformity) => getDataFromClueOrRandom(_clues, _rng, _c => _c.hasDataOn(_type), _i => _i, r => _min_max_value.get(r), _conformity);
        /// <summary>
        /// The random fallback draws the first-name index from the list that matches _gender, then
        /// the last-name index, always in that order.
        /// </summary>
        public static (int, int) getNameDataFromClueOrRandom(this List<LineupClue> _clues, System.Random _rng, bool _gender, LineupSuspectInfo.ClueConformType _conformity) => getDataFromClueOrRandom(_clues, _rng, _c => _c.hasDataOnName(), _i => _i, r => (_rng.Next(0, _gender? male_first_name_list_length : female_first_name_list_length), _rng.Next(0, last_name_list_length)), _conformity);

        /// <summary>
        /// CONFORM_SOME and RANDOM_NOT_ALL return a fresh random value without reading any clue.
        /// Every other type scans the clues for the first one with data and converts it, drawing
        /// randomly only when none has any.
        /// </summary>
        private static T getDataFromClueOrRandom<T, T2>(this List<LineupClue> _clues, System.Random _rng, System.Func<LineupClue, Maybe<T2>> _fetch_data, System.Func<T2, T> _convert_data, System.Func<System.Random, T> _create, LineupSuspectInfo.ClueConformType _conformity)
        {
            if (_conformity.equalToAny(LineupSuspectInfo.ClueConformType.RANDOM_NOT_ALL, LineupSuspectInfo.ClueConformType.CONFORM_SOME))
            {
                return _create(_rng);
            }
            Maybe<T2> _m_data = new Maybe<T2>();
            // The fetch runs in the loop's increment part, so the condition is rechecked after
            // each fetch and the scan stops at the first clue with data. An empty list skips
            // straight to _create.
            for (int i = 0; i < _clues.Count && !_m_data.is_some; _m_data = _fetch_data(_clues[i]), i++) { }
            return _m_data.is_some ? _convert_data(_m_data.value) : _create(_rng);
        }

        /// <summary>
        /// Works like the generic scan, but asks each clue for a value that contradicts it. The
        /// first answer wins; otherwise the range is sampled.
        /// </summary>
        public static int getNoneConformingData(this List<LineupClue> _clues, ClueElementTypes _type, System.Random _rng, MinMaxInt _min_max_value)
        {
            Maybe<int> _m_data = new Maybe<int>();
            for (int i = 0; i < _clues.Count && !_m_data.is_some; _m_data = _clues[i].hasNoneConformingDataOn(_type, _rng), i++) { }
            return _m_data.is_some ? _m_data.value : _min_max_value.get(_rng);
        }

        /// <summary>
        /// Draws once; if the draw equals _value it steps up by one and wraps past max to min. For
        /// example, with min 0, max 12 and value 12, a draw of 12 becomes 13 and wraps to 0.
        /// </summary>
        private static int getRandomDifferent(MinMaxInt _min_max, int _value, System.Random _rng)
        {
            int _result = _min_max.get(_rng);
            if (_result == _value)
            {
                _result++;
                if (_result > _min_max.max)
                    _result = _min_max.min;
            }
            return _result;
        }

        /// <summary>
        /// For example, female index 3 gives "Suspect [Name_f3]" and last-name index 5 gives
        /// "Suspect [Name_l5]".
        /// </summary>
        private static string getLocFirstNameKey(bool _male, int _index) => $"Suspect [Name_{(_male ? "m" : "f")}{_index}]";
        private static string getLocLastNameKey(int _index) => $"Suspect [Name_l{_index}]";
        private static string getLocHeightKey(int _index) => $"Suspect [Height_{_index}]";
        private static AssetKey localisation_asset => LocalisationHelper.lineup_asset;
    }
}
