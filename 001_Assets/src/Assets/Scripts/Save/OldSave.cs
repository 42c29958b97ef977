/*
 * Serializable types matching save layouts identified by the suffix in each type name, so JSON in
 * those layouts can be read and partly moved into the types the game now uses.
 * GameStatsDatav0_4_23.convertNewer rebuilds a GameStatsData from its runs and discovery lists,
 * calling convertNewer on each StatsSaveDatav0_4_23 along the way. Case and role records hand
 * themselves to constructors of current types such as CaseSave, RoleSave and RoleInfoSave, which
 * do the field mapping. The SaveData classes derive from BaseSaveData. SaveDatav0_2_51.onLoaded
 * discards a stored case whose board holds any role that isIncompatible lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.Serializable;
using UnityEngine;

namespace Save {
    /// <summary>
    /// Back alley region state: progress, health, money and pouch contents, filled by the
    /// constructor in parameter order.
    /// </summary>
    [Serializable]
    public struct BackAlleyRegionUniqueSaveDatav0_5_19 {
        public int region_progress;
        public int health;
        public int money;
        public BackAlleyPouchSaveData pouch;

        public BackAlleyRegionUniqueSaveDatav0_5_19(int _prog , int _health , int _money , BackAlleyPouchSaveData _pouch) {
            region_progress = _prog;
            health = _health;
            money = _money;
            pouch = _pouch;
        }
    }

    /// <summary>
    /// One case offered for selection: its difficulty, role ratio builder data, quirks,
    /// description, icon role, reward and, when present, a saved CaseSavev0_3_12 for it.
    /// </summary>
    [Serializable]
    public class CaseBuilDataSavev0_3_12 {
        public float difficulty_01;
        public CaseRatioBuilderData ratio_builder_data;
        public Maybe<CaseQuirks> quirk_added;
        public string case_description = "";
        public List<CaseQuirks> case_quirks;
        public Maybe<CaseSavev0_3_12> case_save;
        public Roles icon;
        public CaseRewardSavev0_3_12 case_reward;
    }

    [Serializable]
    public class CaseRewardSavev0_3_12 {
        public int region_progress;
        public int reputation_gain;
        public bool syndicate_clue;
    }

    /// <summary>
    /// Full board state of one case: progress flags, classification counts, quirks, suspects, board
    /// roles and locations. Role disguises are keyed by int and location disguises by
    /// LocationTypes.
    /// </summary>
    [Serializable]
    public class CaseSavev0_3_12 {
        public Maybe<int> tutorial_level;
        public bool began;
        public int hours_passed;
        public int reputation;
        public float difficulty_01;
        public bool case_solved;
        public SerializableDictionary<RoleClassifications, int> classification_ratio;
        public SerializableDictionary<RoleClassifications, int> public_classification_ratio;

        public List<CaseQuirks> active_case_quirks;
        public List<CaseQuirks> completed_quirks;

        public List<Roles> suspect_list;

        public List<RoleDataSaveV0_3_12> board_roles;
        public List<LocationDataSave> board_locations;
        public SerializableDictionary<int, RoleDataSaveV0_3_12> board_disguises;
        public SerializableDictionary<LocationTypes, LocationDataSave> location_disguises;

        /// <summary>
        /// Parses the JSON with Unity's JsonUtility into this shape and passes the result to the
        /// CaseSave constructor, which maps it onto current case data. Fields absent from the JSON
        /// keep their default values.
        /// </summary>
        public static CaseSave loadCase(string _json) {
            return new CaseSave(JsonUtility.FromJson<CaseSavev0_3_12>(_json));
        }
    }

    /// <summary>
    /// Unlike CaseSavev0_3_12, this shape records case_type, an optional visual_suspect_list and a
    /// unique_data string, and stores roles as RoleSavev0_4_23. It has no hours_passed, reputation
    /// or board_disguises.
    /// </summary>
    [Serializable]
    public class CaseSavev0_4_23 {
        public CaseType case_type;
        public Maybe<int> tutorial_level;
        public bool began;
        public float difficulty_01; 
        public bool case_solved;
        public SerializableDictionary<RoleClassifications, int> classification_ratio;
        public SerializableDictionary<RoleClassifications, int> public_classification_ratio;

        public List<CaseQuirks> active_case_quirks;
        public List<CaseQuirks> completed_quirks;

        public List<Roles> suspect_list;
        public Maybe<List<Roles>> visual_suspect_list;

        public List<RoleSavev0_4_23> board_roles;
        public List<LocationDataSave> board_locations;

        public SerializableDictionary<LocationTypes, LocationDataSave> location_disguises;

        public string unique_data;
    }

    /// <summary>
    /// Player-wide stats with runs stored as StatsSaveDatav0_4_23 and tutorials reduced to one
    /// played_tutorial flag.
    /// </summary>
    [Serializable]
    public class GameStatsDatav0_4_23 {
        public List<StatsSaveDatav0_4_23> run_stats = new List<StatsSaveDatav0_4_23>();
        public List<Roles> roles_discovered = new List<Roles>();
        public List<LocationTypes> location_discovered = new List<LocationTypes>();
        public List<CaseQuirks> played_case_quirks = new List<CaseQuirks>();
        
        /// <summary>
        /// convertNewer does not carry this flag over, so the converted tutorials_played starts
        /// empty.
        /// </summary>
        public bool played_tutorial;

        public GameStatsData convertNewer() {
            return new GameStatsData {
                run_stats = run_stats.Aggregate(new List<StatsSaveData>(), (_a , _s) => _a.add(_s.convertNewer())),
                roles_discovered = roles_discovered.copy(),
                location_discovered = location_discovered.copy(),
                played_case_quirks = played_case_quirks.copy()
            };
        }
    }

    /// <summary>
    /// Run record that keeps play time and case counts directly on the run, with a single combined
    /// case stats block, instead of per lead.
    /// </summary>
    [Serializable]
    public class StatsSaveDatav0_4_23 {
        public bool run_won;
        public bool demo_run;
        public float play_time;
        public int cases_attempted;
        public int cases_solved;
        public int cases_flawless;

        public CaseStatsSaveDatav0_4_24 combined_case_stats;

        /// <summary>
        /// Only run_won is carried over; region, lead_stats and current_stats stay at their
        /// defaults.
        /// </summary>
        public StatsSaveData convertNewer() {
            return new StatsSaveData {
                run_won = run_won
            };
        }
    }
    
    /// <summary>
    /// Case stats counted by alignment, plus ability uses by role and time_passed.
    /// </summary>
    [Serializable]
    public class CaseStatsSaveDatav0_4_24 {
        public SerializableDictionary<Alignments, int> investigated = new SerializableDictionary<Alignments, int>();
        public SerializableDictionary<Alignments, int> arrested = new SerializableDictionary<Alignments, int>();
        public SerializableDictionary<Alignments, int> died = new SerializableDictionary<Alignments, int>();
        public SerializableDictionary<Roles, int> ability_used = new SerializableDictionary<Roles, int>();

        public int time_passed;

        /// <summary>
        /// Builds an OfficeCaseStats holding only ability_used, turned back into a plain
        /// dictionary, and time_passed. The CaseStatsSaveData constructor then serializes it; the
        /// alignment counts are not passed along.
        /// </summary>
        public CaseStatsSaveData convertNewer() {
            return new CaseStatsSaveData(new GameStats.OfficeCaseStats {
                ability_used = ability_used.unserialize(),
                time_passed = time_passed
            });
        }
    }

    /// <summary>
    /// Player-wide stats that also list regions_discovered, with no prime suspect or alternate mode
    /// data.
    /// </summary>
    [Serializable]
    public class GameStatsDatav0_5_62 {
        public List<Tutorial.Tutorials> tutorials_played = new List<Tutorial.Tutorials>();
        public Maybe<GameStats.RunStats> previous_run { get; private set; } = new Maybe<GameStats.RunStats>();
        Maybe<GameStats.RunStats> m_combined_stats = new Maybe<GameStats.RunStats>();

        public List<StatsSaveData> run_stats = new List<StatsSaveData>();
        public List<Regions> regions_discovered = new List<Regions>();
        public List<Roles> roles_discovered = new List<Roles>();
        public List<LocationTypes> location_discovered = new List<LocationTypes>();
        public List<CaseQuirks> played_case_quirks = new List<CaseQuirks>();

        /// <summary>
        /// Same lazy sum as GameStatsData.Combined: the first read adds every run_stats entry into
        /// a RunStats for Regions.NONE, and later reads return that cached object.
        /// </summary>
        public GameStats.RunStats Combined {
            get {
                if (!m_combined_stats.is_some) {
                    m_combined_stats = calculateCombinedStats().maybe();
                }
                return m_combined_stats.value;
            }
        }

        GameStats.RunStats calculateCombinedStats() {
            var all_stats = new GameStats.RunStats(Regions.NONE);
            run_stats.ForEach(_s => {
                all_stats.addStats(_s);
            });
            return all_stats;
        }
    }

    /// <summary>
    /// Run record with attempts, solves, flawless cases and combined case stats each keyed by
    /// CaseType, plus per-region completion counts and last_region.
    /// </summary>
    [Serializable]
    public class StatsSaveDatav0_5_62 {
        public bool run_won;
        public bool demo_run;
        public float play_time;

        public SerializableDictionary<CaseType, int> cases_attempted;
        public SerializableDictionary<CaseType, int> cases_solved;
        public SerializableDictionary<CaseType, int> cases_flawless;

        public SerializableDictionary<Regions, int> regions_completed;
        
        public Regions last_region;
            
        public SerializableDictionary<CaseType, CaseStatsSaveData> combined_case_stats;
    }

    /// <summary>
    /// Case stats with alignment-keyed counts, role-keyed ability uses and a region_data string.
    /// </summary>
    [Serializable]
    public class CaseStatsSaveDatav0_5_62 {
        public string region_data;
        public SerializableDictionary<Alignments, int> investigated = new SerializableDictionary<Alignments, int>();
        public SerializableDictionary<Alignments, int> arrested = new SerializableDictionary<Alignments, int>();
        public SerializableDictionary<Alignments, int> died = new SerializableDictionary<Alignments, int>();
        public SerializableDictionary<Roles, int> ability_used = new SerializableDictionary<Roles, int>();
    }

    [Serializable]
    public class RegionSaveDatav0_5_19 {
        public Regions region;
        public List<CaseQuirks> quirks = new List<CaseQuirks>();
        public string data;

        /// <summary>
        /// Stores the caller's quirks list itself rather than a new list, so later changes the
        /// caller makes to it show up here.
        /// </summary>
        public RegionSaveDatav0_5_19(Regions _region , List<CaseQuirks> _quirks , string _unique_data) {
            region = _region;
            quirks = _quirks;
            data = _unique_data;
        }
    }

    /// <summary>
    /// Flat role record combining identity, address and board position, investigation and status
    /// flags, alignment, classification and optional info text.
    /// </summary>
    [Serializable]
    public class RoleDataSaveV0_3_12 {
        public Roles role;

        public int address;
        public STupple<int, int> board_position;
        public bool investigated;
        public string blocking_investigation;
        public bool tainted;
        public bool arrested;
        public bool lying;
        public bool dead;
        public bool ability_exhausted;
        public bool obscured;
        public Alignments alignment;
        public RoleClassifications classification;
        public Maybe<string> info_string;
        public string unique_data;

        /// <summary>
        /// [NonSerialized] keeps this field out of saved data, so it is not restored from a save;
        /// CaseSavev0_3_12 holds disguises separately in board_disguises.
        /// </summary>
        [NonSerialized]
        public Maybe<RoleDataSaveV0_3_12> disguise = new Maybe<RoleDataSaveV0_3_12>();
    }

    /// <summary>
    /// Role record split into data (identity and ability state), info (board and status) and an
    /// optional disguise; convert hands the whole record to the RoleSave constructor.
    /// </summary>
    [Serializable]
    public class RoleSavev0_4_23 {
        public RoleDataSavev0_4_23 data;
        public RoleInfoSavev0_4_23 info;

        public Maybe<RoleDataSavev0_4_23> disguise;

        public RoleSave convert() {
            return new RoleSave(this);
        }
    }

    /// <summary>
    /// Board placement and status part of a role; convert passes it unchanged to the RoleInfoSave
    /// constructor.
    /// </summary>
    [Serializable]
    public class RoleInfoSavev0_4_23 {
        public int address;
        public Vector2Int board_position;
        public bool investigated;
        public bool arrested;
        public bool dead;
        public bool tainted;
        public bool disguise_tainted;
        public bool lying;
        public bool obscured;
        public bool hidden;
        public Alignments alignment;
        public RoleClassifications classification;
        public string blocking_investigation;
        public Maybe<string> info_string;

        public RoleInfoSave convert() {
            return new RoleInfoSave(this);
        }
    }

    [Serializable]
    public class RoleDataSavev0_4_23 {
        public Roles role;
        public string unique_data;
        public bool ability_exhausted;

        public RoleDataSave convert() {
            // Carries role, ability_exhausted and unique_data over and passes empty Maybe values
            // of Roles, RoleClassifications and Alignments, since this shape has nothing to fill
            // them with.
            return new RoleDataSave(role , ability_exhausted , unique_data , new Maybe<Roles>() , new Maybe<RoleClassifications>() , new Maybe<Alignments>());
        }
    }

    /// <summary>
    /// Run save whose current case and offered cases use the CaseSavev0_3_12 and
    /// CaseBuilDataSavev0_3_12 shapes, with reputation and region progress kept on the save itself.
    /// </summary>
    [Serializable]
    public class SaveDatav0_2_51 : BaseSaveData {
        public StatsSaveData run_stats;

        public int reputation;


        public Regions current_region;
        public int region_progress;
        
        public List<Regions> completed_regions = new List<Regions>();
        public List<Roles> available_roles = new List<Roles>();
        public List<CaseQuirks> region_case_quirks = new List<CaseQuirks>();
        public Maybe<STupple<CaseSavev0_3_12, CaseRewardSave>> current_case = new Maybe<STupple<CaseSavev0_3_12, CaseRewardSave>>();
        public List<CaseBuilDataSavev0_3_12> available_cases = new List<CaseBuilDataSavev0_3_12>();

        public SaveDatav0_2_51(string _scene , GameState _state) : base(_scene) {
            // The base constructor runs first, then the error is logged on every construction of
            // this type.
            Debug.LogError("SHOULD NOT BE TRYING TO SAVE USING v0.2.51 save files!");
        }

        public override GameState toGameState() {
            if (!current_case.is_some) {
                Maybe<STupple<CaseSave, CaseRewardSave>> _cse = new Maybe<STupple<CaseSave, CaseRewardSave>>();
            }
            else {
                new STupple<CaseSave, CaseRewardSave>(new CaseSave(current_case.value.Item1) , current_case.value.Item2).maybe();
            }

            return null;
        }

        /// <summary>
        /// Clears the stored case when any of its board roles is listed by isIncompatible, for
        /// example a board holding a JUDGE; a save with no current case is left unchanged.
        /// </summary>
        public override void onLoaded() {
            if (current_case.is_some) {
                if (current_case.value.Item1.board_roles.Exists(_r => isIncompatible(_r.role))) {
                    current_case = new Maybe<STupple<CaseSavev0_3_12, CaseRewardSave>>();
                    Debug.Log("Reset case");
                }
            }
        }

        /// <summary>
        /// Returns true for exactly seven roles: BOUNTY_HUNTER, ROMANTIC, DOPPELGANGER, STALKER,
        /// CASANOVA, PREACHER and JUDGE. Every other role falls through to false.
        /// </summary>
        static bool isIncompatible(Roles _role) {
            switch (_role) {
                case Roles.BOUNTY_HUNTER:
                    return true;
                case Roles.ROMANTIC:
                    return true;
                case Roles.DOPPELGANGER:
                    return true;
                case Roles.STALKER:
                    return true;
                case Roles.CASANOVA:
                    return true;
                case Roles.PREACHER:
                    return true;
                case Roles.JUDGE:
                    return true;
            }
            return false;

        }
    }

    /// <summary>
    /// Same run fields as SaveDatav0_2_51, plus optional pins, lines and strings data, the three
    /// parts the CaseNotes constructor takes.
    /// </summary>
    [Serializable]
    public class SaveDatav0_3_12 : BaseSaveData {
        public StatsSaveData run_stats;

        public int reputation;


        public Regions current_region;
        public int region_progress;
        public List<Regions> completed_regions = new List<Regions>();
        public List<Roles> available_roles = new List<Roles>();
        public List<CaseQuirks> region_case_quirks = new List<CaseQuirks>();
        public Maybe<STupple<CaseSavev0_3_12, CaseRewardSave>> current_case = new Maybe<STupple<CaseSavev0_3_12, CaseRewardSave>>();
        public Maybe<PinsSave> pins_data = new Maybe<PinsSave>();
        public Maybe<LinesSave> lines_data = new Maybe<LinesSave>();
        public Maybe<StringSave> strings_data = new Maybe<StringSave>();

        public List<CaseBuilDataSavev0_3_12> available_cases = new List<CaseBuilDataSavev0_3_12>();

        public SaveDatav0_3_12(string _scene , GameState _state) : base(_scene) {
            Debug.LogError("SHOULD NOT BE TRYING TO SAVE USING v0.3.12 save files!");
        }

        public override GameState toGameState() {
            if (!pins_data.is_some && !lines_data.is_some && !strings_data.is_some) {
                new Maybe<CaseNotes>();
            }
            else {
                new CaseNotes(pins_data ,lines_data ,strings_data).maybe();
            }

            if (!current_case.is_some) {
                Maybe<STupple<CaseSave, CaseRewardSave>> _cse = new Maybe<STupple<CaseSave, CaseRewardSave>>();
            }
            else {
                new STupple<CaseSave, CaseRewardSave>(new CaseSave(current_case.value.Item1) , current_case.value.Item2).maybe();
            }

            return null;
        }

        public override void onLoaded() {
        }
    }

    /// <summary>
    /// Run save with stats as StatsSaveDatav0_4_23, a CaseSavev0_4_23 current case and
    /// CaseBuildDataSave entries for offered cases; it has no reputation or region progress fields.
    /// </summary>
    [Serializable]
    public class SaveDatav0_4_23 : BaseSaveData {
        public StatsSaveDatav0_4_23 run_stats;
        
        public List<Regions> completed_regions = new List<Regions>();
        public List<Roles> available_roles = new List<Roles>();
        public Maybe<STupple<CaseSavev0_4_23, CaseRewardSave>> current_case = new Maybe<STupple<CaseSavev0_4_23, CaseRewardSave>>();
        public Maybe<PinsSave> pins_data = new Maybe<PinsSave>();
        public Maybe<LinesSave> lines_data = new Maybe<LinesSave>();
        public Maybe<StringSave> strings_data = new Maybe<StringSave>();
            
        public List<CaseBuildDataSave> available_cases = new List<CaseBuildDataSave>();

        public SaveDatav0_4_23(string _scene) : base(_scene) {
            Debug.LogError("SHOULD NOT BE TRYING TO SAVE USING v0.4.23 save files!");
        }

        public override GameState toGameState() {
            if (!pins_data.is_some && !lines_data.is_some && !strings_data.is_some) {
                new Maybe<CaseNotes>();
            }
            else {
                new CaseNotes(pins_data ,lines_data ,strings_data).maybe();
            }

            if (!current_case.is_some) {
                Maybe<STupple<CaseSave, CaseRewardSave>> _cse = new Maybe<STupple<CaseSave, CaseRewardSave>>();
            }
            else {
                new STupple<CaseSave, CaseRewardSave>(new CaseSave(current_case.value.Item1) , current_case.value.Item2).maybe();
            }

            return null;
        }

        public override void onLoaded() {
        }
    }

    /// <summary>
    /// Run save that adds lineup clues and stores its current case directly as CaseSave. Unlike the
    /// other SaveData classes here, its constructor logs nothing.
    /// </summary>
    [Serializable]
    public class SaveDatav0_5_19 : BaseSaveData {
        public StatsSaveData run_stats;

        public List<Lineup.LineupClueSave> clues;
        
        public List<Regions> completed_regions = new List<Regions>();
        public List<Roles> available_roles = new List<Roles>();
        public Maybe<STupple<CaseSave, CaseRewardSave>> current_case = new Maybe<STupple<CaseSave, CaseRewardSave>>();
        public Maybe<PinsSave> pins_data = new Maybe<PinsSave>();
        public Maybe<LinesSave> lines_data = new Maybe<LinesSave>();
        public Maybe<StringSave> strings_data = new Maybe<StringSave>();
            
        public List<CaseBuildDataSave> available_cases = new List<CaseBuildDataSave>();

        public SaveDatav0_5_19(string _scene , GameState _state) : base(_scene) {
        }

        public override GameState toGameState() {
            if (!pins_data.is_some && !lines_data.is_some && !strings_data.is_some) {
                new Maybe<CaseNotes>();
            }
            else {
                new CaseNotes(pins_data ,lines_data ,strings_data).maybe();
            }

            return null;
        }

        public override void onLoaded() {
        }
    }
}
