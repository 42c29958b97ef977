/*
 * Converts a case's build data to a serializable save record and back. The first constructor
 * snapshots live CaseBuildData, an optional built Case and a caller-supplied unique string. The
 * second upgrades a record of the older CaseBuilDataSavev0_3_12 shape and fills the fields that
 * shape lacks with fixed values. On load, case_type picks both the CaseBuildData class that is
 * rebuilt and the CaseReward class that reads the stored reward, so a saved case_type must match
 * the reward data written with it.
 */
using System.Collections.Generic;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using UnityEngine;

namespace Save {
    [System.Serializable]
    public class CaseBuildDataSave {
        public CaseType case_type;
        public Vector2Int board_size;
        public float difficulty_01;
        public CaseRatioBuilderData ratio_builder_data;
        public Maybe<CaseQuirks> quirk_added;
        public List<CaseQuirks> case_quirks;
        public Maybe<CaseSave> built_case;
        public CaseRewardSave reward;
        public string unique_data;
        public CaseBuildDataSave(CaseBuildData _data, Maybe<Case> _built, string _unique_data) {
            case_type = _data.case_type;
            difficulty_01 = _data.difficulty_01;
            ratio_builder_data = _data.ratio_builder_data;

            quirk_added = _data.quirk_added;
            case_quirks = _data.case_quirks.copy();
            case_quirks = _data.case_quirks;
            board_size = _data.board_size;

            // When _built is empty, the record stores an empty Maybe rather than null.
            built_case = _built.is_some ? _built.value.toSave().maybe() : new Maybe<CaseSave>();

            reward = _data.case_reward.toSave();
            unique_data = _unique_data;
        }

        /// <summary>
        /// The older record has no case type or board size, so every upgraded case becomes a CLOCK
        /// case on a 4x4 board.
        /// </summary>
        public CaseBuildDataSave(CaseBuilDataSavev0_3_12 _old) {
            case_type = CaseType.CLOCK;
            difficulty_01 = _old.difficulty_01;
            ratio_builder_data = _old.ratio_builder_data;
            
            quirk_added = _old.quirk_added;
            case_quirks = _old.case_quirks.copy();
            case_quirks = _old.case_quirks;
            board_size = new Vector2Int(4,4);
            built_case = _old.case_save.is_some ? new CaseSave(_old.case_save.value).maybe() : new Maybe<CaseSave>();
            // The old reward's two values are packed into the comma-separated data string. For
            // example, region_progress 3 and reputation_gain 5 become "3,5", which getReward later
            // hands to ClockCaseReward because case_type is CLOCK.
            reward = new CaseRewardSave(_old.case_reward.syndicate_clue,
                $"{_old.case_reward.region_progress},{_old.case_reward.reputation_gain}");

            unique_data = "";
        }

        public CaseReward getReward() {
            return CaseRewardSave.load(reward, case_type);
        }

        /// <summary>
        /// Only DOCKS needs its own subclass. Unknown types log an error but still fall back to the
        /// base CaseBuildData rather than failing the load.
        /// </summary>
        public static CaseBuildData load(CaseBuildDataSave _save) {
            switch (_save.case_type) {
                case CaseType.CLOCK:
                case CaseType.CASINO:
                case CaseType.BACK_ALLEYS:
                    return new CaseBuildData(_save);
                case CaseType.DOCKS:
                    return new DocksCaseBuildData(_save);
                default:
                    Debug.LogError(
                        $"Loading function for CaseBuildData of type {_save.case_type} is not set up!");
                    return new CaseBuildData(_save);

            }
        }
    }

    [System.Serializable]
    public class CaseRewardSave {
        public bool syndicate_clue;
        /// <summary>
        /// Type-specific payload, read by whichever CaseReward subclass load picks for the case
        /// type.
        /// </summary>
        public string data;
        
        public CaseRewardSave(bool _clue, string _data) {
            syndicate_clue = _clue;
            data = _data;
        }

        /// <summary>
        /// Unlike CaseBuildDataSave.load, an unmapped type throws ArgumentException here, so adding
        /// a CaseType needs a matching reward class.
        /// </summary>
        public static CaseReward load(CaseRewardSave _save, CaseType _type) {
            CaseReward reward;
            switch (_type) {
                case CaseType.CLOCK:
                    reward = new ClockCaseReward(_save);
                    break;
                case CaseType.DOCKS:
                    reward = new DocksCaseReward(_save);
                    break;
                case CaseType.CASINO:
                    reward = new CasinoCaseReward(_save);
                    break;
                case CaseType.BACK_ALLEYS:
                    reward = new BackAlleysCaseReward(_save);
                    break;
                default:
                    throw new System.ArgumentException($"No reward found for case type {_type}!");
            }

            return reward;
        }
    }
}
