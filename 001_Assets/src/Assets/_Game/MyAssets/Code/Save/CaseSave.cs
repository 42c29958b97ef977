/*
 * Turns a running case into a JSON-serializable snapshot and turns that snapshot back into a live
 * case. The main constructor flattens the board, a map from positions to optional roles or
 * locations, into separate role and location lists plus a disguise map keyed by location type.
 * loadCase parses the JSON with Unity's JsonUtility, and toCase then picks the concrete case class
 * from case_type and hands it the snapshot and an optional current lead. The legacy constructors
 * map two older save layouts onto the current fields, so old files can take the same toCase path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.Serializable;
using Leads;
using Quirks;
using Save;
using UnityEngine;

namespace Save
{
    /// <summary>
    /// Handles loading and sving a currently orngong case
    /// </summary>
    [Serializable]
    public class CaseSave
    {
        /// <summary>
        /// Selects the concrete case class in toCase; any value without a branch there makes
        /// loading throw.
        /// </summary>
        public CaseType case_type;
        public Vector2Int board_size;
        public Maybe<int> tutorial_level;
        public bool began;
        public float difficulty_01;
        public bool case_solved;
        public GaldeRex.Serializable.SerializableDictionary<RoleClassifications, int> classification_ratio;
        public GaldeRex.Serializable.SerializableDictionary<RoleClassifications, int> public_classification_ratio;
        public List<CaseQuirks> active_case_quirks;
        public List<CaseQuirks> completed_quirks;
        public List<Roles> suspect_list;
        public Maybe<List<Roles>> visual_suspect_list;
        public List<RoleSave> board_roles;
        public List<LocationDataSave> board_locations;
        public GaldeRex.Serializable.SerializableDictionary<LocationTypes, LocationDataSave> location_disguises;
        /// <summary>
        /// Case-specific state kept as an opaque string; the 0.3.12 conversion fills it with the
        /// old reputation and hours values joined by a comma.
        /// </summary>
        public string unique_data;



        /// <summary>
        /// JsonUtility fills only the serializable fields of this class, so any field added here
        /// must stay serializable to survive a round trip.
        /// </summary>
        public static CaseSave loadCase(string _json)
        {
            return JsonUtility.FromJson<CaseSave>(_json);
        }

        public static Case toCase(CaseSave _save)
        {
            // An empty Maybe means the case is rebuilt with no current lead.
            return toCase(_save, new Maybe<Lead>());
        }

        public static Case toCase(CaseSave _save, Maybe<Lead> _current_lead)
        {
            switch (_save.case_type)
            {
                case CaseType.CLOCK:
                    return new ClockCase(_save, _current_lead);
                case CaseType.DOCKS:
                    return new DocksCase(_save, _current_lead);
                case CaseType.CASINO:
                    return new CasinoCase(_save, _current_lead);
                case CaseType.BACK_ALLEYS:
                    return new BackAlleysCase(_save, _current_lead);
                default:
                    // Reached for any case type added to the enum without a matching branch above,
                    // so a new case type needs a branch here before its saves can load.
                    throw new ArgumentException(string.Format("No toCase function set up for case type {0}", _save.case_type));
            }
        }
        /// <summary>
        /// The board dictionary keys are not stored; each role and location save carries its own
        /// position, and cells with no content are dropped.
        /// </summary>
        public CaseSave(CaseType _case_type, Vector2Int _board_size, bool _began, float _diff, bool _case_solved, List<CaseQuirkData> _case_quirks, Dictionary<RoleClassifications, int> _ratio, Dictionary<RoleClassifications, int> _public_ratio, HashSet<RoleData> _suspects, Maybe<HashSet<RoleData>> _visual_suspects, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, Maybe<int> _tutorial, string _unique_data)
        {
            case_type = _case_type;
            board_size = _board_size;
            tutorial_level = _tutorial;
            began = _began;
            unique_data = _unique_data;
            difficulty_01 = _diff;
            // Every quirk is listed here, so a completed quirk appears in both lists: quirks A
            // (completed) and B give active [A, B] and completed [A].
            active_case_quirks = _case_quirks.Select(_q => _q.quirk_type).ToList();
            completed_quirks = _case_quirks.Where(_q => _q.quirk_completed).Select(_q => _q.quirk_type).ToList();
            case_solved = _case_solved;
            classification_ratio = _ratio.makeSerializable();
            public_classification_ratio = _public_ratio.makeSerializable();
            suspect_list = _suspects.Select(_r => _r.role).ToList();
            // No visual suspect set is stored as an empty Maybe, which stays distinct from an
            // empty list.
            visual_suspect_list = _visual_suspects.is_some ? _visual_suspects.value.Select(_r => _r.role).ToList().maybe() : new Maybe<List<Roles>>();

            board_roles = new List<RoleSave>();
            board_locations = new List<LocationDataSave>();
            location_disguises = new GaldeRex.Serializable.SerializableDictionary<LocationTypes, LocationDataSave>();
            // The role and location lists follow the dictionary's enumeration order.
            foreach (var _b in _board)
            {
                if (_b.Value.is_some)
                {
                    if (_b.Value.value.is_a)
                    {
                        board_roles.Add(_b.Value.value.maybe_a.value.toSave());
                    }
                    else
                    {
                        var _loc = _b.Value.value.maybe_b.value;
                        board_locations.Add(_loc.toSave());
                        // Disguises are keyed by location type, so if two disguised locations
                        // share a type, the one enumerated last overwrites the earlier entry.
                        if (_loc.is_location_disguised)
                        {
                            location_disguises[_loc.location_type] = _loc.getDisguiseSave();
                        }
                    }

                }
            }
        }

        #region Legacy loading

        public CaseSave(CaseSavev0_3_12 _old_case)
        {
            //Legacy version, i.e. version <= 0.3.12. Assume case is Clock Tower
            case_type = CaseType.CLOCK;
            tutorial_level = _old_case.tutorial_level;
            began = _old_case.began;
            // For example, reputation 5 and 3 hours passed give "5,3".
            unique_data = $"{_old_case.reputation},{_old_case.hours_passed}";
            difficulty_01 = _old_case.difficulty_01;
            case_solved = _old_case.case_solved;
            classification_ratio = _old_case.classification_ratio;
            public_classification_ratio = _old_case.public_classification_ratio;
            active_case_quirks = _old_case.active_case_quirks;
            completed_quirks = _old_case.completed_quirks;
            suspect_list = _old_case.suspect_list;
            // Neither legacy layout has a visual suspect list, so it is stored as absent.
            visual_suspect_list = new Maybe<List<Roles>>();
            // Old saves kept role disguises in a separate map keyed by role address, so each role
            // is paired with the entry for its own address, or with none.
            board_roles = _old_case.board_roles.Select(_r =>
                new RoleSave(_r,
                _old_case.board_disguises.ContainsKey(_r.address) ? _old_case.board_disguises[_r.address].maybe() : new Maybe<RoleDataSaveV0_3_12>()))
                .ToList();
            board_locations = _old_case.board_locations;
            location_disguises = _old_case.location_disguises;
        }

        public CaseSave(CaseSavev0_4_23 _old_case)
        {
            case_type = _old_case.case_type;
            tutorial_level = _old_case.tutorial_level;
            began = _old_case.began;
            difficulty_01 = _old_case.difficulty_01;
            case_solved = _old_case.case_solved;
            classification_ratio = _old_case.classification_ratio;
            public_classification_ratio = _old_case.public_classification_ratio;
            active_case_quirks = _old_case.active_case_quirks;
            completed_quirks = _old_case.completed_quirks;
            suspect_list = _old_case.suspect_list;
            visual_suspect_list = new Maybe<List<Roles>>();
            // Each old role save is converted in order and appended to a fresh list.
            board_roles = _old_case.board_roles.Aggregate(new List<RoleSave>(), (_a, _s) => _a.add(_s.convert()));
            board_locations = _old_case.board_locations;
            location_disguises = _old_case.location_disguises;
            unique_data = _old_case.unique_data;
        }
        #endregion
    }


}
