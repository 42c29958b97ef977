/*
 * Lead event that tops a lead up to 10 clues with non-traitor role clues. The constructor
 * generates the missing clues one at a time and stops at the first failed pick, setting
 * initialisation_failed. The added clues are saved as a JSON list and reloaded through Clue.load.
 * As a role filter it blocks every role that one of the added clues focuses on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using UnityEngine;
using Save;
using Localisation;

namespace Leads {

    public class FillOutWithRandomRolesEvent : LeadEvent, IRoleFilterEvent {

        #region creation

        public override LeadEventType event_type => LeadEventType.FILL_OUT_WITH_ROLE_CLUES;

        public static Maybe<LeadEvent> tryCreateEvent(System.Random _rng, Lead _lead, List<LeadEvent> _events, bool _show_exact = false) {
            try {
                FillOutWithRandomRolesEvent _event = new FillOutWithRandomRolesEvent(_rng, _lead, _events, _show_exact);
				if(_event.isValidForCurrentLead(_lead)) {
                    return _event.maybe<LeadEvent>();
                }
            } catch {

            }
            return new Maybe<LeadEvent>();
        }

        public bool initialisation_failed { get; private set; }

        public FillOutWithRandomRolesEvent() : base(null, null, false) { }

        public FillOutWithRandomRolesEvent(System.Random _rng, Lead _lead, List<LeadEvent> _events, bool _show_exact = false) : base(_rng, _lead, _show_exact) {
            // Example: a lead with 7 clues tries 3 additions. At 10 or more clues the count is
            // zero or negative, the loop does not run, and validation rejects the event.
            int _add_amount = 10 - _lead.clues.Count;
            // New picks go into this working list, not _lead.clues, so each
            // createNonTraitorRoleClue call sees the lead's clues plus the ones chosen so far.
            List<Clue> _generated_clues = _lead.clues.copy();
            for(int _i = 0; _i < _add_amount; _i++) {
                Maybe<RoleClue> _add_role_maybe = LeadHelper.createNonTraitorRoleClue (_lead.prime_suspect_set.set_roles, _lead.lead_roles, _generated_clues, _lead.current_board_size, _events, _rng, false);
                if(!_add_role_maybe.is_some) {
                    initialisation_failed = true;
                    // Clues picked before the failure stay in clues_to_add, but the flag makes the
                    // event invalid.
                    break;
                }
                clues_to_add.Add(_add_role_maybe.value);
                _generated_clues.Add(_add_role_maybe.value);
            }
        }
        
        public FillOutWithRandomRolesEvent(LeadEventSaveData _save, Lead _lead, System.Random _rng) : base(_save, _lead, _rng) {
            try {
                // If loading fails, clues_to_add stays the empty list from its initialiser.
                clues_to_add = JsonUtility.FromJson<ClueListSaveData>(_save.data).clues.Select(_c => Clue.load(_c)).ToList();
            } catch(Exception _ex) {
                Debug.LogError($"Failed to load lead event {event_type}!\nData: {_save.data}\nError: {_ex}");
            }
        }

        #endregion
        
        #region event
        
        public override string empty_name => name;

        public override string name => LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, englishName, false);

        private string englishName() => "SUDDEN BREAKTHROUGH";
        
        /// <summary>
        /// The value 10 is passed as data for translations; the English fallback writes 10 directly
        /// and ignores _data.
        /// </summary>
        public override string description => LocalisationHelper.checkTranslationWithData(localisation_asset, loc_desc_key, englishDesc, 10, true);

        private string englishDesc(string _data) => $"Add {TextHelper.toString(Keywords.ROLE)} {TextHelper.stamps} until you have {10} {TextHelper.stamps} total.";

        private List<Clue> clues_to_add = new List<Clue>();

        public override List<CaseType> event_case_type => new List<CaseType> {
            CaseType.CLOCK, CaseType.DOCKS, CaseType.CASINO
        };

        protected override List<string> english_event_quote_text => new List<string> { "Of course! This has to be it!", "Eureka! I've got it!" };

        public override List<StampReference> getStamps(Lead _lead) {
            // Casts every added clue to RoleClue; the generating constructor only adds RoleClue
            // values.
            return clues_to_add.Select(_c => new StampReference(LeadHelper.toStampType(_c.clue_type), (_c as RoleClue).role_in_focus)).ToList();
        }

        public override List<Clue> clues(Lead _lead) {
            return _lead.clues.addRange(clues_to_add);
        }

        public override bool isValidForCurrentLead(Lead _lead) {
            // Uses the same limit of 10 as the fill target, so an already full lead never accepts
            // this event.
            return !initialisation_failed
                && _lead.clues.Count < 10;
        }

        protected override string getSaveData() {
            return JsonUtility.ToJson(new ClueListSaveData { clues = clues_to_add.Select(_c => new ClueSaveData(_c)).ToList() });
        }

        /// <summary>
        /// Wraps the list in a class because Unity's JsonUtility cannot serialise a bare list as
        /// the top-level object.
        /// </summary>
        [Serializable]
        private class ClueListSaveData {
            public List<ClueSaveData> clues = new List<ClueSaveData>();
        }

        #endregion

        #region IRoleFilterEvent

        public bool canRoleAppear(Roles _role) {
            // Returns false for any role that one of the added role clues focuses on.
            return !clues_to_add.Any(_c => {
                return _c is RoleClue _role_clue && _role_clue.role_in_focus == _role;
            });
        }

        #endregion

        #region localisation

        private string loc_name_key => $"{event_type} [name]";

        private string loc_desc_key => $"{event_type} [desc]";

        #endregion

    }

}
