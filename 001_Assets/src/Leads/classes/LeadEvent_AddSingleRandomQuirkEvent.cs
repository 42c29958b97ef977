/*
 * Adds to a lead's clue list one quirk clue that is picked when the event is built. The
 * constructor asks LeadHelper.createQuirkClue for a clue from the region's quirks, filtered by the
 * allowed predicate and the other pending events. When there is no result, the event marks itself
 * failed and reports invalid. The chosen clue is saved as JSON and restored on load, and
 * canQuirkAppear lets other events avoid picking the same quirk.
 */
using GaldeRex.Extensions.Collections;
using Localisation;
using System.Collections.Generic;
using System;

namespace Leads
{
    public class AddSingleRandomQuirkEvent : LeadEvent, IQuirkFilterEvent
    {
        QuirkClue clue;
        bool failed_initialisation;
        public override LeadEventType event_type => LeadEventType.ADD_QUIRK_CLUE;
        CaseQuirks selected_quirk => clue.quirk_in_focus;

        public override List<CaseType> event_case_type => new List<CaseType>().addAll();

        public AddSingleRandomQuirkEvent() : base(null, null, false) { }
        public AddSingleRandomQuirkEvent(System.Random _rng, Lead _lead, List<LeadEvent> _events, List<CaseQuirks> _region_quirks, Func<CaseQuirks, bool> _allowed, bool _show_real) : base(_rng, _lead, _show_real)
        {
            var result = LeadHelper.createQuirkClue(_region_quirks, _lead, _events, _allowed, _rng, false);
            if (!result.is_some)
            {
                failed_initialisation = true;
                return;
            }
            clue = result.value;
        }

        /// <summary>
        /// If parsing fails, or the saved clue is not a QuirkClue, clue is left null after the
        /// error is logged.
        /// </summary>
        public AddSingleRandomQuirkEvent(Save.LeadEventSaveData _save, Lead _lead, System.Random _rng) : base(_save, _lead, _rng)
        {
            try
            {
                clue = Clue.load(UnityEngine.JsonUtility.FromJson<Save.ClueSaveData>(_save.data)) as QuirkClue;
            }
            catch (Exception _e)
            {
                UnityEngine.Debug.LogError($"Failed to load lead event {event_type}!\nData: {_save.data}\nError: {_e}");
            }
        }

        public override string empty_name => LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, englishName);
        /// <summary>
        /// Only the exact view reads the chosen quirk; otherwise the generic localised title is
        /// used. This lets the parameterless instance from createEmpty show a name while show_exact
        /// is false.
        /// </summary>
        public override string name => (show_exact ? TextHelper.toString(selected_quirk) : LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, englishName));
        string englishName()
        {
            return "INVESTIGATE ODDITY";
        }

        public override string description => show_exact ? (CaseQuirkHelper.createQuirk(selected_quirk, false).description_white) : LocalisationHelper.checkTranslation(localisation_asset, loc_desc_key, englishDesc, true);
        string englishDesc()
        {
            return "Gain a random " + TextHelper.toString(Keywords.QUIRK) + " " + TextHelper.toString(Keywords.STAMP) + ".";
        }
        protected override List<string> english_event_quote_text
        {
            get
            {
                List<string> quotes = new();
                quotes.Add("The Syndicate play by different rules, it's time we do the same.");
                quotes.Add("It seems things are unfolding differently now that the game is afoot.");
                quotes.Add("The city is changing under the Syndicate's pressure.");
                return quotes;
            }
        }


        public override void helpFacade(LeadEventFacade _facade)
        {
            if (show_exact)
                _facade.setIconAsQuirk(selected_quirk);
            else
                _facade.setStamp(StampType.QUIRK, true);
        }

        public override List<StampReference> getStamps(Lead _lead)
        {
            List<StampReference> stamps = new();
            stamps.Add(new StampReference(StampType.QUIRK, selected_quirk));
            return stamps;
        }
        public override List<Clue> clues(Lead _lead)
        {
            return _lead.clues.add(clue);
        }

        public override bool isValidForCurrentLead(Lead _lead)
        {
            // Invalid when no clue could be picked or when the lead already holds ten or more
            // clues.
            return !failed_initialisation && _lead.clues.Count < 10;
        }

        protected override string getSaveData()
        {
            return UnityEngine.JsonUtility.ToJson(new Save.ClueSaveData(clue));
        }

        public bool canQuirkAppear(CaseQuirks _quirk)
        {
            // With no clue every quirk may appear; otherwise only the chosen quirk is blocked.
            return clue == null || _quirk != selected_quirk;
        }

        #region Localisation
        /// <summary>
        /// Keys take the form "ADD_QUIRK_CLUE [name]" and "ADD_QUIRK_CLUE [desc]".
        /// </summary>
        string loc_name_key => $"{event_type} [name]";
        string loc_desc_key => $"{event_type} [desc]";
        #endregion

    }

}
