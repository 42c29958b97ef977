/*
 * Lead event that enlarges the case grids by one cell in each dimension. gridSizeOverrides returns
 * every grid size in the lead with (1,1) added. The event is valid only while the current board is
 * smaller than 5 in both dimensions. At creation it records how many cases remain, and that count
 * is saved as a plain integer.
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

    public class IncreaseBoardSizeEvent : LeadEvent {

        private int cases_remaining;

        #region creation

        public override LeadEventType event_type => LeadEventType.INCREASE_BOARD_SIZE;

        /// <summary>
        /// Any exception during construction or validation gives an empty Maybe.
        /// </summary>
        public static Maybe<LeadEvent> tryCreateEvent(System.Random _rng, Lead _lead, bool _show_exact = false) {
            try {
                IncreaseBoardSizeEvent _event = new IncreaseBoardSizeEvent(_rng, _lead, _show_exact);
                if(_event.isValidForCurrentLead(_lead)) {
                    return _event.maybe<LeadEvent>();
                }
            } catch {

            }
            return new Maybe<LeadEvent>();
        }

        public IncreaseBoardSizeEvent() : base(null, null, false) { }

        public IncreaseBoardSizeEvent(System.Random _rng, Lead _lead, bool _show_exact) : base(_rng, _lead, _show_exact) {
            // Example: max_case 8 and current_case 3 store 5.
            cases_remaining = _lead.max_case - _lead.current_case;
        }

        public IncreaseBoardSizeEvent(LeadEventSaveData _save, Lead _lead, System.Random _rng) : base(_save, _lead, _rng) {
            try {
                // Expects a plain integer; unreadable data logs an error and falls back to 0.
                cases_remaining = int.Parse(_save.data);
            } catch(Exception _ex) {
                Debug.LogError($"Failed to load lead event {event_type}!\nData: {_save.data}\nError: {_ex}");
                cases_remaining = 0;
            }
        }

        #endregion

        #region event
        
        public override string empty_name => name;

        public override string name => LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, englishName, false);

        private string englishName() => "EXPAND JURISDICTION";
        
        public override string description => LocalisationHelper.checkTranslation(localisation_asset, loc_desc_key, englishDesc, true);

        private string englishDesc() => $"The remaining {TextHelper.cases} of this {TextHelper.toString(Keywords.LEAD)} will now be on a larger grid.";

        public override List<CaseType> event_case_type => new List<CaseType> {
            CaseType.CLOCK, CaseType.DOCKS, CaseType.CASINO
        };

        protected override List<string> english_event_quote_text => new List<string> { "The Syndicate's reach has grown..." };

        public override List<StampReference> getStamps(Lead _lead) {
            return new List<StampReference> { new StampReference(StampType.INCREASE_BOARD_SIZE) };
        }

        public override Maybe<List<Vector2Int>> gridSizeOverrides(Lead _lead) {
            // Applies to every entry of grid_sizes. Example: sizes (3,3) and (4,4) become (4,4)
            // and (5,5).
            return _lead.grid_sizes.Select(_s => _s + new Vector2Int(1, 1)).ToList().maybe();
        }

        public override bool isValidForCurrentLead(Lead _lead) {
            // Checks only the current board. A 4x4 board passes and grows to 5x5; a 5x4 board
            // fails because x is not below 5.
            return _lead.current_board_size.x < 5 && _lead.current_board_size.y < 5;
        }

        public override void helpFacade(LeadEventFacade _facade) {
            _facade.setStamp(StampType.INCREASE_BOARD_SIZE, true);
        }

        protected override string getSaveData() {
            // Stored as the bare number that the loading constructor parses back.
            return cases_remaining.ToString();
        }

        #endregion

        #region localisation

        private string loc_name_key => $"{event_type} [name]";

        private string loc_desc_key => $"{event_type} [desc]";

        #endregion

    }

}
