/*
 * A lead that replays a fixed list of saved cases instead of generating new ones; the base lead is
 * built with empty roles, no board sizes, a 0–1 range and the saved case count. All of its own
 * state sits in one serializable struct, which uniqueSaveData writes as JSON and the save
 * constructor reads back, so those two must stay in step. Each case it creates is rebuilt from its
 * save and, for clock, casino or docks cases, given the stored region string parsed as an integer.
 */
using GaldeRex.Generic;
using GaldeRex.Maybe;
using Nodes.Logic;
using Save;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Leads
{
    public class CaseToCaseLead : Lead
    {
        CTCLeadData lead_data;

        List<CaseSave> cases => lead_data.cases;
        string save_data => lead_data.region_data;
        /// <summary>
        /// An empty region string reads as 0; any other text that is not an integer makes int.Parse
        /// throw when a case is created.
        /// </summary>
        int data_as_int => save_data == "" ? 0 : int.Parse(save_data);

        [Serializable]
        public struct CTCLeadData
        {
            public CaseType case_type;
            public List<CaseSave> cases;
            public string region_data;

            public CTCLeadData(CaseType _type, List<CaseSave> _cases, string _data)
            {
                case_type = _type;
                cases = _cases;
                region_data = _data;
            }
        }
        public CaseToCaseLead(List<CaseSave> _cases, CaseType _case_type, string _starting_data) : base(new(), new List<Vector2Int>(), new MinMaxFloat(0f, 1f), _cases.Count, new RoleSetInfoStruct("", "", new(), RoleSetsGraph.SetsType.NONE))
        {
            lead_data = new CTCLeadData(_case_type, _cases, _starting_data);
        }

        public CaseToCaseLead(LeadSaveData _save) : base(_save)
        {
            lead_data = JsonUtility.FromJson<CTCLeadData>(_save.unique_data);
        }

        public override CaseType case_type => lead_data.case_type;

        public override Case createCase(GameState _state)
        {
            // current_case is clamped into the list's index range, so with 3 cases a current_case
            // of 5 replays case 2; an empty list leaves no valid index.
            return createCaseNumber(Mathf.Clamp(current_case, 0, cases.Count - 1));
        }

        private Case createCaseNumber(int _nb)
        {
            Case new_case = CaseSave.toCase(cases[_nb]);

            // Only these three case kinds receive the parsed region value; any other kind is
            // returned just as rebuilt from its save.
            if (new_case is ClockCase clock)
            {
                clock.setReputationFromCBCLead(this, data_as_int);
            }
            else if (new_case is CasinoCase casino)
            {
                casino.setChipsFromCBCLead(this, data_as_int);
            }
            else if (new_case is DocksCase docks)
            {
                docks.setReputationFromCBCLead(this, data_as_int);
            }

            return new_case;
        }

        public override CaseReward createCaseReward(GameState _state)
        {
            return null;
        }

        public override Case createRandomCase(System.Random _rng)
        {
            // The upper bound of Next is exclusive, so every saved case can be picked with equal
            // chance.
            return createCaseNumber(_rng.Next(0, cases.Count));
        }

        public override string uniqueSaveData()
        {
            // This JSON must round-trip through the LeadSaveData constructor, which reads it back
            // from unique_data.
            return JsonUtility.ToJson(lead_data);
        }

        protected override void applyReward(Case _case, CaseReward _reward)
        {
        }
    }
}
