/*
 * Casino-only lead event that adds chips to a CasinoLead. The amount is rolled from a MinMaxInt
 * range when the event is created. Both the amount and the range are saved as comma-separated
 * text. The description shows the exact amount when show_exact is set and the range otherwise.
 * apply raises the chips only on a CasinoLead, logs an error for any other lead, and runs the base
 * apply in both cases.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.Generic;
using GaldeRex.Input;
using UnityEngine;
using GaldeRex.Extensions;
using Save;
using Localisation;

namespace Leads {
    public class CasinoChipsGainEvent : LeadEvent {

        /// <summary>
        /// Rolled once in the constructor. chips_range is kept so the hidden description can show
        /// the possible spread.
        /// </summary>
        private int chips;
        private MinMaxInt chips_range;

        #region creation

        public override LeadEventType event_type => LeadEventType.CHIPS_GAIN;

        /// <summary>
        /// Any exception during construction or validation is swallowed and returned as an empty
        /// Maybe.
        /// </summary>
        public static Maybe<LeadEvent> tryCreateEvent(System.Random _rng, Lead _lead, MinMaxInt _range, bool _show_exact = false) {
            try {
                CasinoChipsGainEvent _event = new CasinoChipsGainEvent(_lead, _range, _rng, _show_exact);
                if(_event.isValidForCurrentLead(_lead)) {
                    return _event.maybe<LeadEvent>();
                }
            } catch {

            }
            return new Maybe<LeadEvent>();
        }

        public override List<CaseType> event_case_type => new List<CaseType> {
            CaseType.CASINO
        };

        public CasinoChipsGainEvent() : base(null, null, false) { }

        public CasinoChipsGainEvent(Lead _lead, MinMaxInt _chips, System.Random _rng, bool _show_exact) : base(_rng, _lead, _show_exact) {
            chips_range = _chips;
            chips = chips_range.get(_rng);
        }

        public CasinoChipsGainEvent(LeadEventSaveData _save, Lead _lead, System.Random _rng) : base(_save, _lead, _rng) {
            try {
                // Expects "chips,min,max". For example, "15,10,20" loads 15 chips with a range of
                // 10 to 20. Any parse failure, even after chips was read, resets chips to 10, and
                // chips_range keeps whatever it held before.
                string[] _data = _save.data.Split(',', StringSplitOptions.None);
                chips = int.Parse(_data[0]);
                chips_range = new MinMaxInt(int.Parse(_data[1]), int.Parse(_data[2]));
            } catch(Exception _ex) {
                Debug.LogError($"Failed to load casino chips gain event!\nData: {_save.data}\nError: {_ex}");
                chips = 10;
            }
        }

        #endregion

        #region event
        
        /// <summary>
        /// The name never reveals the amount, so the empty name can reuse it.
        /// </summary>
        public override string empty_name => name;

        public override string name => LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, englishName, false);

        private string englishName() => "Extra Funding";
        
        /// <summary>
        /// The exact form passes chips as data. The hidden form passes min and max for replacement,
        /// and its English fallback reads like "Regain 10-20 chips!".
        /// </summary>
        public override string description => show_exact ? LocalisationHelper.checkTranslationWithData(localisation_asset, loc_desc_key, englishDesc, chips, true) : LocalisationHelper.checkTranslationWithReplace(localisation_asset, loc_desc_unknown_key, () => englishDescUnknown(chips_range.min, chips_range.max), true, new int[] { chips_range.min, chips_range.max });

        private string englishDesc(string _data) => $"Regain {_data} {TextHelper.chips_with_link_white}!";

        /// <summary>
        /// Converts the bounds to strings so the string overload builds the text.
        /// </summary>
        private string englishDescUnknown(int _data_1, int _data_2) => englishDescUnknown(_data_1.ToString(), _data_2.ToString());

        private string englishDescUnknown(string _data_1, string _data_2) => $"Regain {_data_1}-{_data_2} {TextHelper.chips_with_link_white}!";
        
        protected override List<string> english_event_quote_text => new List<string> { "I'll take all the help I can get!" };

        /// <summary>
        /// Pattern matching both checks the lead type and gives access to increaseChips.
        /// </summary>
        public override Lead apply(Lead _lead) {
            if(_lead is CasinoLead _casino_lead) {
                _casino_lead.increaseChips(chips);
                return base.apply(_lead);
            }
            Debug.LogError($"Could not apply event of type {GetType()} because it requires a {nameof(CasinoLead)} and was given a {_lead.GetType()}!");
            // Even on the wrong lead type the base apply still runs, so the event completes
            // without changing chips.
            return base.apply(_lead);
        }
        
        public override List<StampReference> getStamps(Lead _lead) {
            return new List<StampReference> { new StampReference(StampType.CHIPS_GAIN) };
        }

        public override void helpFacade(LeadEventFacade _facade) {
            _facade.setStamp(StampType.CHIPS_GAIN, true);
        }

        public override bool isValidForCurrentLead(Lead _lead) {
            // Checks the lead's own case type, separately from the event_case_type list.
            return _lead.case_type == CaseType.CASINO;
        }

        protected override string getSaveData() {
            // Writes the same order that the loading constructor parses: amount first, then min
            // and max.
            return $"{chips},{chips_range.min},{chips_range.max}";
        }

        #endregion

        #region localisation

        private string loc_name_key => $"{event_type} [name]";

        private string loc_desc_key => $"{event_type} [desc]";

        /// <summary>
        /// A separate key is used so translations can phrase the range wording differently.
        /// </summary>
        private string loc_desc_unknown_key => $"{event_type} [desc_un]";

        #endregion

    }

}
