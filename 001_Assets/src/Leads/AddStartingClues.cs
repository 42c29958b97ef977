/*
 * Presents the clues a lead starts with as a single lead event so they can be shown as stamps.
 * Both working constructors take clues_to_stamp from the lead's clues. Nothing is saved, because
 * loading reads the clues from the lead again. isValidForCurrentLead always returns false, so the
 * validity check never passes. With exactly one clue, the name, description and icon come from
 * that clue; otherwise generic localised text is shown.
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

    public class AddStartingClues : LeadEvent {

        private bool failed_initialisation;

        #region creation

        public override LeadEventType event_type => LeadEventType.ADD_STARTING_CLUES;

        public override List<CaseType> event_case_type => new List<CaseType> { }.addAll();

        public AddStartingClues() : base(null, null, false) { }

        /// <summary>
        /// show_exact is passed as true, while the name and description depend only on the clue
        /// count.
        /// </summary>
        public AddStartingClues(Lead _lead, System.Random _rng) : base(_rng, _lead, true) {
            clues_to_stamp = _lead.clues;
        }

        public AddStartingClues(LeadEventSaveData _save, Lead _lead, System.Random _rng) : base(_save, _lead, _rng) {
            clues_to_stamp = _lead.clues;
        }

        #endregion

        #region event

        /// <summary>
        /// The initialiser runs before any constructor, so the parameterless constructor keeps an
        /// empty list and name falls back to the generic title.
        /// </summary>
        private List<Clue> clues_to_stamp = new List<Clue>();

        public override string empty_name => LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, englishName, false);

        /// <summary>
        /// Example: one clue gives its name in upper case. Zero or two or more clues give the
        /// localised title, with "SURPRISING BEGINNINGS" as the English fallback.
        /// </summary>
        public override string name => clues_to_stamp.Count != 1 ? LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, englishName, false) : clues_to_stamp[0].getName().ToUpper();

        private string englishName() => "SURPRISING BEGINNINGS";

        public override string description => clues_to_stamp.Count != 1 ? LocalisationHelper.checkTranslation(localisation_asset, loc_desc_key, englishDesc, true) : clues_to_stamp[0].getDescription();

        private string englishDesc() => "The collection of " + TextHelper.stamps + " this lead begins with.";

        protected override List<string> english_event_quote_text => new List<string> {
            "Something strange is afoot here. This town feels different to what I'm used to...",
            "How many stamps will I get this time?",
            "Each lead has it's quirks. Let's see what this one has in store for us..."
        };

        public override void helpFacade(LeadEventFacade _facade) {
            // Only a single QuirkClue or RoleClue sets an icon; other cases leave the facade
            // unchanged.
            if(clues_to_stamp.Count == 1) {
				if(clues_to_stamp[0] is QuirkClue _quirk_clue) {
					_facade.setIconAsQuirk(_quirk_clue.quirk_in_focus);
				} else if(clues_to_stamp[0] is RoleClue _role_clue) {
					_facade.setIconAsRole(_role_clue.role_in_focus);
				}
			}
        }

        public override List<StampReference> getStamps(Lead _lead) {
            // Folds each clue into the list, and addIfSome appends only when a stamp was produced.
            // Example: [RoleClue, other clue, QuirkClue] yields 2 stamps.
            return clues_to_stamp.Aggregate(new List<StampReference>(), (_a, _c) => _a.addIfSome(getStampFromClue(_c)));
        }

        private Maybe<StampReference> getStampFromClue(Clue _clue) {
            if(_clue is RoleClue _role_clue) {
                // The stamp type for a role clue is derived from its clue_type, so different role
                // clue kinds map to their matching stamps.
                return new StampReference(LeadHelper.toStampType(_role_clue.clue_type), _role_clue.role_in_focus).maybe();
            } else if(_clue is QuirkClue _quirk_clue) {
                return new StampReference(StampType.QUIRK, _quirk_clue.quirk_in_focus).maybe();
            }
            return new Maybe<StampReference>();
        }

        public override bool isValidForCurrentLead(Lead _lead) {
            // Always false, whatever the lead.
            return false;
        }

        protected override string getSaveData() {
            // Empty on purpose: the loading constructor rebuilds the list from the lead itself.
            return "";
        }

        #endregion

        #region localisation

        private string loc_name_key => $"{event_type} [name]";

        private string loc_desc_key => $"{event_type} [desc]";

        #endregion

    }

}
