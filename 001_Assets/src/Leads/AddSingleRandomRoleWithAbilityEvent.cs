/*
 * Builds a lead event that picks one role whose generation constraints carry the HAS_ABILITY
 * marker and adds a ROLE_IN_PLAY clue for it to the lead. tryCreateEvent constructs the event and
 * returns it only when the role pick succeeded and the lead holds fewer than 10 clues. Any
 * exception thrown along the way also gives an empty Maybe. The chosen clue then drives the stamp,
 * the facade icon, the exact name and description, the saved JSON and the role filter. Loading
 * from save rebuilds that clue from JSON instead of picking again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;
using UnityEngine;
using Save;
using Localisation;

namespace Leads {

    public class AddSingleRandomRoleWithAbilityEvent : LeadEvent, IRoleFilterEvent {

        /// <summary>
        /// Left null when the role pick fails or saved data can't be read. tryCreateEvent discards
        /// the first case through isValidForCurrentLead.
        /// </summary>
        private RoleClue selected_role_clue;
		
        #region creation

        public override LeadEventType event_type => LeadEventType.ADD_ABILITY_ROLE_CLUE;

        /// <summary>
        /// The empty catch turns any exception from construction or validation into the same empty
        /// result as an invalid event.
        /// </summary>
        public static Maybe<LeadEvent> tryCreateEvent(System.Random _rng, Lead _lead, List<LeadEvent> _events, bool _show_exact = false) {
            try {
                AddSingleRandomRoleWithAbilityEvent _event = new AddSingleRandomRoleWithAbilityEvent(_rng, _lead, _events, _show_exact);
                if(_event.isValidForCurrentLead(_lead)) {
                    return _event.maybe<LeadEvent>();
                }
            } catch {

            }
            return new Maybe<LeadEvent>();
        }

        private Roles selected_role => selected_role_clue.role_in_focus;

        public bool initialisation_failed { get; private set; }

        /// <summary>
        /// Passes no rng or lead to the base and leaves selected_role_clue null, so members that
        /// read the clue need one of the other constructors.
        /// </summary>
        public AddSingleRandomRoleWithAbilityEvent() : base(null, null, false) { }

        public AddSingleRandomRoleWithAbilityEvent(System.Random _rng, Lead _lead, List<LeadEvent> _events, bool _show_exact) : base(_rng, _lead, _show_exact) {
            // The predicate builds an empty instance of each candidate role and accepts it only if
            // its generation constraints carry HAS_ABILITY. The clue type array limits the result
            // to ROLE_IN_PLAY clues.
            Maybe<RoleClue> _selected_role_clue_maybe = LeadHelper.createRoleClue(_lead, _events, _rng, _r => CaseHelper.createEmptyRole(_r).getGenerationConstraints().isOfMarker(RoleGenerationMarkers.HAS_ABILITY), false, new ClueTypes[] { ClueTypes.ROLE_IN_PLAY });
            // Returning early leaves the clue null, and the failure flag makes
            // isValidForCurrentLead false.
            if(!_selected_role_clue_maybe.is_some) {
                initialisation_failed = true;
                return;
            }
            selected_role_clue = _selected_role_clue_maybe.value;
        }

        public AddSingleRandomRoleWithAbilityEvent(LeadEventSaveData _save, Lead _lead, System.Random _rng) : base(_save, _lead, _rng) {
            try {
                // The as-cast turns a loaded clue that is not a RoleClue into null. Load errors
                // are logged and not rethrown.
                selected_role_clue = Clue.load(JsonUtility.FromJson<ClueSaveData>(_save.data)) as RoleClue;
            } catch(Exception _ex) {
                Debug.LogError($"Failed to load lead event {event_type}!\nData: {_save.data}\nError: {_ex}");
            }
        }

        #endregion

        #region event

        public override string empty_name => LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, englishName, true);

        /// <summary>
        /// With show_exact the clue's own name is revealed; otherwise a generic localised title
        /// falls back to englishName.
        /// </summary>
        public override string name => show_exact ? selected_role_clue.getName() : LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, englishName, true);

        private string englishName() => "APPROVE SKILLED ROLE SURVEILLANCE";

        public override string description => show_exact ? selected_role_clue.getDescription() : LocalisationHelper.checkTranslation(localisation_asset, loc_desc_key, englishDesc, true);

        private string englishDesc() => "A random " + TextHelper.toString(Keywords.ROLE) + " with an " + TextHelper.ability_on_sprite_link + " " + TextHelper.toString(Keywords.ABILITY) + " will always be " + TextHelper.toString(Keywords.IN_PLAY) + ".";

        public override List<CaseType> event_case_type => new List<CaseType> { 
            CaseType.CLOCK, CaseType.DOCKS, CaseType.CASINO
        };

        protected override List<string> english_event_quote_text => new List<string> { "This one's got talent, we could use them." };

        public override void helpFacade(LeadEventFacade _facade) {
            if(show_exact) {
				_facade.setIconAsRole(selected_role);
			} else {
				_facade.setStamp(StampType.ROLE_IN_PLAY, true);
			}
        }

        public override List<StampReference> getStamps(Lead _lead) {
            // The stamp names the chosen role whether or not show_exact is set.
            return new List<StampReference> { new StampReference(StampType.ROLE_IN_PLAY, selected_role) };
        }

        public override List<Clue> clues(Lead _lead) {
            return _lead.clues.add(selected_role_clue, 1);
        }

        public override bool isValidForCurrentLead(Lead _lead) {
            // Example: a lead with 9 clues accepts the event, one with 10 does not.
            // FillOutWithRandomRolesEvent uses the same limit of 10.
            return !initialisation_failed
                && _lead.clues.Count < 10;
        }

        protected override string getSaveData() {
            return JsonUtility.ToJson(new ClueSaveData(selected_role_clue));
        }

        #endregion

        #region IRoleFilterEvent

        /// <summary>
        /// Reports only the chosen role as unable to appear.
        /// </summary>
        public bool canRoleAppear(Roles _role) {
            return _role != selected_role;
        }

        #endregion

        #region localisation

        /// <summary>
        /// Interpolating the enum gives its member name, e.g. "ADD_ABILITY_ROLE_CLUE [name]".
        /// </summary>
        private string loc_name_key => $"{event_type} [name]";

        private string loc_desc_key => $"{event_type} [desc]";

        #endregion

    }

}
