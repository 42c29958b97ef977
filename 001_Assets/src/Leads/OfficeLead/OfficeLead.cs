/*
 * Keeps an office lead's reputation across its clock cases. createCase passes the current
 * reputation into each ClockCase, and applyReward writes back that case's reputation plus the
 * reward gain. uniqueSaveData and the save constructor round-trip the value as an integer string.
 * createRandomCase instead picks a random case index and reputation and may grow a 3-wide board.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Leads
{
    public class OfficeLead : Lead
    {
        public const int max_reputation = 6;
        public const int starting_reputation = 6;

        public override CaseType case_type => CaseType.CLOCK;
        public int reputation { get; private set; } = starting_reputation;

        public OfficeLead(List<Roles> _available, Vector2Int _grid_size, MinMaxFloat _diff, int _lead_length, RoleSetInfoStruct _prime_suspect_set) : base(_available, _grid_size, _diff, _lead_length, _prime_suspect_set)
        { }

        public OfficeLead(List<Roles> _available, Vector2Int _grid_size, MinMaxFloat _diff, int _lead_length, RoleSetInfoStruct _prime_suspect_set, List<Clue> _clues) : base(_available, _grid_size, _diff, _lead_length, 0, _prime_suspect_set, _clues)
        { }

        public OfficeLead(List<Roles> _available, List<Vector2Int> _grid_size, MinMaxFloat _diff, int _lead_length, RoleSetInfoStruct _prime_suspect_set) : base(_available, _grid_size, _diff, _lead_length, _prime_suspect_set)
        { }

        public OfficeLead(List<Roles> _available, List<Vector2Int> _grid_size, MinMaxFloat _diff, int _lead_length, RoleSetInfoStruct _prime_suspect_set, List<Clue> _clues) : base(_available, _grid_size, _diff, _lead_length, 0, _prime_suspect_set, _clues)
        { }

        public OfficeLead(Save.LeadSaveData _save) : base(_save)
        {
            try
            {
                // int.Parse throws on text that is not an integer, so bad save data falls back to
                // 5, not to starting_reputation.
                reputation = int.Parse(_save.unique_data);
            }
            catch (Exception _e)
            {
                Debug.LogError(string.Format("Failed to load Office Lead!\nData: {0}\nError: {1}", _save.unique_data, _e));
                reputation = 5;
            }
        }

        public override Case createCase(GameState _state)
        {
            return new ClockCase(this, reputation, case_difficulty, createCaseRatioBuilder());
        }

        public override Case createRandomCase(System.Random _rng)
        {
            // Upper bound is exclusive, so the index is 0 to max_case − 1.
            current_case = _rng.Next(0, max_case);

            // Values 2–6 pass, so a 3-wide board grows to 4×4 in 5 of 7 calls.
            if (current_board_size.x == 3 && _rng.Next(0, 7) > 1)
                setBoardSize(new Vector2Int(4, 4));

            // Upper bound is exclusive, so reputation is drawn from 2 to 6 inclusive.
            return new ClockCase(this, _rng.Next(starting_reputation - 4, max_reputation + 1), case_difficulty, createCaseRatioBuilder());
        }

        CaseRatioBuilderData createCaseRatioBuilder()
        {
            CaseRatioBuilderData ret = new CaseRatioBuilderData(lead_roles, case_address_size);

            // Forces one traitor in each of the last forced_end_traitor_cases cases. For example,
            // with max_case 10 and 2 forced, cases 8 and 9 get one.
            if (current_case >= max_case - forced_end_traitor_cases)
                ret.setForced(RoleClassifications.TRAITOR, 1);

            return ret;
        }

        public override CaseReward createCaseReward(GameState _state)
        {
            return new ClockCaseReward(0, 1, false);
        }

        protected override void applyReward(Case _case, CaseReward _reward)
        {
            if (!(_case is ClockCase _clock_case) || !(_reward is ClockCaseReward _clock_reward))
            {
                Debug.LogError("Cannot apply reward to office lead without both a clock case and a clock reward!");
                return;
            }

            // Starts from the case's reputation rather than the lead's, so changes made during the
            // case carry over, and the result is capped at 6.
            reputation = Mathf.Min(_clock_case.reputation + _clock_reward.reputation_gain, 6);
        }

        public void increateReputation(int _rep)
        {
            // Capped at max_reputation. A negative argument lowers reputation with no floor.
            reputation = Mathf.Min(max_reputation, reputation + _rep);
        }

        public override string uniqueSaveData()
        {
            return reputation.ToString();
        }
    }
}
