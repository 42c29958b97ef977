/*
 * Defines the shared base for lead events, each of which changes a Lead in one way, plus small
 * serializable records that describe how to build some of them. An event is either made fresh,
 * with its random choices done in its constructor, or rebuilt by load, which dispatches on the
 * saved type to a save constructor. apply mutates the lead in a fixed order through virtual hooks,
 * and toSave pairs the type and show_exact flag with the subclass's own payload string. The
 * builder records store their settings as delimited strings that round-trip through toData and
 * their string constructors.
 */
using GaldeRex;
using Localisation;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Leads
{
    /// <summary>
    /// Subclasses supply the type, names, stamps, quotes and save payload. The virtual hooks
    /// default to no change, so a subclass overrides only the ones its effect needs.
    /// </summary>
    public abstract class LeadEvent : BraleRo.IAmLocalised
    {
        protected System.Random random;
        public bool show_exact { get; private set; }
        protected readonly Lead lead_preview;

        public LeadEvent(System.Random _rng, Lead _lead, bool _show_exact)
        {
            random = _rng;
            show_exact = _show_exact;
            lead_preview = _lead;
        }

        /// <summary>
        /// Rebuild path used by load: show_exact comes from the save, and each subclass parses
        /// _save.data itself.
        /// </summary>
        public LeadEvent(Save.LeadEventSaveData _save, Lead _lead, System.Random _rng)
        {
            show_exact = _save.show_exact;
            lead_preview = _lead;
            random = _rng;
        }

        public abstract LeadEventType event_type { get; }
        public abstract List<CaseType> event_case_type { get; }

        public virtual System.Collections.Generic.List<StampReference> getStampsToFade(Lead _lead)
        {
            return new();
        }

        public abstract bool isValidForCurrentLead(Lead _lead);

        /// <summary>
        /// Mutates and returns the same lead in three steps. First the max case is shifted by
        /// case_length_offset, so 3 with an offset of 1 becomes 4. Next the grid sizes are
        /// replaced, but only when gridSizeOverrides has a value. Last the clue list is replaced by
        /// clues(_lead), which by default is the lead's own list. Clues are computed after the
        /// first two updates, so an override of clues sees the new max case and grid sizes.
        /// </summary>
        public virtual Lead apply(Lead _lead)
        {
            _lead.updateMaxCase(_lead.max_case + case_length_offset);
            if (gridSizeOverrides(_lead).is_some)
                _lead.updateGridSizes(gridSizeOverrides(_lead).value);
            _lead.updateClueList(clues(_lead));
            return _lead;
        }

        public void setShowExact(bool _true)
        {
            show_exact = _true;
        }

        /// <summary>
        /// load reads the type back to choose the subclass constructor, so the enum value and the
        /// getSaveData format must stay in step with that constructor's parser.
        /// </summary>
        public Save.LeadEventSaveData toSave()
        {
            return new Save.LeadEventSaveData(event_type, show_exact, getSaveData());
        }

        public abstract string empty_name { get; }
        public abstract string name { get; }
        public abstract string description { get; }
        public virtual int case_length_offset { get { return 0; } }
        /// <summary>
        /// An empty Maybe means keep the current grid sizes; apply checks is_some before using the
        /// value.
        /// </summary>
        public virtual GaldeRex.Maybe.Maybe<List<Vector2Int>> gridSizeOverrides(Lead _lead) { return new(); }
        public virtual List<Clue> clues(Lead _lead) { return _lead.clues; }
        public virtual void helpFacade(LeadEventFacade _facade) { }
        public abstract List<StampReference> getStamps(Lead _lead);
        protected abstract string getSaveData();
        protected BraleRo.AssetKey localisation_asset => Localisation.LocalisationHelper.misc_asset;
        /// <summary>
        /// English quotes used both as fallback text and to size the random pick; each index lines
        /// up with the key from getEventQuoteLocKey.
        /// </summary>
        protected abstract List<string> english_event_quote_text { get; }


        /// <summary>
        /// Each case calls a parameterless constructor, and an unlisted type throws
        /// ArgumentException. load has a matching switch, so a new event type needs a case in both.
        /// </summary>
        public static LeadEvent createEmpty(LeadEventType _type)
        {
            switch (_type)
            {
                case LeadEventType.ADD_ROLE_CLUE:
                    return new AddSingleRandomRoleEvent();
                case LeadEventType.ADD_QUIRK_CLUE:
                    return new AddSingleRandomQuirkEvent();
                case LeadEventType.REMOVE_RANDOM_CLUE:
                    return new RemoveRandomClueEvent();
                case LeadEventType.INVERT_RANDOM_ROLE_CLUE:
                    return new InvertRandomRoleStatusEvent();
                case LeadEventType.ADD_ABILITY_ROLE_CLUE:
                    return new AddSingleRandomRoleWithAbilityEvent();
                case LeadEventType.REPLACE_MULTI_ROLE_CLUES:
                    return new ReplaceMultipleRandomRolesEvent();
                case LeadEventType.REMOVE_QUIRK_CLUE:
                    return new RemoveOneQuirkEvent();
                case LeadEventType.REPLACE_QUIRK_CLUE:
                    return new ReplaceOneQuirkEvent();
                case LeadEventType.FILL_OUT_WITH_ROLE_CLUES:
                    return new FillOutWithRandomRolesEvent();
                case LeadEventType.PLUS_ONE_CASE:
                    return new PlusOneCaseEvent();
                case LeadEventType.INCREASE_BOARD_SIZE:
                    return new IncreaseBoardSizeEvent();
                case LeadEventType.REPUTATION_GAIN:
                    return new ReputationGainEvent();
                case LeadEventType.PUBLIC_UNREST:
                    return new PublicUnresetEvent();
                case LeadEventType.ADD_STARTING_CLUES:
                    return new AddStartingClues();
                case LeadEventType.CHIPS_GAIN:
                    return new CasinoChipsGainEvent();
                default:
                    throw new ArgumentException($"No create empty function set up for event type {_type}");
            }
        }


        /// <summary>
        /// Passes the same lead and generator through to the chosen save constructor; an unknown
        /// type throws instead of returning null.
        /// </summary>
        public static LeadEvent load(Save.LeadEventSaveData _save_data, Lead _lead, System.Random _rng)
        {
            switch (_save_data.type)
            {
                case LeadEventType.ADD_ROLE_CLUE:
                    return new AddSingleRandomRoleEvent(_save_data, _lead, _rng);
                case LeadEventType.ADD_QUIRK_CLUE:
                    return new AddSingleRandomQuirkEvent(_save_data, _lead, _rng);
                case LeadEventType.REMOVE_RANDOM_CLUE:
                    return new RemoveRandomClueEvent(_save_data, _lead, _rng);
                case LeadEventType.INVERT_RANDOM_ROLE_CLUE:
                    return new InvertRandomRoleStatusEvent(_save_data, _lead, _rng);
                case LeadEventType.ADD_ABILITY_ROLE_CLUE:
                    return new AddSingleRandomRoleWithAbilityEvent(_save_data, _lead, _rng);
                case LeadEventType.REPLACE_MULTI_ROLE_CLUES:
                    return new ReplaceMultipleRandomRolesEvent(_save_data, _lead, _rng);
                case LeadEventType.REMOVE_QUIRK_CLUE:
                    return new RemoveOneQuirkEvent(_save_data, _lead, _rng);
                case LeadEventType.REPLACE_QUIRK_CLUE:
                    return new ReplaceOneQuirkEvent(_save_data, _lead, _rng);
                case LeadEventType.FILL_OUT_WITH_ROLE_CLUES:
                    return new FillOutWithRandomRolesEvent(_save_data, _lead, _rng);
                case LeadEventType.PLUS_ONE_CASE:
                    return new PlusOneCaseEvent(_save_data, _lead, _rng);
                case LeadEventType.INCREASE_BOARD_SIZE:
                    return new IncreaseBoardSizeEvent(_save_data, _lead, _rng);
                case LeadEventType.REPUTATION_GAIN:
                    return new ReputationGainEvent(_save_data, _lead, _rng);
                case LeadEventType.PUBLIC_UNREST:
                    return new PublicUnresetEvent(_save_data, _lead, _rng);
                case LeadEventType.ADD_STARTING_CLUES:
                    return new AddStartingClues(_save_data, _lead, _rng);
                case LeadEventType.CHIPS_GAIN:
                    return new CasinoChipsGainEvent(_save_data, _lead, _rng);
                default:
                    throw new ArgumentException($"No loading function set up for event type {_save_data.type}");
            }
        }
        /// <summary>
        /// Next has an exclusive upper bound, so with three quotes quote_nb is 0, 1 or 2. The same
        /// index chooses both the localisation key and the English fallback, and the fallback is
        /// passed as a delegate rather than as a ready string.
        /// </summary>
        public virtual string getRandomEventQuoteText(System.Random _rng)
        {
            int quote_nb = _rng.Next(0, english_event_quote_text.Count);
            return LocalisationHelper.checkTranslation(localisation_asset, getEventQuoteLocKey(quote_nb), () =>
            {
                return english_event_quote_text[quote_nb];
            });
        }

        /// <summary>
        /// With type ADD_QUIRK_CLUE and index 1 this gives "ADD_QUIRK_CLUE [event_1]", because enum
        /// interpolation uses the member name.
        /// </summary>
        protected virtual string getEventQuoteLocKey(int _quote_nb)
        {
            return $"{event_type} [event_{_quote_nb}]";
        }
    }

    /// <summary>
    /// Serializable pairing of an event type with its settings string, describing an event before
    /// it exists. The typed constructors fix the type to match the data class they encode.
    /// </summary>
    [System.Serializable]
    public struct LeadEventBuilderData
    {
        public LeadEventType event_type;
        public string data;
        public LeadEventBuilderData(LeadEventType _event_type)
        {
            event_type = _event_type;
            data = "";
        }

        public LeadEventBuilderData(RoleClueEventData _role_data)
        {
            string use_data = _role_data.toData();
            event_type = LeadEventType.ADD_ROLE_CLUE;
            data = use_data;
        }

        public LeadEventBuilderData(QuirkClueEventData _quirk_data)
        {
            string use_data = _quirk_data.toData();
            event_type = LeadEventType.ADD_QUIRK_CLUE;
            data = use_data;
        }

        /// <summary>
        /// Several GainCap values become one '#'-joined string under CHIPS_GAIN.
        /// </summary>
        public LeadEventBuilderData(params ChipsGainEventData.GainCap[] _gains)
        {
            string use_data = new ChipsGainEventData(_gains).toData();
            event_type = LeadEventType.CHIPS_GAIN;
            data = use_data;
        }

        public LeadEventBuilderData(LeadEventType _event_type, string _data)
        {
            event_type = _event_type;
            data = _data;
        }

        /// <summary>
        /// Compares both fields, so the same type with a different settings string counts as
        /// different.
        /// </summary>
        public bool isSame(LeadEventBuilderData _data)
        {
            return event_type == _data.event_type && data == _data.data;
        }
    }

    /// <summary>
    /// Settings for a role clue event, stored as three '#'-separated parts: a t/f random flag, the
    /// classification ints, then the clue type ints. The lists are written and read by the
    /// StaticHelper comma helpers.
    /// </summary>
    [System.Serializable]
    public class RoleClueEventData
    {
        public RoleClassifications[] classes;
        /// <summary>
        /// Starts as an empty array, so instances from the first constructor and failed parses
        /// still have a non-null types list.
        /// </summary>
        public ClueTypes[] types = new ClueTypes[0];
        public bool random;

        public RoleClueEventData(bool _random, params RoleClassifications[] _available)
        {
            random = _random;
            classes = _available;
        }

        /// <summary>
        /// Anything but exactly "t" in the first part reads as false. An empty second part gives no
        /// classes. A string with only two parts, or with an empty third part, gives no types. Any
        /// exception, such as a missing second part, is logged and leaves random false and classes
        /// empty.
        /// </summary>
        public RoleClueEventData(string _data)
        {
            try
            {
                var split_data = _data.Split('#');
                random = split_data[0] == "t";
                if (split_data[1] == "")
                    classes = new RoleClassifications[0];
                else
                    classes = StaticHelper.fromStringCommaSeperate(split_data[1]).Select((_i) => { return (RoleClassifications)_i; }).ToArray();
                if (split_data.Length == 2 || split_data[2] == "")
                    types = new ClueTypes[0];
                else
                    types = StaticHelper.fromStringCommaSeperate(split_data[2]).Select((_i) => { return (ClueTypes)_i; }).ToArray();
            }
            catch (System.Exception _e)
            {
                Debug.LogError($"Failed to create role clue event data from string.\nData: {_data}\nError: {_e}");
                random = false;
                classes = new RoleClassifications[0];
            }

        }

        public RoleClueEventData setTypes(params ClueTypes[] _types)
        {
            types = _types;
            return this;
        }

        /// <summary>
        /// Always writes all three parts, in the same order the string constructor reads them.
        /// </summary>
        public string toData()
        {
            return (random ? "t" : "f") + "#" + StaticHelper.toStringCommaSeperated((classes.Select((_c) => { return (int)_c; })).ToList()) +
                         "#" + StaticHelper.toStringCommaSeperated((types.Select((_t) => { return (int)_t; })).ToList());
        }

    }

    /// <summary>
    /// Settings for a quirk clue event, stored as "allowed,flag"; for example, ONLY_GOOD with
    /// random set gives "1,t".
    /// </summary>
    [System.Serializable()]
    public struct QuirkClueEventData
    {
        public QuirkTypeAllowed quirks_allowed;
        public bool random;

        /// <summary>
        /// Turns the allowed setting into a predicate over candidate quirks. ALL, and any number
        /// outside the enum, accept every quirk.
        /// </summary>
        public Func<CaseQuirks, bool> validation_func
        {
            get
            {
                switch (quirks_allowed)
                {
                    case QuirkTypeAllowed.ONLY_GOOD:
                        return (_q) => { return CaseQuirkHelper.isGoodQuirk(_q); };
                    case QuirkTypeAllowed.ONLY_BAD:
                        return (_q) => { return CaseQuirkHelper.isBadQuirk(_q); };
                    case QuirkTypeAllowed.ALL:
                        return (_q) => { return true; };
                    default:
                        return (_q) => { return true; };
                }
            }
        }
        public QuirkClueEventData(QuirkTypeAllowed _allowed, bool _random)
        {
            quirks_allowed = _allowed;
            random = _random;
        }

        /// <summary>
        /// The parsed int is cast with no range check, so an out-of-range number is kept and then
        /// accepted by validation_func's default branch. A parse failure or a missing second part
        /// is logged and falls back to ALL with random off.
        /// </summary>
        public QuirkClueEventData(string _data)
        {
            try
            {
                var split_data = _data.Split(',');
                this.quirks_allowed = (QuirkTypeAllowed)int.Parse(split_data[0]);
                random = split_data[1] == "t";
            }
            catch (System.Exception _e)
            {
                Debug.LogError($"Failed to create quirk clue event data with given data.\nData: {_data}\nError: {_e}");
                this.random = false;
                this.quirks_allowed = QuirkTypeAllowed.ALL;
            }
        }

        public string toData()
        {
            return $"{(int)quirks_allowed},{(random ? "t" : "f")}";
        }

        public enum QuirkTypeAllowed
        {
            ALL = 0,
            ONLY_GOOD = 1,
            ONLY_BAD = 2,
        }
    }

    /// <summary>
    /// List of chip gain ranges, each tied to a cap, stored as GainCap strings joined by '#'.
    /// </summary>
    [System.Serializable()]
    public struct ChipsGainEventData
    {
        public GainCap[] gains;
        public (int, GaldeRex.Generic.MinMaxInt)[] gains_array => gains.Select((_g) => { return (_g.cap, _g.gain); }).ToArray();

        public ChipsGainEventData(params GainCap[] _gains)
        {
            gains = _gains;
        }

        /// <summary>
        /// Each '#' part goes to GainCap, which catches its own errors, so a bad part becomes the
        /// default cap instead of aborting the whole parse. The outer catch covers failures before
        /// that point, such as a null string. An empty string splits into one empty part, so it
        /// loads as a single default GainCap rather than as no gains.
        /// </summary>
        public ChipsGainEventData(string _data)
        {
            try
            {
                var split_data = _data.Split('#');
                List<GainCap> caps = new();
                foreach (var data in split_data)
                    caps.Add(new GainCap(data));
                gains = caps.ToArray();
            }
            catch (System.Exception _e)
            {
                Debug.LogError($"Failed to parse data {_data}.\nError: {_e}");
                gains = new GainCap[0];
            }
        }
        /// <summary>
        /// The seed is empty and the first item is written without a separator: caps (10,5,10) and
        /// (20,8,15) give "10,5,10#20,8,15", and no gains give an empty string.
        /// </summary>
        public string toData()
        {
            return gains.Aggregate("", (_a, _g) =>
            {
                return _a == "" ? _g.toData() : _a + "#" + _g.toData();
            });
        }

        [System.Serializable()]
        public struct GainCap
        {
            public GaldeRex.Generic.MinMaxInt gain;
            public int cap;
            public GainCap(int _cap, int _min, int _max)
            {
                cap = _cap;
                gain = new(_min, _max);
            }
            /// <summary>
            /// Needs three comma-separated ints in cap, min, max order; any failure is logged and
            /// falls back to cap 10 with a gain of 5 to 10.
            /// </summary>
            public GainCap(string _data)
            {
                try
                {
                    var split_data = _data.Split(',');
                    this.cap = int.Parse(split_data[0]);
                    gain = new(int.Parse(split_data[1]), int.Parse(split_data[2]));
                }
                catch (Exception _e)
                {
                    Debug.LogError($"Failed to parse data {_data} into gaincap!\nError: {_e}");
                    this.cap = 10;
                    this.gain = new(5, 10);
                }
            }
            public string toData()
            {
                return $"{cap},{gain.min},{gain.max}";
            }
        }
    }
}
