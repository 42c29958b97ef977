/*
 * Replaces one changeable quirk clue on a lead with a newly generated quirk clue. The generating
 * constructor picks the clue to drop at random from the lead preview, skipping any clue another
 * event's removal filter protects, and asks LeadHelper.createQuirkClue for the replacement; if
 * either is missing it sets initialisation_failed, which makes isValidForCurrentLead reject the
 * event. The save-data constructor restores both clues from a JSON pair and rebinds the dropped
 * one to the matching instance on the lead. clues() performs the swap, and the two filter
 * interfaces let other events avoid reusing the new quirk or removing the chosen clue.
 */
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.Serializable;

using Leads;

using Save;

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Leads
{
    //Replace one quirk clue existing on a lead with another random quirk clue
    public class ReplaceOneQuirkEvent : LeadEvent, IQuirkFilterEvent, IClueRemovalFilterEvent
    {
        /// <summary>
        /// The clue to remove; after loading it is the lead's own instance found with isSameAs, or
        /// null if no lead clue matches, since List.Find returns the default then.
        /// </summary>
        private Clue selected_clue;
        private Clue replacing_clue;

        public override LeadEventType event_type { get { return LeadEventType.REPLACE_QUIRK_CLUE; } }
        /// <summary>
        /// Set only by the generating constructor, when there is no candidate clue or no
        /// replacement could be created.
        /// </summary>
        public bool initialisation_failed { get; private set; }

        //Load
        public ReplaceOneQuirkEvent() : base(null, null, false) { }

        public ReplaceOneQuirkEvent(
            System.Random _rng, Lead _lead,
            List<LeadEvent> _events,
            List<CaseQuirks> _region_quirks, Func<CaseQuirks, bool> _allowed,
            bool _show_exact) : base(_rng, _lead, _show_exact)
        {
            // Leaving here keeps both clues null and initialisation_failed false; validity then
            // depends only on whether the lead has a non-immutable QUIRK_IN_PLAY clue.
            if (!isValidForCurrentLead(_lead))
                return;

            //Check its valid
            var _amended_lead = this.lead_preview;
            // Candidates come from lead_preview rather than _lead, and a clue is dropped if any
            // event implementing IClueRemovalFilterEvent says it cannot be removed.
            var _quirk_clues = _amended_lead.clues
                .Where(_c => _c.can_be_changed && _c is QuirkClue && !_events.Any(_e => { IClueRemovalFilterEvent _no_remove = _e as IClueRemovalFilterEvent; return _no_remove != null && !_no_remove.canClueBeRemoved(_c); }))
                .Select(_c => _c as QuirkClue)
                .ToList();

            Maybe<QuirkClue> _new_clue = LeadHelper.createQuirkClue(_region_quirks, _lead, _events, _allowed, _rng, false);

            // Either failure marks the event so isValidForCurrentLead returns false and it is not
            // offered.
            if (_quirk_clues.Count == 0 || !_new_clue.is_some)
            {
                this.initialisation_failed = true;
                return;
            }

            // Picked with this.random, not the _rng parameter.
            this.selected_clue = _quirk_clues.getRandomElementFromList(this.random);
            this.replacing_clue = _new_clue.value;
        }

        public ReplaceOneQuirkEvent(LeadEventSaveData _save, Lead _lead, System.Random _rng) : base(_save, _lead, _rng)
        {
            try
            {
                // Item1 is the removed clue and Item2 the replacement, the same order getSaveData
                // writes.
                var _clue_data = JsonUtility.FromJson<STupple<ClueSaveData, ClueSaveData>>(_save.data);

                var _selected_clue = Clue.load(_clue_data.Item1);
                // Rebinding to the lead's instance lets clues() and canClueBeRemoved match against
                // the clues actually on the lead.
                this.selected_clue = _lead.clues.Find(_c => _selected_clue.isSameAs(_c));
                this.replacing_clue = Clue.load(_clue_data.Item2);
            }
            catch (Exception e)
            {
                // On failure the error is logged and the clue fields stay unset.
                Debug.LogError(string.Format("Failed to load lead event {0}!\nData: {1}\nError: {2}", event_type, _save.data, e));
            }
        }

        //Restrict the cases this event can appear on
        public override List<CaseType> event_case_type
        {
            get
            {
                List<CaseType> _types = new List<CaseType>();
                _types.Add(CaseType.CLOCK);
                _types.Add(CaseType.DOCKS);
                _types.Add(CaseType.CASINO);
                return _types;
            }
        }

        public override string empty_name { get { return Localisation.LocalisationHelper.checkTranslation(this.localisation_asset, this.loc_name_key, this.englishName, true); } }
        public override string name
        {
            get
            {
                // With show_exact the English fallback becomes "REPLACE " + the selected clue's
                // name in upper case + " WITH A NEW ODDITY"; otherwise the generic "RETHINK
                // ODDITY".
                if (!this.show_exact)
                    return Localisation.LocalisationHelper.checkTranslation(this.localisation_asset, this.loc_name_key, this.englishName, true);
                return Localisation.LocalisationHelper.checkTranslationWithData(this.localisation_asset, this.loc_name_exact_key, this.englishNameExact, this.selected_clue.getName().ToUpper(), true);
            }
        }
        private string englishName() { return "RETHINK ODDITY"; }
        private string englishNameExact(string _data) { return "REPLACE " + _data + " WITH A NEW ODDITY"; }

        public override string description
        {
            get
            {
                if (!this.show_exact)
                    return Localisation.LocalisationHelper.checkTranslation(this.localisation_asset, this.loc_desc_key, this.englishDesc, true);
                // Same as name, but the clue name is passed without upper-casing.
                return Localisation.LocalisationHelper.checkTranslationWithData(this.localisation_asset, this.loc_desc_exact_key, this.englishDescExact, this.selected_clue.getName(), true);
            }
        }
        private string englishDesc() { return "Replaces one random " + TextHelper.toString(Keywords.QUIRK) + " " + TextHelper.toString(Keywords.STAMP) + " with another random " + TextHelper.toString(Keywords.QUIRK) + " " + TextHelper.toString(Keywords.STAMP); }
        private string englishDescExact(string _data) { return "Replaces " + _data + " with another random " + TextHelper.toString(Keywords.QUIRK) + " " + TextHelper.toString(Keywords.STAMP) + "."; }

        protected override List<string> english_event_quote_text
        {
            get
            {
                List<string> _txt = new List<string>();
                _txt.Add("I've seen this trick before detective, the Syndicate is trying to fool us!");
                return _txt;
            }
        }

        public override List<StampReference> getStamps(Lead _lead)
        {
            List<StampReference> _stamps = new List<StampReference>();
            // One stamp for the replacement's quirk; the cast assumes replacing_clue is a
            // QuirkClue.
            _stamps.Add(new StampReference(LeadHelper.toStampType(this.replacing_clue.clue_type), (this.replacing_clue as QuirkClue).quirk_in_focus));
            return _stamps;
        }

        public override List<StampReference> getStampsToFade(Lead _lead)
        {
            List<StampReference> _stamps = new List<StampReference>();
            _stamps.Add(new StampReference(LeadHelper.toStampType(this.selected_clue.clue_type), (this.selected_clue as QuirkClue).quirk_in_focus));
            return _stamps;
        }

        /// <summary>
        /// removeFirst drops only the first matching clue, so a duplicate of the selected clue
        /// stays on the lead.
        /// </summary>
        public override List<Clue> clues(Lead _lead)
        {
            //Remove the clue and add the replacement
            return _lead.clues.removeFirst(_c => _c.isSameAs(this.selected_clue)).add(this.replacing_clue, 1);
        }

        public override bool isValidForCurrentLead(Lead _lead)
        {
            if (this.initialisation_failed)
                return false;
            // Requires at least one clue that is not immutable and has type QUIRK_IN_PLAY on the
            // lead passed in.
            return _lead.clues.Where(_w => !_w.immutable && _w.clue_type == ClueTypes.QUIRK_IN_PLAY).Count() > 0;
        }

        protected override string getSaveData()
        {
            //Return the two clue types
            return JsonUtility.ToJson(new STupple<ClueSaveData, ClueSaveData>(
                new ClueSaveData(this.selected_clue), new ClueSaveData(this.replacing_clue)));
        }

        //Quirk filter functions
        public bool canQuirkAppear(CaseQuirks _quirk)
        {
            // Blocks only the replacement's quirk; any quirk is allowed while there is no
            // replacement.
            if (this.replacing_clue != null)
            {
                QuirkClue _query_clue = this.replacing_clue as QuirkClue;
                if (_query_clue != null)
                    return _query_clue.quirk_in_focus != _quirk;
            }
            return true;
        }

        //Clue removal interface
        public bool canClueBeRemoved(Clue _clue)
        {
            // With no selection every clue may be removed; otherwise only the chosen clue is
            // refused.
            return this.selected_clue == null || !this.selected_clue.isSameAs(_clue);
        }

        /// <summary>
        /// Keys are the event type followed by a suffix, for example "REPLACE_QUIRK_CLUE [name]".
        /// </summary>
        private string loc_name_key { get { return string.Format("{0} [name]", event_type); } }
        private string loc_name_exact_key { get { return string.Format("{0} [name_e]", event_type); } }
        private string loc_desc_key { get { return string.Format("{0} [desc]", event_type); } }
        private string loc_desc_exact_key { get { return string.Format("{0} [desc_e]", event_type); } }
    }
}
