/*
 * Restores reputation on office or docks leads by a fixed amount, 1 by default. tryCreateEvent
 * builds the event and returns it only if the gain fits under the cap: 6 for an OfficeLead,
 * DocksLead.max_reputation for a DocksLead, and any other lead type is never valid. apply raises
 * reputation through the matching lead type and then runs base.apply; save data is the gain as a
 * plain integer string.
 */
using GaldeRex.Maybe;

using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace Leads
{
    //Gain reputation
    public class ReputationGainEvent : LeadEvent
    {
        public override LeadEventType event_type { get { return LeadEventType.REPUTATION_GAIN; } }

        /// <summary>
        /// Any exception from construction or validation becomes an empty Maybe.
        /// </summary>
        static public Maybe<LeadEvent> tryCreateEvent(System.Random _rng, Lead _lead, int _rep_gain = 1, bool _show_exact = false)
        {
            try
            {
                ReputationGainEvent _event = new ReputationGainEvent(_rng, _lead, _show_exact, _rep_gain);

                if (_event.isValidForCurrentLead(_lead))
                    return _event.maybe<LeadEvent>();
                return new Maybe<LeadEvent>();
            }
            catch
            {
                return new Maybe<LeadEvent>();
            }
        }

        /// <summary>
        /// Also the fallback when saved data cannot be parsed.
        /// </summary>
        private int rep_gain = 1;

        //Load
        public ReputationGainEvent() : base(null, null, false) { }

        public ReputationGainEvent(System.Random _rng, Lead _lead, bool _show_exact, int _rep_gain = 1) : base(_rng, _lead, _show_exact)
        {
            this.rep_gain = _rep_gain;
        }

        public ReputationGainEvent(Save.LeadEventSaveData _save, Lead _lead, System.Random _rng) : base(_save, _lead, _rng)
        {
            try
            {
                // Save data is just the integer written by getSaveData; a parse failure logs and
                // resets the gain to 1.
                this.rep_gain = int.Parse(_save.data);
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Could not load event type {0}!\nData: {1}\nError: {2}", event_type, _save.data, e));
                rep_gain = 1;
            }
        }

        public override string empty_name { get { return name; } }
        public override string name { get { return Localisation.LocalisationHelper.checkTranslation(this.localisation_asset, this.loc_name_key, this.englishName, false); } }
        private string englishName() { return "PUBLIC APPROVAL"; }

        /// <summary>
        /// The gain is passed as data, so 2 gives the English fallback "Regain 2 " + the reputation
        /// keyword + ".".
        /// </summary>
        public override string description { get { return Localisation.LocalisationHelper.checkTranslationWithData(this.localisation_asset, this.loc_desc_key, this.englishDesc, this.rep_gain, true); } }
        private string englishDesc(string _data) { return "Regain " + _data + " " + TextHelper.toString(Keywords.REPUTATION) + "."; }

        //Restrict the cases this event can appear on
        public override List<CaseType> event_case_type
        {
            get
            {
                // Only CLOCK and DOCKS cases; unlike the replace events, CASINO is not listed.
                List<CaseType> _types = new List<CaseType>();
                _types.Add(CaseType.CLOCK);
                _types.Add(CaseType.DOCKS);
                return _types;
            }
        }

        protected override List<string> english_event_quote_text
        {
            get
            {
                List<string> _txt = new List<string>();
                _txt.Add("Finally I'm given a break.");
                _txt.Add("The Syndicate cannot stop me.");
                _txt.Add("Recognition at last!");
                return _txt;
            }
        }

        //Should this event be possible for the current case?
        public override bool isValidForCurrentLead(Lead _lead)
        {
            //Cannot raise reputation above 6
            OfficeLead _office = _lead as OfficeLead;
            // Valid when reputation + gain stays at most 6: reputation 5 with gain 1 passes since
            // 5 > 5 is false, while 5 with gain 2 fails since 5 > 4.
            if (_office != null)
                return !(_office.reputation > 6 - rep_gain);
            // Same cap check against DocksLead.max_reputation; a lead of any other type fails the
            // pattern match and returns false.
            return _lead is DocksLead _docks && !(_docks.reputation > DocksLead.max_reputation - rep_gain);
        }

        public override List<StampReference> getStamps(Lead _lead)
        {
            List<StampReference> _stamps = new List<StampReference>();
            _stamps.Add(new StampReference(StampType.REP_GAIN));
            return _stamps;
        }

        /// <summary>
        /// Reputation is raised before base.apply runs; an unsupported lead type logs an error and
        /// still reaches base.apply, with no reputation change.
        /// </summary>
        public override Lead apply(Lead _lead)
        {
            OfficeLead _office = _lead as OfficeLead;
            if (_office != null)
            {
                _office.increateReputation(this.rep_gain);
                return base.apply(_lead);
            }

            DocksLead _docks = _lead as DocksLead;
            if (_docks != null)
            {
                _docks.increaseReputation(this.rep_gain);
                return base.apply(_lead);
            }

            Debug.LogError(string.Format("No function set up to regain reputation! (Case type: {0})", _lead.case_type));
            return base.apply(_lead);
        }

        public override void helpFacade(LeadEventFacade _facade)
        {
            // Shows the REP_GAIN stamp on the facade, matching getStamps.
            _facade.setStamp(StampType.REP_GAIN, true);
        }

        protected override string getSaveData()
        {
            // Written as a bare integer so the loading constructor can read it back with
            // int.Parse.
            return rep_gain.ToString();
        }

        private string loc_name_key { get { return string.Format("{0} [name]", event_type); } }
        private string loc_desc_key { get { return string.Format("{0} [desc]", event_type); } }
    }
}
