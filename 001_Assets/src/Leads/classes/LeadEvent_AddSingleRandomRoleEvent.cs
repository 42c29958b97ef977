/*
 * Adds to a lead one role clue chosen at construction. LeadHelper.createRoleClue picks the clue
 * from the lead, the other pending events and optional type and classification limits; if it
 * returns nothing, the event is flagged as failed. Names, descriptions, quotes and stamps all
 * branch on the chosen clue's type: role in play, role not in play, or role suspected. show_exact
 * swaps the generic text for the clue's own name and description. The clue is saved as JSON, and
 * canRoleAppear keeps other role-filtering events off the same role.
 */
using System;
using System.Collections.Generic;
using GaldeRex;
using GaldeRex.Extensions.Collections;
using Localisation;

namespace Leads
{
    public class AddSingleRandomRoleEvent : LeadEvent, IRoleFilterEvent
    {
        RoleClue selected_role_clue;
        public override LeadEventType event_type => LeadEventType.ADD_ROLE_CLUE;
        /// <summary>
        /// Both this and type read through selected_role_clue. The type-based name, description and
        /// quote paths therefore need a loaded clue even when show_exact is false, and only
        /// empty_name works without one.
        /// </summary>
        Roles selected_role => selected_role_clue.role_in_focus;
        ClueTypes type => selected_role_clue.clue_type;
        public bool initialisation_failed { get; private set; }
        public AddSingleRandomRoleEvent() : base(null, null, false) { }
        /// <summary>
        /// With traitors allowed, an empty classification array is passed; otherwise the pick is
        /// limited to the innocent, meddler and underling classifications. An empty clue type list
        /// is passed in both cases.
        /// </summary>
        public AddSingleRandomRoleEvent(Lead _lead, List<LeadEvent> _events, System.Random _rng, bool _show_exact, bool _allow_traitors) : this(_lead, _events, _rng, _show_exact, new List<ClueTypes>(), _allow_traitors ? new RoleClassifications[] { } : new RoleClassifications[] { RoleClassifications.INNOCENT, RoleClassifications.MEDDLER, RoleClassifications.UNDERLING, }) { }
        public AddSingleRandomRoleEvent(Lead _lead, List<LeadEvent> _events, System.Random _rng, bool _show_exact, List<ClueTypes> _types, params RoleClassifications[] _allowed) : base(_rng, _lead, _show_exact)
        {
            var result = LeadHelper.createRoleClue(_lead, _events, _rng, _types, _allowed);
            if (!result.is_some)
            {
                initialisation_failed = true;
                return;
            }
            selected_role_clue = result.value;
        }

        /// <summary>
        /// If parsing fails, or the saved clue is not a RoleClue, selected_role_clue is left null
        /// after the error is logged.
        /// </summary>
        public AddSingleRandomRoleEvent(Save.LeadEventSaveData _save, Lead _lead, System.Random _rng) : base(_save, _lead, _rng)
        {
            try
            {
                selected_role_clue = Clue.load(UnityEngine.JsonUtility.FromJson<Save.ClueSaveData>(_save.data)) as RoleClue;
            }
            catch (Exception _e)
            {
                UnityEngine.Debug.LogError($"Failed to load lead event {event_type}!\nData: {_save.data}\nError: {_e}");
            }
        }

        public override string empty_name => LocalisationHelper.checkTranslation(localisation_asset, loc_empty_name_key, englishEmptyName);
        string englishEmptyName()
        {
            return "ADD ROLE CLUE";
        }

        /// <summary>
        /// The exact view upper-cases the clue's own name. Otherwise one of three localised titles
        /// is chosen by clue type, and any other clue type throws ArgumentException.
        /// </summary>
        public override string name => show_exact ? selected_role_clue.getName().ToUpper() : getNameString();
        string getNameString()
        {
            switch (type)
            {
                case ClueTypes.ROLE_IN_PLAY:
                    return LocalisationHelper.checkTranslation(localisation_asset, loc_name_ip_key, englishNameIP);
                case ClueTypes.ROLE_NOT_IN_PLAY:
                    return LocalisationHelper.checkTranslation(localisation_asset, loc_name_nip_key, englishNameNIP);
                case ClueTypes.ROLE_SUSPECTED:
                    return LocalisationHelper.checkTranslation(localisation_asset, loc_name_sus_key, englishNameSus);
                default:
                    throw new ArgumentException($"No name set up for clue type {type}!");
            }
        }
        string englishNameIP()
        {
            return "APPROVE ROLE SURVEILLANCE";
        }
        string englishNameNIP()
        {
            return "CONFIRM ROLE ALIBI";
        }
        string englishNameSus()
        {
            return "DISCOVER NEW SUSPECT";
        }


        /// <summary>
        /// Follows the same pattern as name, accepting the same three clue types.
        /// </summary>
        public override string description => show_exact ? selected_role_clue.getDescription() : getDescriptionString();
        string getDescriptionString()
        {
            switch (type)
            {
                case ClueTypes.ROLE_IN_PLAY:
                    return LocalisationHelper.checkTranslation(localisation_asset, loc_desc_ip_key, englishDescIP, true);
                case ClueTypes.ROLE_NOT_IN_PLAY:
                    return LocalisationHelper.checkTranslation(localisation_asset, loc_desc_nip_key, englishDescNIP, true);
                case ClueTypes.ROLE_SUSPECTED:
                    return LocalisationHelper.checkTranslation(localisation_asset, loc_desc_sus_key, englishDescSus, true);
                default:
                    throw new ArgumentException($"No name set up for clue type {type}!");
            }
        }
        string englishDescIP()
        {
            return "A random " + TextHelper.toString(Keywords.ROLE) + " will always be " + TextHelper.toString(Keywords.IN_PLAY);
        }
        string englishDescNIP()
        {
            return "A random " + TextHelper.toString(Keywords.ROLE) + " will never be " + TextHelper.toString(Keywords.SUSPECTED);
        }
        string englishDescSus()
        {
            return "A random " + TextHelper.toString(Keywords.ROLE) + " will always be " + TextHelper.toString(Keywords.SUSPECTED);
        }

        /// <summary>
        /// The exact view shows the role's icon; otherwise it shows a generic stamp whose kind
        /// LeadHelper derives from the clue type.
        /// </summary>
        public override void helpFacade(LeadEventFacade _facade)
        {
            if (show_exact)
                _facade.setIconAsRole(selected_role);
            else
                _facade.setStamp(LeadHelper.toStampType(type), true);
        }

        /// <summary>
        /// A new list is built on every read, limited to the clock, docks and casino case types.
        /// </summary>
        public override List<CaseType> event_case_type
        {
            get
            {
                List<CaseType> cases = new();
                cases.Add(CaseType.CLOCK);
                cases.Add(CaseType.DOCKS);
                cases.Add(CaseType.CASINO);
                return cases;
            }
        }
        /// <summary>
        /// Each clue type has its own quote list, and getEventQuoteLocKey uses the same type, so
        /// the English fallback and the key refer to the same quote. With one quote per list, the
        /// random index is always 0.
        /// </summary>
        protected override List<string> english_event_quote_text
        {
            get
            {
                switch (type)
                {
                    case ClueTypes.ROLE_IN_PLAY:
                        return english_ip_quotes;
                    case ClueTypes.ROLE_SUSPECTED:
                        return english_sus_quotes;
                    case ClueTypes.ROLE_NOT_IN_PLAY:
                        return english_nip_quotes;
                    default:
                        throw new System.NotImplementedException("Unknown type!");
                }
            }
        }

        List<string> english_ip_quotes
        {
            get
            {
                List<string> quotes = new();
                quotes.Add($"I'm not sure how legal this is detective, but we might need someone on our side.");
                return quotes;
            }
        }
        List<string> english_sus_quotes
        {
            get
            {
                List<string> quotes = new();
                quotes.Add("I've seen them around this area before, why are they not a suspect?");
                return quotes;
            }
        }
        List<string> english_nip_quotes
        {
            get
            {
                List<string> quotes = new();
                quotes.Add("Detective, this one's got an alibi, we have to rule them out.");
                return quotes;
            }
        }

        /// <summary>
        /// Returns one stamp that pairs the clue-type stamp kind with the chosen role; the lead
        /// argument is not read.
        /// </summary>
        public override List<StampReference> getStamps(Lead _lead)
        {
            List<StampReference> stamps = new();
            stamps.Add(new StampReference(LeadHelper.toStampType(type), selected_role));
            return stamps;
        }
        /// <summary>
        /// Returns the lead's clues with this event's clue added, which apply then passes to
        /// updateClueList.
        /// </summary>
        public override List<Clue> clues(Lead _lead)
        {
            return _lead.clues.add(selected_role_clue);
        }

        /// <summary>
        /// Invalid if no clue was picked or if the lead already has ten or more clues.
        /// </summary>
        public override bool isValidForCurrentLead(Lead _lead)
        {
            return !initialisation_failed && _lead.clues.Count < 10;
        }
        protected override string getSaveData()
        {
            return UnityEngine.JsonUtility.ToJson(new Save.ClueSaveData(selected_role_clue));
        }
        /// <summary>
        /// Only the chosen role is excluded; every other role may still appear.
        /// </summary>
        public bool canRoleAppear(Roles _role)
        {
            return _role != selected_role;
        }

        #region Localisation
        string loc_empty_name_key => $"{event_type} [empty_name]";
        string loc_name_ip_key => $"{event_type} [name_ip]";
        string loc_name_nip_key => $"{event_type} [name_nip]";
        string loc_name_sus_key => $"{event_type} [name_sus]";
        string loc_desc_ip_key => $"{event_type} [desc_ip]";
        string loc_desc_nip_key => $"{event_type} [desc_nip]";
        string loc_desc_sus_key => $"{event_type} [desc_sus]";
        /// <summary>
        /// Routes to the per-type key builders. For example, a ROLE_SUSPECTED clue with quote 0
        /// gives "ADD_ROLE_CLUE [sus_quote_0]". Unknown types throw NotImplementedException.
        /// </summary>
        string getQuoteKey(ClueTypes _type, int _quote_nb)
        {
            switch (_type)
            {
                case ClueTypes.ROLE_IN_PLAY:
                    return getIPQuoteKey(_quote_nb);
                case ClueTypes.ROLE_NOT_IN_PLAY:
                    return getNIPQuoteKey(_quote_nb);
                case ClueTypes.ROLE_SUSPECTED:
                    return getSusQuoteKey(_quote_nb);
                default:
                    throw new NotImplementedException("Unknown type!");
            }
        }
        string getIPQuoteKey(int _quote_nb)
        {
            return $"{event_type} [ip_quote_{_quote_nb}]";
        }
        string getNIPQuoteKey(int _quote_nb)
        {
            return $"{event_type} [nip_quote_{_quote_nb}]";
        }
        string getSusQuoteKey(int _quote_nb)
        {
            return $"{event_type} [sus_quote_{_quote_nb}]";
        }
        /// <summary>
        /// Replaces the base "[event_n]" key so that role quotes use type-specific keys that match
        /// the list chosen in english_event_quote_text.
        /// </summary>
        protected override string getEventQuoteLocKey(int _quote_nb)
        {
            return getQuoteKey(type, _quote_nb);
        }
        #endregion
    }

}
