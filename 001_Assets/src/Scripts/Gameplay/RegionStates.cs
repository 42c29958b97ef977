/*
 * Keeps the player's per-region progress and the state of the current run. RegionStatev0_5_19
 * holds the active case quirks and the quirks they veto, and scales case difficulty between a
 * start range and an end range by how far the region has progressed. The Clock and Docks
 * subclasses set those ranges, build a case reward, and apply the reward when a case is solved.
 * They store their own progress and reputation as a "progress,reputation" string that the loading
 * constructors parse back. GameState holds the run's leads, clues, current case, reward and notes:
 * onCaseStart records a case and saves, and onCaseSolve passes the reward through the case-solve
 * quirks to the current lead, then clears the case data. RegionState separately tracks
 * office-region progress, quirks and a single current lead, and is rebuilt from save data by its
 * static load.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Leads;
using Save;
using GaldeRex;
using UnityEngine;
using GaldeRex.Maybe;
using Quirks;
using AlternateModes;

/// <summary>
/// Subclasses supply the case type, the progress fraction, the difficulty ranges, reward creation
/// and solve handling; the base class keeps the quirk lists and derives difficulty from progress.
/// </summary>
public abstract class RegionStatev0_5_19 {
    public Regions region;
    public List<CaseQuirks> case_quirks { get; protected set; } = new List<CaseQuirks>();
    /// <summary>
    /// Gathers the vetoes of every quirk added through addQuirk, without removing duplicates, so
    /// allowedQuirk can reject them.
    /// </summary>
    protected List<CaseQuirks> vetoed_quirks = new List<CaseQuirks>();

    public RegionStatev0_5_19(Regions _region) {
        this.region = _region;
    }

    /// <summary>
    /// Quirk vetoes are not read from the save; re-adding each saved quirk through addQuirk
    /// rebuilds them.
    /// </summary>
    public RegionStatev0_5_19(RegionSaveDatav0_5_19 _save) {
        this.region = _save.region;
        this.case_quirks = new List<CaseQuirks>();
        this.vetoed_quirks = new List<CaseQuirks>();
        foreach (CaseQuirks _q in _save.quirks) {
            addQuirk(_q);
        }
    }

    public abstract CaseType case_type { get; }

    /// <returns> progress towards syndicate as value between 0 (0%) and 1 (100%) </returns>
    public abstract float region_progress_01 { get; }
    /// <summary>
    /// Added once per case index for ordinary cases, and twice on top of the end maximum for the
    /// final case.
    /// </summary>
    protected virtual float case_difficulty_variency => 0.2f;

    protected abstract GaldeRex.Generic.MinMaxFloat start_difficulty { get; }
    protected abstract GaldeRex.Generic.MinMaxFloat end_difficulty { get; }
    protected GaldeRex.Generic.MinMaxFloat difficulty_increase => end_difficulty - start_difficulty;
    /// <summary>
    /// Start range plus the increase scaled by the 0 to 1 progress fraction, computed with
    /// MinMaxFloat's own operators, so difficulty rises as the region progresses.
    /// </summary>
    protected GaldeRex.Generic.MinMaxFloat current_difficulty => start_difficulty + (difficulty_increase * region_progress_01);

    public abstract CaseReward createRewardForCase(float _diff, System.Random _random, bool _is_final_case, CaseBuildData _case_build, int _case_option);
    public abstract bool isFinalCase();
    public abstract bool onCaseSolve(GameState _state, CaseActionPayload _payload);

    public virtual float fetchCaseDifficulty(int _case, System.Random _rng, bool _final_case = false) {
        // Final case: end_difficulty.max + 0.4 with the default variance, e.g. Clock QUIRK_II
        // gives 0.55 + 0.4 = 0.95. Otherwise a draw from current_difficulty plus 0.2 per case
        // index, so case 2 adds 0.4.
        return _final_case ? end_difficulty.max + (case_difficulty_variency * 2) : current_difficulty.get(_rng) + (_case * case_difficulty_variency);
    }

    /// <summary>
    /// Both lists are cleared before rebuilding, so vetoes from quirks no longer in the list are
    /// dropped.
    /// </summary>
    public virtual void setQuirks(List<CaseQuirks> _quirks) {
        this.case_quirks.Clear();
        this.vetoed_quirks.Clear();
        _quirks.ForEach(_q => addQuirk(_q));
    }

    protected virtual void addQuirk(CaseQuirks _quirk) {
        this.case_quirks.Add(_quirk);
        // getQuirkVetos returns a Maybe; vetoes are added only when it holds a value.
        var veto = CaseQuirkHelper.getQuirkVetos(_quirk);
        if (veto.is_some) this.vetoed_quirks.AddRange(veto.value);
    }

    public virtual bool allowedQuirk(CaseQuirks _quirk) {
        // False when the quirk is already active or is vetoed by any active quirk.
        return !this.case_quirks.Contains(_quirk) && !this.vetoed_quirks.Contains(_quirk);
    }

    /// <summary>
    /// Subclasses call this and then also reset their own progress and reputation.
    /// </summary>
    public virtual void onTutorialSolve() {
        this.case_quirks.Clear();
        this.vetoed_quirks.Clear();
    }
    /// <summary>Returns unique data</summary>
    public abstract string getUniqueData();
}


/// <summary> Represents the current state/stats of the player for a given region - How much progress they've made, their reputation etc.</summary>
public class ClockRegionStatev0_5_19 : RegionStatev0_5_19 {
    /// <summary>
    /// These limits are static, so every instance of the class shares them.
    /// </summary>
    public static int max_progress = 100;
    public static int max_reputation = 6;
    public static int starting_reputation = 5;
    public int region_progress;
    public int reputation;

    public ClockRegionStatev0_5_19(Regions _region) : base(_region) {
        this.region_progress = 0;
        this.reputation = starting_reputation;
    }

    /// <summary>
    /// Expects the "progress,reputation" text written by getUniqueData. Any failure, such as a
    /// missing field, a non-integer or null data, is logged, and both values fall back to 0 and
    /// starting_reputation, even if the first field parsed.
    /// </summary>
    public ClockRegionStatev0_5_19(RegionSaveDatav0_5_19 _save) : base(_save) {
        try {
            string[] _datas = _save.data.Split(',');
            this.region_progress = int.Parse(_datas[0]);
            this.reputation = int.Parse(_datas[1]);
        }
        catch (Exception _e) {
            UnityEngine.Debug.LogError($"Something went wrong parsing save data! Error:{_e}");
            this.region_progress = 0;
            this.reputation = starting_reputation;
        }
    }

    public override CaseType case_type => CaseType.CLOCK;
    /// <summary>
    /// Divides by a literal 100, so progress 50 gives 0.5.
    /// </summary>
    public override float region_progress_01 => this.region_progress / 100f;
    /// <summary>
    /// Regions not listed throw, so difficulty lookups fail for them.
    /// </summary>
    protected override GaldeRex.Generic.MinMaxFloat start_difficulty => region switch {
        Regions.DEMO => new GaldeRex.Generic.MinMaxFloat(0f, 0.15f),
        Regions.QUIRK_I => new GaldeRex.Generic.MinMaxFloat(0f, 0.20f),
        Regions.QUIRK_II => new GaldeRex.Generic.MinMaxFloat(0f, 0.25f),
        Regions.QUIRK_III => new GaldeRex.Generic.MinMaxFloat(0.1f, 0.3f),
        Regions.OFFICE => new GaldeRex.Generic.MinMaxFloat(0f, 0.15f),
        _ => throw new ArgumentException($"No starting difficulty set for region {region}! (ClockRegionState.start_difficulty)")
    };

    protected override GaldeRex.Generic.MinMaxFloat end_difficulty => region switch {
        Regions.DEMO => new GaldeRex.Generic.MinMaxFloat(0.30f, 0.45f),
        Regions.QUIRK_I => new GaldeRex.Generic.MinMaxFloat(0.30f, 0.45f),
        Regions.QUIRK_II => new GaldeRex.Generic.MinMaxFloat(0.35f, 0.55f),
        Regions.QUIRK_III => new GaldeRex.Generic.MinMaxFloat(0.4f, 0.6f),
        Regions.OFFICE => new GaldeRex.Generic.MinMaxFloat(0.3f, 0.45f),
        _ => throw new ArgumentException($"No ending difficulty set for region {region}! (ClockRegionState.end_difficulty)")
    };

    /// <summary>
    /// A flat progress range, drawn once per reward on top of the difficulty-based part.
    /// </summary>
    private GaldeRex.Generic.MinMaxFloat progress_per_case => region switch {
        Regions.DEMO => new GaldeRex.Generic.MinMaxFloat(12, 15),
        Regions.QUIRK_I => new GaldeRex.Generic.MinMaxFloat(10f, 13f),
        Regions.QUIRK_II => new GaldeRex.Generic.MinMaxFloat(8, 10),
        Regions.QUIRK_III => new GaldeRex.Generic.MinMaxFloat(5, 8),
        Regions.OFFICE => new GaldeRex.Generic.MinMaxFloat(12f, 15f),
        _ => throw new ArgumentException($"No progress per case set for region {region}! (ClockRegionState.progress_per_case)")
    };

    /// <summary>
    /// Progress gained per unit of case difficulty.
    /// </summary>
    private float progress_per_diff => region switch {
        Regions.DEMO => 17,
        Regions.QUIRK_I => 18,
        Regions.QUIRK_II => 20,
        Regions.QUIRK_III => 22,
        Regions.OFFICE => 17,
        _ => throw new ArgumentException($"No progress per difficulty set for region {region}! (ClockRegionState.progress_per_diff)")
    };

    public override CaseReward createRewardForCase(float _diff, System.Random _random, bool _is_final_case, CaseBuildData _case_build, int _case_option) {
        // A non-final reward gives round(progress_per_diff × diff + progress_per_case draw)
        // progress: QUIRK_II at diff 0.5 with a draw of 9 gives 10 + 9 = 19. Reputation gain is 2
        // only when option 2 is chosen, reputation is at most 2 and the built case's pregame
        // traitor ratio is exactly 1; the case is built only if the first two hold. A final case
        // gives 0 progress and 0 reputation.
        return (!_is_final_case) ? new ClockCaseReward(Mathf.RoundToInt((progress_per_diff * _diff) + this.progress_per_case.get(_random)), _case_option == 2 && reputation <= 2 && _case_build.buildCase().pregameSnap().classification_ratio[RoleClassifications.TRAITOR] == 1f ? 2 : 1, _is_final_case) : new ClockCaseReward(0, 0, true);
    }

    public override bool isFinalCase() {
        // True once progress has reached max_progress, and it stays true because solving caps
        // progress there.
        return this.region_progress >= max_progress;
    }

    public override bool onCaseSolve(GameState _state, CaseActionPayload _payload) {
        // Needs a Clock payload and a Clock reward stored on the game state; otherwise it logs and
        // returns false without changing anything.
        if (!(_payload is ClockCaseActionPayload _cpayload && _state.case_reward.is_some && _state.case_reward.value is ClockCaseReward _creward)) {
            Debug.LogError("Calling on case solve of the ClockRegionState is not allowed when you are not in the clock region! Please pass in a valid payload &/or reward!");
            return false;
        }

        // Progress is capped at max_progress.
        this.region_progress = Mathf.Min(this.region_progress + _creward.region_progress, ClockRegionStatev0_5_19.max_progress);
        // Starts from the payload's reputation, not the stored one. PUBLIC_FAVOUR doubles the
        // gain, and the result is clamped to 1 through max_reputation: a payload of 5 with gain 2
        // doubled gives 9, which becomes 6.
        this.reputation = Mathf.Max(1, Mathf.Min(_cpayload.reputation + (CaseQuirkHelper.inPlay(this.case_quirks, CaseQuirks.PUBLIC_FAVOUR) ? _creward.reputation_gain * 2 : _creward.reputation_gain), max_reputation));

        // True when this solve completes the region.
        return this.region_progress >= 100;
    }

    public override void onTutorialSolve() {
        base.onTutorialSolve();

        this.region_progress = 0;
        // Uses the literal 5, which equals starting_reputation as declared.
        this.reputation = 5;
    }

    public override string getUniqueData() {
        // Read back by the save-data constructor, so field order matters.
        return $"{region_progress},{reputation}";
    }
}

/// <summary> Represents the current state/stats of the player for the docks region - How much progress they've made, their reputation etc.</summary>
public class DocksRegionStatev0_5_19 : RegionStatev0_5_19 {
    public static int max_progress = 100;
    public static int max_reputation = 6;
    public static int starting_reputation = 5;
    public int region_progress;
    public int reputation;

    public DocksRegionStatev0_5_19(Regions _region) : base(_region) {
        this.region_progress = 0;
        this.reputation = starting_reputation;
    }

    /// <summary>
    /// Same parsing and fallback as the Clock state: any parse failure resets both values.
    /// </summary>
    public DocksRegionStatev0_5_19(RegionSaveDatav0_5_19 _save) : base(_save) {
        try {
            string[] _datas = _save.data.Split(',');
            this.region_progress = int.Parse(_datas[0]);
            this.reputation = int.Parse(_datas[1]);
        }
        catch (Exception _e) {
            UnityEngine.Debug.LogError($"Something went wrong parsing save data! Error:{_e}");
            this.region_progress = 0;
            this.reputation = starting_reputation;
        }
    }

    public override CaseType case_type => CaseType.DOCKS;
    public override float region_progress_01 => this.region_progress / 100f;

    /// <summary>
    /// Only DOCKS has ranges; any other region throws.
    /// </summary>
    protected override GaldeRex.Generic.MinMaxFloat start_difficulty => region switch {
        Regions.DOCKS => new GaldeRex.Generic.MinMaxFloat(0f, 0.25f),
        _ => throw new ArgumentException($"No starting difficulty set for region {region}! (DocksRegionState.start_difficulty)")
    };

    protected override GaldeRex.Generic.MinMaxFloat end_difficulty => region switch {
        Regions.DOCKS => new GaldeRex.Generic.MinMaxFloat(0.35f, 0.6f),
        _ => throw new ArgumentException($"No ending difficulty set for region {region}! (DocksRegionState.end_difficulty)")
    };

    public override CaseReward createRewardForCase(float _diff, System.Random _random, bool _is_final_case, CaseBuildData _build_data, int _case_option) {
        // Progress per arrest comes from Next(5 + round(diff×2), 6 + round(diff×4)) with an
        // exclusive upper bound: diff 0 always gives 5, and diff 0.5 gives 6 or 7. _is_final_case
        // is ignored and the reward is never final. The reputation rule matches the Clock state.
        return new DocksCaseReward(_random.Next(5 + Mathf.RoundToInt(_diff * 2f), 6 + Mathf.RoundToInt(_diff * 4f)), _case_option == 2 && reputation <= 2 && _build_data.buildCase().pregameSnap().classification_ratio[RoleClassifications.TRAITOR] == 1f ? 2 : 1, false);
    }

    public override bool isFinalCase() {
        return this.region_progress >= max_progress;
    }

    public override bool onCaseSolve(GameState _state, CaseActionPayload _payload) {
        if (!(_payload is DocksCaseActionPayload _cpayload && _state.case_reward.is_some && _state.case_reward.value is DocksCaseReward _creward)) {
            Debug.LogError("Calling on case solve of the DocksRegionState is not allowed when you are not in the Docks region! Please pass in a valid payload &/or reward!");
            return false;
        }

        // Progress is the reward's per-arrest value times the correct arrests in the payload,
        // capped at max_progress: 6 per arrest × 3 arrests adds 18.
        this.region_progress = Mathf.Min(this.region_progress + (_creward.region_progress_per_arrest * _cpayload.correct_arrests), DocksRegionStatev0_5_19.max_progress);
        // Same reputation rule as the Clock state: payload reputation plus the gain, doubled under
        // PUBLIC_FAVOUR, clamped to 1 through max_reputation.
        this.reputation = Mathf.Max(1, Mathf.Min(_cpayload.reputation + (CaseQuirkHelper.inPlay(this.case_quirks, CaseQuirks.PUBLIC_FAVOUR) ? _creward.reputation_gain * 2 : _creward.reputation_gain), max_reputation));

        // True when this solve completes the region.
        return this.region_progress >= 100;
    }

    public override void onTutorialSolve() {
        base.onTutorialSolve();
        
        this.region_progress = 0;
        this.reputation = 5;
    }

    public override string getUniqueData() {
        return $"{region_progress},{reputation}";
    }
}


/// <summary> The current state/stats of the player's game </summary>
public class GameState {
    /// <summary> Tutorial case data (case,option) - Will be none when not in the tutorial </summary>
    public Maybe<(CaseType case_type, int tutorial_level)> tutorial_case = new Maybe<(CaseType, int)>();
    public GameStats.RunStats run_stats;
    public Regions current_region;
    /// <summary>
    /// Gates current_lead; ending a lead clears this flag but leaves the lead in run_leads.
    /// </summary>
    public bool in_lead;
    public List<Lineup.LineupClue> lineup_clues = new List<Lineup.LineupClue>();
    /// <summary>
    /// Emptied by startLead; estimateSyndicateRegion reads its first entry.
    /// </summary>
    public List<Lead> available_lead_choices = new List<Lead>();
    /// <summary> List of leads carried so far in the current run, or previous leads for the same syndicate if still in the syndicate phase </summary>
    public List<Lead> run_leads = new List<Lead>();
    public Maybe<LeadProgressionManager> custom_progression_manager = new Maybe<LeadProgressionManager>();
    /// <summary> List of event leads </summary>
    public List<LeadEventSaveData> available_event_choices = new List<LeadEventSaveData>();
    /// <summary> Current case save </summary>
    public Maybe<Save.CaseSave> current_case = new Maybe<Save.CaseSave>();
    /// <summary> Rewards for the current case. These differ per region </summary>
    public Maybe<CaseReward> case_reward = new Maybe<CaseReward>();
    /// <summary> Current case's notes: All the notes a player writes whilst in the CaseView are saved to this object </summary>
    public Maybe<CaseNotes> case_notes = new Maybe<CaseNotes>();

    public Maybe<AlternateModeData> alternate_mode = new Maybe<AlternateModeData>();

    /// <summary>
    /// Set only through setIsTutorialReplay or setIgnoreSave, and never reset here.
    /// </summary>
    public bool ignore_save { get; private set; }
    public bool is_tutorial_replay { get; private set; }

    public Maybe<Lead> current_lead {
        get {
            // The last run lead while in_lead is true; empty when not in a lead or when no leads
            // exist.
            return (run_leads.Count == 0 || !this.in_lead) ? new Maybe<Lead>() : run_leads[run_leads.Count - 1].maybe();
        }
    }


    #region CTORS
    /// <summary>
    /// No region and no tutorial.
    /// </summary>
    public GameState() : this(Regions.NONE, new Maybe<CaseType>()) { }

    public GameState(Regions _run_region, Maybe<CaseType> _tutorial) {
        this.current_region = _run_region;
        this.run_stats = new GameStats.RunStats(this.current_region);
        this.current_case = new Maybe<Save.CaseSave>();

        // A given tutorial case type starts at level 1.
        this.tutorial_case = _tutorial.fmap(_c => (_c, 1));
    }

    public GameState(Lead _lead, LeadProgressionManager _manager) {
        this.current_region = Regions.CUSTOM;
        this.run_stats = new GameStats.RunStats(current_region);
        this.current_case = new Maybe<Save.CaseSave>();
        this.tutorial_case = new Maybe<(CaseType, int)>();
        this.custom_progression_manager = _manager.maybe();
        // Starting the lead right away sets in_lead and records the lead in run_stats.
        startLead(_lead);
    }

    public GameState(AlternateModeData _mode, Lead _lead, Maybe<LeadProgressionManager> _manager) {
        this.current_region = Regions.CUSTOM;
        this.run_stats = new GameStats.RunStats(current_region);
        this.current_case = new Maybe<Save.CaseSave>();
        this.tutorial_case = new Maybe<(CaseType, int)>();
        this.alternate_mode = _mode.maybe();
        this.custom_progression_manager = _manager;
        // Unlike the constructor above, the manager arrives as a Maybe and may stay empty.
        startLead(_lead);
    }

    /// <summary>
    /// Restores a saved run. GameHandler.instance must exist, because the custom progression
    /// manager loads from its region data.
    /// </summary>
    public GameState(StatsSaveData _stats, List<Lineup.LineupClueSave> _clues, Maybe<GaldeRex.Serializable.STupple<CaseType, int>> _tutorial, Regions _region, List<LeadSaveData> _available_leads, List<LeadSaveData> _current_lead, bool _in_lead, List<LeadEventSaveData> _av_events, Maybe<CaseSave> _case_save, Maybe<CaseRewardSave> _case_reward, Maybe<CaseNotes> _case_notes, Maybe<LeadProgressionManagerCustomSave> _custom_progressor, Maybe<GaldeRex.Serializable.STupple<AlternateModeTypes, string>> _mode) {
        this.run_stats = new GameStats.RunStats(_stats);
        this.lineup_clues = _clues.Select(_c => _c.loadClue()).ToList();

        this.tutorial_case = _tutorial.fmap(_v => _v.get());

        this.current_region = _region;

        this.available_lead_choices = _available_leads.Select(_l => Lead.load(_l)).ToList();
        this.run_leads = _current_lead.Select(_s => Lead.load(_s)).ToList();
        this.in_lead = _in_lead;

        // Must run before the progression manager is loaded, because that loader reads
        // this.alternate_mode.
        this.alternate_mode = _mode.fmap(_s => AlternateModeData.loadData(_s.Item1, _s.Item2));
        this.custom_progression_manager = _custom_progressor.fmap(_s => LeadProgressionManager.load(_s, GameHandler.instance.regions_data, this.alternate_mode));

        this.available_event_choices = _av_events;

        // A saved reward is restored only when a case save exists, using that case's type to
        // choose the reward kind; otherwise it is dropped.
        if ((this.current_case = _case_save).is_some) {
            this.case_reward = _case_reward.fmap(_s => CaseRewardSave.load(_s, this.current_case.value.case_type));
        } else {
            this.case_reward = new Maybe<CaseReward>();
        }
        this.case_notes = _case_notes;
    }
    #endregion

    public void setLeadChoices(List<Lead> _leads) {
        // Keeps the given list itself rather than a copy.
        available_lead_choices = _leads;
    }

    public void startLead(Lead _lead) {
        this.available_lead_choices = new List<Lead>();
        this.in_lead = true;
        // The lead is appended, so it becomes current_lead while in_lead is true.
        this.run_leads.Add(_lead);
        this.run_stats.startLead(_lead);
    }

    /// <summary>
    /// Returns false when there is no current lead; otherwise it records the end in run_stats and
    /// leaves the lead in run_leads.
    /// </summary>
    public bool endCurrentLead() {
        if (!this.current_lead.is_some) {
            return false;
        }

        this.run_stats.onLeadEnd(current_lead.value);
        this.in_lead = false;
        return true;
    }

    public List<Lead> endRunGetLeads() {
        // Hands the caller the list and starts a fresh one, so later leads do not change the
        // returned list.
        var _leads = run_leads;
        run_leads = new List<Lead>();
        return _leads;
    }

    /// <summary>
    /// A clue is made only when a lead actually ended; createClue sees the earlier clues before the
    /// new one is added.
    /// </summary>
    public Maybe<Lineup.LineupClue> endCurrentLeadWithClue(System.Random _rng) {
        if (!this.endCurrentLead()) {
            return new Maybe<Lineup.LineupClue>();
        }

        var lc = Lineup.LineupClue.createClue(this.lineup_clues, _rng);

        this.lineup_clues.Add(lc);

        return lc.maybe();
    }

    public Regions getLeadRegion() {
        if (current_lead.is_some) {
            // Maps the current lead's case type to a region; with no current lead it falls back to
            // the run region.
            return StaticHelper.fromType(current_lead.value.case_type);
        } else {
            return current_region;
        }
    }

    /// <summary> Estimates the region unlocked by progressing the current lead correctly </summary>
    public Regions estimateSyndicateRegion() {
        // Uses the first offered lead's case type; with no choices it falls back to getLeadRegion.
        if (available_lead_choices.Count > 0) {
            return StaticHelper.fromType(available_lead_choices[0].case_type);
        } else {
            return getLeadRegion();
        }
    }

    public void onCaseStart(Case _case, CaseReward _reward) {
        // Notes are reset for the new case, and the game is saved at once so an in-progress case
        // can be resumed.
        current_case = _case.toSave().maybe();
        case_reward = _reward.maybe();
        case_notes = new GaldeRex.Maybe.Maybe<CaseNotes>();

        GameHandler.instance.saveGame(false, "");
    }

    public bool onTutorialSolve() {
        // Returns false outside a tutorial; otherwise it marks that tutorial as finished in the
        // stats.
        if (!tutorial_case.is_some) {
            return false;
        }

        GameHandler.StatsData.finishTutorial(TutorialHelper.toTutorial(tutorial_case.value.Item1));

        // On the last tutorial level it leaves tutorial mode, saves stats and clears the current
        // case on GameHandler.State, then returns false.
        if (!TutorialHelper.hasNextTutorialCase(tutorial_case.value.Item1, tutorial_case.value.Item2)) {
            tutorial_case = new Maybe<(CaseType, int)>();

            SaveHandler.instance.saveGameStats();
            GameHandler.State.current_case = new Maybe<CaseSave>();
            return false;
        }

        // Another level follows, so the level is advanced and true is returned.
        tutorial_case = (tutorial_case.value.Item1, tutorial_case.value.Item2 + 1).maybe();
        return true;
    }

    public void onCaseSolve(Case _case) {
        // Either missing piece logs an error, and case data is still cleared so a stale case is
        // not kept.
        if (!current_lead.is_some) {
            Debug.LogError("Current Lead is not some when solving case!");
            resetCaseData();
            return;
        }

        if (!this.case_reward.is_some) {
            Debug.LogError("No case reward upon solving case!");
            resetCaseData();
            return;
        }

        // Passes the reward through each active case-solve quirk in order, each receiving the
        // previous result, this state, the solved snapshot, the payload and a fresh random. The
        // result replaces the stored reward before the lead sees it.
        case_reward = _case.active_quirks.Where(_q => _q.is_case_solve_quirk).Aggregate(case_reward.value, (_a, _q) => _q.onCaseSolved(_a, this, _case.solvedGameSnap(), _case.getPayload(), GaldeRex.Extensions.Random.RandomExtensions.freshRandom())).maybe();

        current_lead.value.onCaseFinish(_case, this.case_reward.value);

        // Runs after the lead has consumed the reward.
        resetCaseData();
    }

    void resetCaseData() {
        this.current_case = new Maybe<CaseSave>();
        this.case_reward = new Maybe<CaseReward>();
        this.case_notes = new Maybe<CaseNotes>();
    }

    public CaseNotes getCaseNotes() {
        // Creates empty notes on first request, so callers always get an object.
        if (!case_notes.is_some) case_notes = new CaseNotes().maybe();
        return case_notes.value;
    }

    public void setIsTutorialReplay() {
        // A tutorial replay also skips saving.
        is_tutorial_replay = true;
        ignore_save = true;
    }

    public void setIgnoreSave() {
        ignore_save = true;
    }
}

/// <summary> RegionState for the office region </summary>
public class RegionState {
    /// <summary>
    /// NONE gives an empty result. OFFICE loads normally, and any other region logs an error but is
    /// still loaded the same way.
    /// </summary>
    public static Maybe<RegionState> load(RegionSaveData _save) {
        switch (_save.region) {
            case Regions.NONE: return new Maybe<RegionState>();
            case Regions.OFFICE: return new RegionState(_save).maybe();
            default: {
                Debug.LogError($"No load function set up for region save data of type {_save.region}!");
                return new RegionState(_save).maybe();
            }
        }
    }

    /// <summary>
    /// The progress of the current lead, out of 100
    /// </summary>
    public int region_progress { get; protected set; }
    public List<CaseQuirks> case_quirks { get; protected set; } = new List<CaseQuirks>();
    /// <summary>
    /// Filled from the vetoes of every quirk passed to addQuirk.
    /// </summary>
    protected List<CaseQuirks> vetoed_quirks = new List<CaseQuirks>();
    public Regions region;
    public Maybe<Lead> current_lead { get; protected set; } = new Maybe<Lead>();

    // Constructors

    public RegionState(Regions _region) {
        this.region = _region;
    }

    /// <summary>
    /// setQuirks rebuilds the vetoes from the saved quirk list.
    /// </summary>
    public RegionState(RegionSaveData _save) {
        region = _save.region;
        setQuirks(_save.case_quirks);
        region_progress = _save.region_progress;
        this.current_lead = _save.current_lead.fmap(_s => Lead.load(_s));
    }

    #region Quirk Veto

    /// <summary>
    /// Clears both lists and rebuilds them, so vetoes of removed quirks vanish.
    /// </summary>
    public virtual void setQuirks(List<CaseQuirks> _quirks) {
        this.case_quirks.Clear();
        this.vetoed_quirks.Clear();
        _quirks.ForEach(_q => addQuirk(_q));
    }

    /// <summary>
    /// Public here, unlike the protected addQuirk of RegionStatev0_5_19.
    /// </summary>
    public virtual void addQuirk(CaseQuirks _quirk) {
        this.case_quirks.Add(_quirk);

        var veto = CaseQuirkHelper.getQuirkVetos(_quirk);
        if (veto.is_some) {
            this.vetoed_quirks.AddRange(veto.value);
        }
    }

    public virtual bool allowedQuirk(CaseQuirks _quirk) {
        // False when the quirk is active or vetoed.
        return !this.case_quirks.Contains(_quirk) && !this.vetoed_quirks.Contains(_quirk);
    }

    #endregion

    // Leads
    public void startLead(GameState _state, Lead _lead) {
        // Replaces any existing lead without ending it.
        current_lead = _lead.maybe();
    }

    public void endCurrentLead(GameState _state) {
        if (!current_lead.is_some) {
            Debug.LogError($"Trying to end lead that does not exist!");
            return;
        }

        var _cl = current_lead.value;
        // Progress is set to 100 before the hook runs, so onLeadEnd sees a completed region.
        region_progress = 100;
        onLeadEnd(_state, _cl);
        current_lead = new Maybe<Lead>();
    }

    /// <summary>
    /// Empty hook that subclasses can override; it runs while the lead is still set.
    /// </summary>
    protected virtual void onLeadEnd(GameState _state, Lead _lead) {

    }

    public float leadBaseDifficulty() {
        if (region == Regions.OFFICE) {
            var numCases = region_progress * 0.01f;
            // Progress × 0.004, so 0 to 0.4: progress 50 gives 0.2.
            return numCases * 0.4f;
        } else {
            // Other regions log an error but use the same formula.
            Debug.LogError($"No difficulty function set up for region {region}!");

            var numCases = region_progress * 0.01f;
            return numCases * 0.4f;
        }
    }


    public virtual void onTutorialSolve() {
        // Clears only the quirks; region_progress and current_lead are kept.
        this.case_quirks.Clear();
        this.vetoed_quirks.Clear();
    }
    /// <summary>Returns unique data</summary>
    public virtual string getUniqueData() {
        return "";
    }
}
