/*
 * Runs a case in which time passes and reputation is tracked. Investigating adds two hours and
 * arresting adds one, with the reputation manager handling the arrest first; waiting adds a chosen
 * number of hours. After each of these, updateTimePass runs clock locations, then clock roles,
 * then time quirks, and each one receives the new hour count. Reputation lives in a
 * CaseReputationManager, while hours_passed is shared state read by snapshots, save data, stats
 * and achievements. Saving writes reputation, hours and a hidden flag as comma-separated text, and
 * the save constructor parses that text back.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;
using UnityEngine;
using Save;
using Leads;
using GameStats;
using Quirks;

public class ClockCase : Case
{
    /// <summary>
    /// Holds the reputation value and whether it is hidden; every constructor creates it with
    /// callbacks into the base case's role functions.
    /// </summary>
    protected CaseReputationManager reputation_manager;
    /// <summary>
    /// Hours elapsed in this case; only waitTime, onInvestigate and onArrest raise it.
    /// </summary>
    protected int hours_passed;
    
    public override CaseType case_type => CaseType.CLOCK;
    /// <summary>
    /// The payload records the reputation and hours at the moment it is built.
    /// </summary>
    public override CaseActionPayload getPayload() => new ClockCaseActionPayload(reputation, hours_passed);

    public int reputation
    {
        get => reputation_manager.reputation;
        protected set => reputation_manager.reputation = value;
    }
    /// <summary>
    /// The displayed status is computed by the manager from the board, while true_reputation_status
    /// is derived from the raw number alone.
    /// </summary>
    public ReputationStatus reputation_status => reputation_manager.calculateVisualReputationStatus(board);
    public ReputationStatus true_reputation_status => RoleHelper.getTrueReputationStatus(reputation);
    protected string reputation_comment => reputation_manager.reputation_comment;

    // Max reputation level
    public static int max_reputation = 6;


    // CONSTRUCTORS
    public ClockCase(Leads.Lead _lead, int _reputation, float _diff, CaseRatioBuilderData _ratio_data) : base(_lead, _diff, _ratio_data)
    {
        hours_passed = 0;
        // The manager is set before createBoardAndStart, so reputation already exists while the
        // board starts up.
        reputation_manager = new CaseReputationManager(_reputation, callReputationRoleFunction, callRoleOnReputationChangeCallback);
        createBoardAndStart(_lead, _ratio_data);
    }
    public ClockCase(int _reputation, CaseBuildData _case_data, List<Roles> _available_roles) : base(_case_data) 
    {
        hours_passed = 0;
        reputation_manager = new CaseReputationManager(_reputation, callReputationRoleFunction, callRoleOnReputationChangeCallback);
        createBoardAndStart(_available_roles, _case_data.case_quirks);
    }
    public ClockCase(CaseSave _case, Maybe<Lead> _current_lead) : base(_case, _current_lead)
    {
        // Parses text written by getUniqueSaveData, so "4,12,t" gives reputation 4, 12 hours and a
        // hidden reputation; a bad number or too few fields logs the error and falls back to
        // reputation 5 and zero hours.
        try
        {
            string[] split_data = _case.unique_data.Split(',');
            reputation_manager = new CaseReputationManager(int.Parse(split_data[0]), callReputationRoleFunction, callRoleOnReputationChangeCallback);
            hours_passed = int.Parse(split_data[1]);
            // Only "t" hides the reputation; any other third field leaves it visible.
            if (split_data[2] == "t")
                reputation_manager.hideReputation();
        }
        catch (Exception _e)
        {
            Debug.LogError($"Trying to parse in reputation and hours passed failed! ({_case.unique_data}) " +
                $"Error below.\n{_e}");
            reputation_manager = new CaseReputationManager(5, callReputationRoleFunction, callRoleOnReputationChangeCallback);
            hours_passed = 0;
        }
        // Runs whether parsing succeeded or fell back, so the manager always exists by this point.
        onCaseLoadEnd();
    }
    public ClockCase(Vector2Int _board_size, int _reputation, List<Roles> _suspect_list, List<RoleData> _board_roles, List<LocationData> _board_locations, Maybe<int> _tutorial, Dictionary<RoleClassifications, int> _forced_ratio) : base(_board_size, _suspect_list, _board_roles, _board_locations, _tutorial, _forced_ratio)
    {
        reputation_manager = new CaseReputationManager(_reputation, callReputationRoleFunction, callRoleOnReputationChangeCallback);
        hours_passed = 0;
        startFromPresetBoard();
    }
    public ClockCase(Vector2Int _board_size, int _reputation, List<Roles> _suspect_list, List<RoleData> _board_roles, List<LocationData> _board_locations, Maybe<int> _tutorial, List<CaseQuirks> _case_quirks = null) : base(_board_size, _suspect_list, _board_roles, _board_locations, _tutorial, _case_quirks)
    {
        reputation_manager = new CaseReputationManager(_reputation, callReputationRoleFunction, callRoleOnReputationChangeCallback);
        hours_passed = 0;
        startFromPresetBoard();
    }
    public ClockCase(LevelEditor.LevelEditorManager _manager, Vector2Int _board_size) :base (_manager, _board_size)
    {
        // Level editor cases start at reputation 5, and no board is started here.
        reputation_manager = new CaseReputationManager(5, callReputationRoleFunction, callRoleOnReputationChangeCallback);
        hours_passed = 0;
    }
    public ClockCase(ClockCase _editor_case) : base(_editor_case)
    {
        // Only reputation is copied from the editor case; hours restart at zero.
        reputation_manager = new CaseReputationManager(_editor_case.reputation, callReputationRoleFunction, callRoleOnReputationChangeCallback);
        hours_passed = 0;
        startFromPresetBoard();
    }
    public ClockCase(
        int _reputation, 
        float _difficulty_01,
        List<CaseQuirks> _case_quirks,
        List<Roles> _forced_roles,
        int _forced_address_size = -1,
        int _forced_innocents = -1, 
        int _forced_meddlers = -1, 
        int _forced_underlings = -1, 
        int _forced_traitors = -1,
        bool _remove_extra_suspects = false) : base(
            new Vector2Int(4, 4), 
            _difficulty_01, 
            _forced_address_size, 
            _forced_innocents,
            _forced_meddlers,
            _forced_underlings,
            _forced_traitors,
            _remove_extra_suspects)
    {
        hours_passed = 0;
        reputation_manager = new CaseReputationManager(_reputation, callReputationRoleFunction, callRoleOnReputationChangeCallback);
        // A random board built from an empty role list, the forced roles and the given quirks.
        createBoardAndStart(new List<Roles>(), _forced_roles, _case_quirks);
    }

    

    // CLOCK CASE
    void updateTimePass(List<RoleData> _ordered_roles)
    {
        // handle location clock effects
        foreach (var _l in orderedLocations((LocationData _l) => _l as IAmClockLocation != null))
            board = (_l as IAmClockLocation).onTimePassed(this, board, hours_passed);

        // Each clock role runs in the given order on the board passed along by the previous one,
        // receiving the current reputation and hour count.
        this.callRoleFunctionCheckOverride<IAmClockRole>(_ordered_roles, (IAmClockRole _c, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _b) => 
            _c.onTimePassed(_b, reputation, hours_passed));
        // Time quirks run last and use the case's random source.
        foreach (var _q in orderedQuirks((CaseQuirkData _q) => _q.is_time_quirk))
            _q.onTime(this, hours_passed, random);
    }
    /// <summary>
    /// Lets role code mark addresses whose role changed during a time pass, adding them to
    /// override_role_occured.
    /// </summary>
    public void roleChangeDuringTimePass(List<int> _address)
    {
        override_role_occured.addRange(_address);
    }


    // CASE INTERACTION
    public CaseSnapshot waitTime(int _hours_waited=1)
    {
        // With 3 hours passed, waitTime(2) sets 5, and every time effect then runs with 5.
        hours_passed += _hours_waited;
        updateTimePass(CaseHelper.getOrderdRolesForEventCalls(board));
        return snapshot();
    }
    public int getTrueHoursPassed() => hours_passed;


    // CASE FLOW FUNCTIONS
    protected override void onInvestigate(int _address, List<RoleData> _ordered_roles_for_event_calls)
    {
        // Investigating costs two hours before the time effects run.
        hours_passed += 2;
        updateTimePass(_ordered_roles_for_event_calls);
    }
    protected override void onArrest(RoleData _arrested_role, List<RoleData> _ordered_roles_for_event_calls)
    {
        // Arresting costs one hour, and the reputation manager processes the arrest before the
        // time effects run.
        hours_passed += 1;
        reputation_manager.onArrest(board, _arrested_role, _ordered_roles_for_event_calls);
        updateTimePass(_ordered_roles_for_event_calls);
    }

    /// <summary>
    /// These setters pass straight through to the reputation manager.
    /// </summary>
    public void setReputationExternally(int _new_rep, string _headline = "") => reputation_manager.setReputationExternally(_new_rep, _headline);
    public void addReputation(int _add) => reputation_manager.addReputation(_add);
    public void setHiddenReputation(string _headline = "") => reputation_manager.hideReputation(_headline); 
    public void unhideReputation() => reputation_manager.unhideReputation();

    
    // GENERAL GAME STATE FUNCTIONS
    protected override CaseSnapshot generateCaseSnapshot(bool _silent = false) => 
        new ClockCaseSnapshot( 
            getPayload() as ClockCaseActionPayload,
            case_solved,
            (_silent ? classification_ratio : public_classification_ratio),
            (_silent ? suspect_list : visual_suspect_list),
            suspect_list, 
            board,
            hours_passed,
            reputation_status,
            reputation_manager);

    protected override void checkForAchievements(bool _won)
    {
        base.checkForAchievements(_won);
        if (!_won)
            return;
        // Awarded only on a win with more than 36 hours; exactly 36 does not qualify.
        if (hours_passed > 36)
            SteamHelper.tryAchieve(Achiements.NO_OVERTIME_PAY);
    }
    /// <summary>
    /// Region stats store the hours spent.
    /// </summary>
    protected override GameStats.CaseStats setRegionStats() => new GameStats.OfficeCaseStats() {time_passed = hours_passed};


    // WRITING AND LOADING
    protected override string getUniqueSaveData() => $"{reputation},{hours_passed},{(reputation_manager.hidden_reputation ? "t" : "f")}";


    /// <summary>
    /// Editor and lead reputation changes also go through the manager.
    /// </summary>
    public void setReputationFromLevelEditor(LevelEditor.LevelEditorManager _manager, int _rep) => reputation_manager.setReputationFromLevelEditor(_manager, _rep);
    public void setReputationFromCBCLead(CaseToCaseLead _lead, int _rep) => reputation_manager.setReputationFromCBCLead(_lead, _rep);
}
