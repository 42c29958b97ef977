/*
 * Swaps several changeable role clues on a lead for newly generated non-traitor role clues.
 * tryCreateEvent builds the event and returns it only when isValidForCurrentLead passes, turning
 * any exception into an empty Maybe. The generating constructor picks clues to drop from the lead
 * preview, then creates replacements one by one, growing an exclusion list passed to each
 * LeadHelper call; one failed creation marks the whole event invalid. The loaded constructor
 * restores both lists from JSON and rebinds the dropped clues to the lead's instances. clues()
 * applies the swap, and canRoleAppear keeps other events off the new roles.
 */
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using GaldeRex.Serializable;

using Save;

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Leads
{
    //Remove random role clues and add new ones
    public class ReplaceMultipleRandomRolesEvent : LeadEvent, IRoleFilterEvent
    {
        public override LeadEventType event_type { get { return LeadEventType.REPLACE_MULTI_ROLE_CLUES; } }

        /// <summary>
        /// Construction and validation share one try, so a throwing constructor yields an empty
        /// Maybe instead of propagating.
        /// </summary>
        static public Maybe<LeadEvent> tryCreateEvent(System.Random _rng, Lead _lead, List<LeadEvent> _events, int _to_replace, bool _show_exact = false)
        {
            try
            {
                ReplaceMultipleRandomRolesEvent _replace = new ReplaceMultipleRandomRolesEvent(_rng, _lead, _events, _to_replace, _show_exact);

                if (_replace.isValidForCurrentLead(_lead))
                    return _replace.maybe<LeadEvent>();
                return new Maybe<LeadEvent>();
            }
            catch
            {
                return new Maybe<LeadEvent>();
            }
        }

        public bool initialisation_failed { get; private set; }
        /// <summary>
        /// The default 3 is overwritten by the generating constructor, or on load by the number of
        /// saved replacements.
        /// </summary>
        private int to_replace = 3;

        /// <summary>
        /// Both lists start empty, so a failed load leaves empty lists rather than null.
        /// </summary>
        private List<Clue> selected_clues = new List<Clue>();
        private List<Clue> replacing_clues = new List<Clue>();

        //Load
        public ReplaceMultipleRandomRolesEvent() : base(null, null, false) { }

        public ReplaceMultipleRandomRolesEvent(
            System.Random _rng, Lead _lead, List<LeadEvent> _events, int _to_replace,
            bool _show_exact) : base(_rng, _lead, _show_exact)
        {
            this.to_replace = _to_replace;

            //Check its valid
            var _amended_lead = lead_preview;
            // Candidates are changeable RoleClue instances from lead_preview.
            var _role_clues = _amended_lead.clues.Where(_c => _c.can_be_changed && _c is RoleClue).ToList();
            selected_clues = _role_clues.getRandomElementsFromList(_rng, _to_replace);

            // Starts from the lead's clues; each new clue is added so later calls receive it in
            // the exclusion list.
            var _excluded = _lead.clues.copy();

            for(int i = 0; i < to_replace; i++)
            {
                //Get a new role clue, excluding the clues already present
                Maybe<RoleClue> _new_clue = LeadHelper.createNonTraitorRoleClue
                    (_lead.prime_suspect_set.set_roles, _lead.lead_roles, _excluded, _lead.current_board_size, _events, _rng, false);

                // Stops at the first failure, leaving any replacements made so far, but the flag
                // makes isValidForCurrentLead reject the event.
                if (!_new_clue.is_some)
                {
                    initialisation_failed = true;
                    return;
                }

                replacing_clues.Add(_new_clue.value);
                _role_clues.Add(_new_clue.value);
                _excluded.Add(_new_clue.value);
            }
        }

        public ReplaceMultipleRandomRolesEvent(LeadEventSaveData _save, Lead _lead, System.Random _rng) : base(_save, _lead, _rng)
        {
            try
            {
                // Item1 holds the removed clues and Item2 the added ones, matching getSaveData.
                var _clue_data = JsonUtility.FromJson<STupple<List<ClueSaveData>, List<ClueSaveData>>>(_save.data);
                this.replacing_clues = _clue_data.Item2.Select(_s => Clue.load(_s)).ToList();
                // Taking the count from the saved replacements keeps name and description
                // consistent with the clues actually added.
                this.to_replace = this.replacing_clues.Count;

                //Get the previously selected clues
                this.selected_clues = _clue_data.Item1.Select(_s => Clue.load(_s))
                    .Select(_c => { return _lead.clues.Find(_lc => _c.isSameAs(_lc)); }).ToList();
            }
            catch ( Exception e)
            {
                Debug.LogError(string.Format("Failed to load lead event {0}!\nData: {1}\nError: {2}", event_type, _save.data, e));
            }
        }

        public override string empty_name { get { return name; } }
        /// <summary>
        /// to_replace is passed as data, so 3 gives the English fallback "RETHINK 3 SUSPECTS".
        /// </summary>
        public override string name { get { return Localisation.LocalisationHelper.checkTranslationWithData(this.localisation_asset, this.loc_name_key, this.englishName, this.to_replace, false); } }
        private string englishName(string _data) { return "RETHINK " + _data + " SUSPECTS"; }

        /// <summary>
        /// For example with to_replace 2 the text reads "Replaces 2 random ... with 2 new ...",
        /// using the ROLE keyword and stamps text.
        /// </summary>
        public override string description { get { return Localisation.LocalisationHelper.checkTranslationWithData(this.localisation_asset, this.loc_desc_key, this.englishDesc, this.to_replace, true); } }
        private string englishDesc(string _data) { return "Replaces " + _data + " random " + TextHelper.toString(Keywords.ROLE) + " " + TextHelper.stamps + " with " + _data + " new " + TextHelper.toString(Keywords.ROLE) + " " + TextHelper.stamps + "."; }

        public override List<StampReference> getStamps(Lead _lead)
        {
            return this.replacing_clues.Select(_c =>
            {
                return new StampReference(LeadHelper.toStampType(_c.clue_type), (_c as RoleClue).role_in_focus);
            }).ToList();
        }

        public override List<StampReference> getStampsToFade(Lead _lead)
        {
            return this.selected_clues.Select(_c =>
            {
                return new StampReference(LeadHelper.toStampType(_c.clue_type), (_c as RoleClue).role_in_focus);
            }).ToList();
        }

        public override List<Clue> clues(Lead _lead)
        {
            // removeAll drops every lead clue matching any selected clue, then all replacements
            // are appended.
            return _lead.clues.removeAll(_c => this.selected_clues.Any(_sc => _c.isSameAs(_sc))).addRange(this.replacing_clues);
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

        protected override List<string> english_event_quote_text
        {
            get
            {
                List<string> _txt = new List<string>();
                _txt.Add("Perhaps it's best we look at this from a new angle detective?");
                return _txt;
            }
        }

        //Should this event be possible for the current case?
        public override bool isValidForCurrentLead(Lead _lead)
        {
            // The count uses the lead passed in, not lead_preview, and the threshold is a fixed 3
            // whatever to_replace is.
            if (this.initialisation_failed)
                return false;

            //Must be at least 3 roles clues to remove!
            return _lead.clues.Where(_e => _e.can_be_changed && _e is RoleClue).ToList().Count >= 3;
        }

        protected override string getSaveData()
        {
            //Return all the clues as a save data package
            return JsonUtility.ToJson(new STupple<List<ClueSaveData>, List<ClueSaveData>>(
                this.selected_clues.Select(_c => new ClueSaveData(_c)).ToList(),
                this.replacing_clues.Select(_c => new ClueSaveData(_c)).ToList()));
        }

        //Role filter functions
        public bool canRoleAppear(Roles _role)
        {
            // Refuses any role in focus of a replacement clue; replacements that are not RoleClue
            // are ignored.
            return !this.replacing_clues.Any(_c => { RoleClue _role_c = _c as RoleClue; return _role_c != null && _role_c.role_in_focus == _role; } );
        }

        private string loc_name_key { get { return string.Format("{0} [name]", event_type); } }
        private string loc_desc_key { get { return string.Format("{0} [desc]", event_type); } }
    }
}
