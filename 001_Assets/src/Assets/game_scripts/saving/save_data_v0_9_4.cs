/*
 * Defines a save layout that keeps only a single optional current lead, plus a region record that
 * loads into region-state objects. SaveData_v0_9_34 fills its fields from a GameState much as
 * SaveData does. On load, it builds the run's lead list from that single lead and derives the
 * in-lead flag from whether the lead exists. _dep_RegionSaveData holds a region's quirks, progress
 * id, event type and a data string. Its load method picks a _dep_RegionState subclass from the
 * region value and passes itself to that class's constructor.
 */
using GaldeRex.Generic;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.Serializable;

using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Save
{
    /// <summary>
    /// Older save data format that stores a single current lead instead of the run's lead list.
    /// </summary>
    [System.Serializable]
    public class SaveData_v0_9_34 : BaseSaveData
    {
        public StatsSaveData run_stats;
        public List<Lineup.LineupClueSave> clues;
        public Maybe<STupple<CaseType, int>> tutorial;

        public Regions region;
        public List<Save.LeadSaveData> available_leads;
        /// <summary>
        /// A single optional lead takes the place of a run lead list and an in_lead flag;
        /// toGameState derives both from it.
        /// </summary>
        public Maybe<Save.LeadSaveData> current_lead;
        public Maybe<Save.LeadProgressionManagerCustomSave> custom_progressor;
        public List<Save.LeadEventSaveData> available_events;

        public Maybe<CaseSave> current_case;
        public Maybe<CaseRewardSave> reward;
        public Maybe<PinsSave> pins_data = new Maybe<PinsSave>(); //default
        public Maybe<LinesSave> lines_data = new Maybe<LinesSave>();
        public Maybe<StringSave> strings_data = new Maybe<StringSave>();

        public Maybe<STupple<AlternateModes.AlternateModeTypes, string>> alt_mode;

        public SaveData_v0_9_34(string _scene, GameState _state)
            : base(_scene)
        {
            this.run_stats = new StatsSaveData(_state.run_stats);
            this.clues = _state.lineup_clues.Select(_c => _c.getSave()).ToList();
            this.tutorial = _state.tutorial_case.fmap(_t => new STupple<CaseType, int>(_t.case_type, _t.tutorial_level));

            this.region = _state.current_region;
            this.available_leads = _state.available_lead_choices.Select(_l => new LeadSaveData(_l)).ToList();
            // Reads the state's current_lead, not run_leads, so at most one lead is written.
            this.current_lead = _state.current_lead.fmap(_l => new LeadSaveData(_l));
            this.custom_progressor = _state.custom_progression_manager.fmap(_p => new LeadProgressionManagerCustomSave(_p));
            // Event choices are already save records and are assigned with no conversion.
            this.available_events = _state.available_event_choices;

            this.current_case = _state.current_case;

            // An empty reward stays empty; a present one is converted through its own toSave.
            this.reward = _state.case_reward.fmap(r => r.toSave());

            //only save notes data if there is also a case
            if (_state.current_case.is_some && _state.case_notes.is_some)
            {
                // Each note part gets its own Maybe so that toGameState can test them one by one.
                this.pins_data = _state.case_notes.value.pins_data.maybe();
                this.lines_data = _state.case_notes.value.lines_data.maybe();
                this.strings_data = _state.case_notes.value.strings_data.maybe();
            } else
            {
                // Notes that exist without a case also end here, so they are dropped from the
                // save.
                this.pins_data = new Maybe<Save.PinsSave>();
                this.lines_data = new Maybe<Save.LinesSave>();
                this.strings_data = new Maybe<Save.StringSave>();
            }

            //save off alternate mode data
            this.alt_mode = _state.alternate_mode.fmap(_m => { if (_m is AlternateModes.IModeWithData _data) return new STupple<AlternateModes.AlternateModeTypes, string>(_m.mode_type, _data.toSave()); else return new STupple<AlternateModes.AlternateModeTypes, string>(_m.mode_type, ""); });
        }

        public override GameState toGameState()
        {
            // Notes are rebuilt when any part was saved; for example, only lines present still
            // yields a CaseNotes with empty pins and strings.
            Maybe<CaseNotes> notes = this.pins_data.is_some || this.lines_data.is_some || this.strings_data.is_some
                ? new CaseNotes(this.pins_data, this.lines_data, this.strings_data).maybe()
                : new Maybe<CaseNotes>();

            // A saved lead gives a one-element list and in_lead true; no lead gives an empty list
            // and in_lead false.
            var run_leads = new List<LeadSaveData>();
            if (this.current_lead.is_some)
            {
                run_leads.Add(this.current_lead.value);
            }

            // This is the same constructor call as in SaveData, except that the lead list and flag
            // are derived values instead of stored ones.
            var state = new GameState(
                    this.run_stats,
                    this.clues,
                    this.tutorial,
                    this.region,
                    this.available_leads,
                    run_leads,
                    this.current_lead.is_some,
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
    /// Information to record about a region in a save file.
    /// </summary>
    [System.Serializable]
    public class _dep_RegionSaveData
    {
        public Regions region;
        /// <summary>
        /// Starts non-null; the parameterless constructor swaps in another empty list, and the
        /// other constructor swaps in the caller's list.
        /// </summary>
        public List<CaseQuirks> quirks = new List<CaseQuirks>();

        /// <summary>
        /// Filled from the constructor's _node_id argument.
        /// </summary>
        public int progress_id;
        public RegionEventsType region_event;
        public string data;
        
        /// <summary>
        /// Gives a record with no region, so load on it returns an empty Maybe through the NONE
        /// case.
        /// </summary>
        public _dep_RegionSaveData() : base()
        {
            var quirks = new List<CaseQuirks>(); //empty list

            this.region = Regions.NONE;
            this.quirks = quirks;
            this.progress_id = -101; //improper default
            this.region_event = RegionEventsType.MAX; //improper value
            this.data = "";
        }

        /// <summary>
        /// Stores the arguments as given; the quirk list is kept by reference, not copied.
        /// </summary>
        public _dep_RegionSaveData(Regions _region, List<CaseQuirks> _quirks, int _node_id, RegionEventsType _event_type, string _unique_data)
        {
            var reg = _region;
            var case_quirks = _quirks;
            var ed = _node_id;
            var et = _event_type;
            var ds = _unique_data;

            this.region = reg;
            this.quirks = case_quirks;
            this.progress_id = ed;
            this.region_event = et;
            this.data = ds;
        }

        /// <summary>
        /// Chooses the state class from the region and hands this record to its constructor, so
        /// each state reads what it needs from these fields.
        /// </summary>
        public Maybe<_dep_RegionState> load()
        {
            switch(this.region)
            {
                case Regions.TEST_1:
                case Regions.QUIRK_I:
                case Regions.QUIRK_II:
                case Regions.QUIRK_III:
                case Regions.DEMO:
                case Regions.OFFICE:
                    // Six region values share this clock state class; DOCKS, CASINO and
                    // BACK_ALLEYS each get their own class.
                    return new _dep_ClockRegionState(this).maybe<_dep_RegionState>();
                case Regions.DOCKS:
                    return new _dep_DocksRegionState(this).maybe<_dep_RegionState>();
                case Regions.CASINO:
                    return new _dep_CasinoRegionState(this).maybe<_dep_RegionState>();
                case Regions.BACK_ALLEYS:
                    return new _dep_BackAlleysRegionState(this).maybe<_dep_RegionState>();
                case Regions.NONE:
                    // NONE returns an empty Maybe with no error logged.
                    return new Maybe<_dep_RegionState>();
            }
            // Any region value without a case falls through to here: it logs an error and still
            // returns an empty Maybe, so callers get the same result as for NONE.
            Debug.LogError(string.Format("No region state load function set up for region type {0}!", region));
            return new Maybe<_dep_RegionState>();
        }
    }
}
