/*
 * Converts a live GameState into serializable records and rebuilds a GameState from them.
 * SaveData's constructor reads the state and turns leads, clues, the progression manager and the
 * reward into their own save records. toGameState passes those records back into the GameState
 * constructor. BaseSaveData requires that pair of operations plus onLoaded, and holds the scene to
 * reload. Case notes are split into three optional parts on save and joined into one CaseNotes on
 * load. Most of the smaller record types copy fields from one runtime object, and several keep
 * type-specific details as a string that the object produces itself.
 */
using GaldeRex.Generic;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.Serializable;

using System.Collections.Generic;
using System.Linq;

namespace Save
{
    [System.Serializable]
    public abstract class BaseSaveData
    {
        public string reload_scene;

        /// <summary>
        /// Stores the scene name given by the caller; derived constructors pass it through before
        /// filling their own fields.
        /// </summary>
        public BaseSaveData(string _scene)
        {
            this.reload_scene = _scene;
        }

        /// <summary>
        /// Both SaveData and SaveData_v0_9_34 implement this by feeding their stored fields into
        /// the same GameState constructor.
        /// </summary>
        public abstract GameState toGameState();

        /// <summary>
        /// Use before converting to a GameState to re-set save variables.
        /// </summary>
        public abstract void onLoaded();
    }

    /// <summary>
    /// Keeps the run's whole lead list and an explicit in_lead flag, so toGameState can hand both
    /// straight back without deriving them.
    /// </summary>
    [System.Serializable]
    public class SaveData : BaseSaveData
    {
        public StatsSaveData run_stats;
        public List<Lineup.LineupClueSave> clues;
        /// <summary>
        /// Only the tutorial case's type and level are kept; this stays empty when the state has no
        /// tutorial case.
        /// </summary>
        public Maybe<STupple<CaseType, int>> tutorial;
        public Regions region;
        public List<Save.LeadSaveData> available_leads;
        public List<Save.LeadSaveData> run_leads;
        public bool in_lead;
        public Maybe<Save.LeadProgressionManagerCustomSave> custom_progressor;
        public List<Save.LeadEventSaveData> available_events;

        public Maybe<CaseSave> current_case;
        public Maybe<CaseRewardSave> reward;
        /// <summary>
        /// The three note parts are filled together only when both a case and notes exist; on load,
        /// notes are rebuilt if any one of them is present.
        /// </summary>
        public Maybe<PinsSave> pins_data = new Maybe<PinsSave>(); //default
        public Maybe<LinesSave> lines_data = new Maybe<LinesSave>();
        public Maybe<StringSave> strings_data = new Maybe<StringSave>();

        public Maybe<STupple<AlternateModes.AlternateModeTypes, string>> alt_mode;

        public SaveData(string _scene, GameState _state)
            : base(_scene)
        {
            this.run_stats = new StatsSaveData(_state.run_stats);
            // Each lineup clue converts itself through getSave, and Select keeps the list in the
            // same order.
            this.clues = _state.lineup_clues.Select(_c => _c.getSave()).ToList();
            this.tutorial = _state.tutorial_case.fmap(_t => new STupple<CaseType, int>(_t.case_type, _t.tutorial_level));

            this.region = _state.current_region;
            this.available_leads = _state.available_lead_choices.Select(_l => new LeadSaveData(_l)).ToList();
            this.run_leads = _state.run_leads.Select(_r => new LeadSaveData(_r)).ToList();
            this.in_lead = _state.in_lead;
            this.custom_progressor = _state.custom_progression_manager.fmap(_p => new LeadProgressionManagerCustomSave(_p));
            // Event choices are already save records, so they are assigned with no conversion.
            this.available_events = _state.available_event_choices;

            // The case is assigned with no conversion, so the state already holds it in its saved
            // form.
            this.current_case = _state.current_case;

            // An empty reward stays empty; a present one is converted through its own toSave.
            this.reward = _state.case_reward.fmap(r => r.toSave());

            //only save notes data if there is also a case
            if (_state.current_case.is_some && _state.case_notes.is_some)
            {
                // Each part is wrapped in its own Maybe so the three can be stored separately and
                // tested one by one in toGameState.
                this.pins_data = _state.case_notes.value.pins_data.maybe();
                this.lines_data = _state.case_notes.value.lines_data.maybe();
                this.strings_data = _state.case_notes.value.strings_data.maybe();
            }
            else
            {
                // Notes that exist without a case also land here, so they are not written out.
                this.pins_data = new Maybe<Save.PinsSave>();
                this.lines_data = new Maybe<Save.LinesSave>();
                this.strings_data = new Maybe<Save.StringSave>();
            }

            //save off alternate mode data
            this.alt_mode = _state.alternate_mode.fmap(_m => { if (_m is AlternateModes.IModeWithData _data) return new STupple<AlternateModes.AlternateModeTypes, string>(_m.mode_type, _data.toSave()); else return new STupple<AlternateModes.AlternateModeTypes, string>(_m.mode_type, ""); });
        }

        public override GameState toGameState()
        {
            // Notes come back if at least one part was saved; for example, saved pins with empty
            // lines and strings still yield a CaseNotes with one filled part and two empty ones.
            Maybe<CaseNotes> notes = this.pins_data.is_some || this.lines_data.is_some || this.strings_data.is_some
                ? new CaseNotes(this.pins_data, this.lines_data, this.strings_data).maybe()
                : new Maybe<CaseNotes>();

            // The arguments follow the GameState constructor order, which differs from field
            // order: available_events comes before the case, and custom_progressor comes after
            // notes.
            var state = new GameState(
                    this.run_stats,
                    this.clues,
                    this.tutorial,
                    this.region,
                    this.available_leads,
                    this.run_leads,
                    this.in_lead,
                    this.available_events,
                    this.current_case,
                    this.reward,
                    notes,
                    this.custom_progressor,
                    this.alt_mode);

            return state;
        }

        /// <summary>
        /// Use before converting to a GameState to re-set save variables.
        /// </summary>
        public override void onLoaded()
        {

        }
    }

    /// <summary>
    /// Captures one region's quirks, progress, optional current lead and a region-specific string.
    /// </summary>
    [System.Serializable]
    public class RegionSaveData
    {
        public Regions region;
        public List<CaseQuirks> case_quirks;
        public int region_progress;
        public Maybe<LeadSaveData> current_lead;
        public string unique_data;

        public RegionSaveData(RegionState _region)
        {
            region = _region.region;
            case_quirks = _region.case_quirks;
            region_progress = _region.region_progress;
            current_lead = _region.current_lead.fmap(_l => new LeadSaveData(_l));
            // Region-specific details come from the region itself as a single string.
            unique_data = _region.getUniqueData();
        }

        /// <summary>
        /// Builds a record for no region, and sets every field so none is left null.
        /// </summary>
        public RegionSaveData()
        {
            region = Regions.NONE;
            case_quirks = new List<CaseQuirks>();
            region_progress = -1;
            current_lead = new Maybe<LeadSaveData>();
            unique_data = "";
        }
    }

    [System.Serializable]
    public class LeadSaveData
    {
        public CaseType case_type;
        public List<Roles> available_roles;
        public List<UnityEngine.Vector2Int> grid_sizes;
        public MinMaxFloat lead_difficulty;
        public int max_case;
        public int current_case;
        public Leads.RoleSetInfoStruct prime_suspect_set;
        public List<ClueSaveData> clues;
        public List<Leads.StampInfo> stamp_info;
        public string unique_data;

        public LeadSaveData(Leads.Lead _lead)
        {
            // A CaseToCaseLead is recorded as ALL_RANDOM instead of its own case type, while every
            // other lead keeps its case_type.
            case_type = _lead is Leads.CaseToCaseLead ? CaseType.ALL_RANDOM : _lead.case_type;
            available_roles = _lead.lead_roles;
            grid_sizes = _lead.getGridSizes();
            lead_difficulty = _lead.lead_difficulty;
            max_case = _lead.max_case;
            current_case = _lead.current_case;
            prime_suspect_set = _lead.prime_suspect_set;
            // Each clue becomes a ClueSaveData, in the same order as on the lead.
            clues = _lead.clues.Select(_c => new ClueSaveData(_c)).ToList();
            stamp_info = _lead.stamps.copy();
            // Lead-specific details are serialised by the lead itself into one string.
            unique_data = _lead.uniqueSaveData();
        }
    }

    /// <summary>
    /// Keeps a clue's type and immutable flag, and lets the clue serialise everything else into
    /// unique_data.
    /// </summary>
    [System.Serializable]
    public class ClueSaveData
    {
        public Leads.ClueTypes type;
        public bool immutable;
        public string unique_data;

        /// <summary>
        /// Create with the given clue.
        /// </summary>
        public ClueSaveData(Leads.Clue _clue)
        {
            type = _clue.clue_type;
            immutable = _clue.immutable;
            unique_data = _clue.uniqueSaveData();
        }
    }

    /// <summary>
    /// Data for saving off lead events.
    /// </summary>
    [System.Serializable]
    public class LeadEventSaveData
    {
        public Leads.LeadEventType type;
        public bool show_exact;
        /// <summary>
        /// Unique data for each type of event.
        /// </summary>
        public string data;

        /// <summary>
        /// Create with the given data.
        /// </summary>
        public LeadEventSaveData(Leads.LeadEventType _type, bool _show_exact, string _data)
        {
            type = _type;
            show_exact = _show_exact;
            data = _data;
        }
    }

    /// <summary>
    /// Records the progression manager's region, its override string and its quirk list when there
    /// is one.
    /// </summary>
    [System.Serializable]
    public class LeadProgressionManagerCustomSave
    {
        public Regions region;
        public string custom_override;
        public Maybe<List<CaseQuirks>> available_quirks;

        public LeadProgressionManagerCustomSave(Leads.LeadProgressionManager _manager)
        {
            region = _manager.region;
            custom_override = _manager.getOverrideSaveData();
            // If there is no quirk list, this stays an empty Maybe; a present list is passed
            // through copy before wrapping.
            available_quirks = _manager.available_quirks.is_some ? _manager.available_quirks.value.copy().maybe() : new Maybe<List<CaseQuirks>>();
        }
    }
}
