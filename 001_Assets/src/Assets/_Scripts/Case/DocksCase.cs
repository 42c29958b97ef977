using GaldeRex;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A case played from a boat: arrests are only allowed on the boat's tile, moving the boat burns
/// fuel, and a fuel shortfall is paid in reputation.
/// </summary>
public class DocksCase : Case
{
    #region constants
    public static int max_reputation = 6;
    #endregion

    /// <summary>
    /// Stores the current reputation value for the case.
    /// </summary>
    protected CaseReputationManager reputation_manager;

    /// <summary>
    /// Stores whether or not the player chose to end the case manually.
    /// </summary>
    protected bool player_ended;

    /// <summary>
    /// Stores whether the player ended the case manually and failed.
    /// </summary>
    protected bool player_ended_early;

    /// <summary>
    /// Stores the number of evils the player left on the board.
    /// </summary>
    protected int escaped_evils;

    /// <summary>
    /// Stores the amount of fuel used in this case run.
    /// </summary>
    private int fuel_used;

    /// <summary>
    /// This case type is DOCKS.
    /// </summary>
    public override CaseType case_type => CaseType.DOCKS;

    /// <summary>
    /// Gets the reputation from the reputation manager.
    /// Can only be set from within the case.
    /// </summary>
    public int reputation
    {
        get => reputation_manager.reputation;
        protected set => reputation_manager.reputation = value;
    }


    /// <summary>
    /// Gets the reputation status from the reputation manager.
    /// </summary>
    public ReputationStatus reputation_status => reputation_manager.calculateVisualReputationStatus(board);

    /// <summary>
    /// Gets the actual reputation status. What the rep currently is.
    /// </summary>
    public ReputationStatus true_reputation_status => RoleHelper.getTrueReputationStatus(reputation);

    /// <summary>
    /// Gets the reputation comment from the reputation manager.
    /// </summary>
    protected string reputation_comment => reputation_manager.reputation_comment;

    /// <summary>
    /// A reference to the boat data.
    /// </summary>
    public DocksBoat boat { private set; get; }

    /// <summary>
    /// Stores the number of arrested evils.
    /// </summary>
    public int arrested_evils { private set; get; }
    
    /// <summary>
    /// Gets whether there are any evils case on the board.
    /// </summary>
    public bool anyEscapedEvils => escaped_evils > 0;


    /// <summary>
    /// Actions queued before the boat exists. Every constructor except the editor one runs them
    /// once, right after it assigns the boat. Nothing runs an action added later.
    /// </summary>
    private List<Action<DocksBoat>> on_boat_created = new List<Action<DocksBoat>>();


    /// <summary>
    ///  Full constructor used in Normal Gameplay mode.
    /// </summary>
    /// <param name="_lead">The Lead the case is being built from.</param>
    /// <param name="_reputation">The amount of reputation the player has.</param>
    /// <param name="_fuel">The amount of fuel the player has.</param>
    /// <param name="_diff">The difficulty to build the case with.</param>
    /// <param name="_ratio_data">The data for setting up the case ratio.</param>
    public DocksCase(Leads.Lead _lead, int _reputation, int _fuel, float _diff,
        CaseRatioBuilderData _ratio_data) : base(_lead, _diff, _ratio_data)
    {
        // Built before the board starts, because the reputation property reads the manager without
        // a null check.
        reputation_manager = new CaseReputationManager(_reputation, _r => callReputationRoleFunction(_r), r => callRoleOnReputationChangeCallback(r));
        
        //create the board and perform the initial roll
        createBoardAndStart(_lead, _ratio_data);

        // The boat starts on the DOCKS location, so the board must contain one.
        boat = new DocksBoat(_fuel, CaseHelper.getLocationsInPlay(board)[LocationTypes.DOCKS].getBoardPosition());

        // Runs the boat actions that quirks queued during board start, now that the boat exists.
        on_boat_created.ForEach(_ac => _ac(boat));
    }

    /// <summary>
    /// This constructor parses the relevent Case Build Data to create the case.
    /// </summary>
    /// <param name="_case_data">The build data.</param>
    public DocksCase(int _reputation, CaseBuildData _case_data, List<Roles> _available_roles) : base(_case_data)
    {
        // With any other build data type this logs and stops, leaving the board, reputation
        // manager and boat unset.
        if (_case_data is not DocksCaseBuildData _data)
        {
            Debug.LogError("Cannot create docks case without a Docks Case Build Data!");
            return;
        }

        reputation_manager = new CaseReputationManager(_reputation, _r => callReputationRoleFunction(_r), r => callRoleOnReputationChangeCallback(r));

        //create the board and perform the initial roll
        createBoardAndStart(_available_roles, _case_data.case_quirks);

        // Starting fuel is derived from the case's classification ratio and its random, so it
        // depends on the ratio the case was built with.
        boat = new DocksBoat(_data.calculateStartingFuel(classification_ratio, random), CaseHelper.getLocationsInPlay(board)[LocationTypes.DOCKS].getBoardPosition());

        //need to do this because the case quirks dont get instated until the start of the above activity
        on_boat_created.ForEach(_ac => _ac(boat));
    }

    /// <summary>
    /// Save constructor.
    /// Should be used to load saved cases only.
    /// </summary>
    /// <param name="_case">The save case object to load from.</param>
    public DocksCase(Save.CaseSave _case, Maybe<Leads.Lead> _current_lead) : base(_case, _current_lead)
    {
        //parse the unique data
        try
        {
            // The format is "reputation,boat,fuel_used,t|f", written by getUniqueSaveData. The
            // boat's save string sits in one field, so it must hold no commas or every later field
            // shifts.
            string[] _parse = _case.unique_data.Split(',', StringSplitOptions.None);

            int _rep = int.Parse(_parse[0]);
            reputation_manager = new CaseReputationManager(_rep, _r => callReputationRoleFunction(_r), r => callRoleOnReputationChangeCallback(r));

            boat = new DocksBoat(_parse[1]);

            fuel_used = int.Parse(_parse[2]);
            // Only "t" hides the reputation. Any other value leaves it visible.
            if (_parse[3] == "t")
            {
                reputation_manager.hideReputation();
            }
        }
        catch(Exception _e)
        {
            // Any parse failure, such as a missing field or a bad integer, rebuilds reputation as
            // 5 and a boat with 1 fuel at the docks. fuel_used keeps whatever was parsed before
            // the failure.
            Debug.LogError(string.Format("Trying to parse in reputation and boat data failed! Error below.\n{0}", _e));
            reputation_manager = new CaseReputationManager(5, _r => callReputationRoleFunction(_r), r => callRoleOnReputationChangeCallback(r));

            boat = new DocksBoat(1, CaseHelper.getLocationsInPlay(board)[LocationTypes.DOCKS].getBoardPosition());
        }
        
        // Load finishing runs before the queued boat actions.
        onCaseLoadEnd();
        on_boat_created.ForEach(_ac => _ac(boat));
    }

    /// <summary>
    /// Constructor for case data imported from a .share file.
    /// </summary>
    /// <param name="_board_size">The dimensions of the case.</param>
    /// <param name="_suspect_list">A list of suspects to be replaced in the case.</param>
    /// <param name="_board_roles">The roles to place on the board.</param>
    /// <param name="_fuel">The starting fuel.</param>
    public DocksCase(Vector2Int _board_size, int _reputation, int _fuel, List<Roles> _suspect_list, List<RoleData> _board_roles, List<LocationData> _board_locations, Maybe<int> _tutorial) :
        base(_board_size, _suspect_list, _board_roles, _board_locations, _tutorial)
    {
        reputation_manager = new CaseReputationManager(_reputation, _r => callReputationRoleFunction(_r), r => callRoleOnReputationChangeCallback(r));

        //start without performing a roll
        startFromPresetBoard();

        boat = new DocksBoat(_fuel, CaseHelper.getLocationsInPlay(board)[LocationTypes.DOCKS].getBoardPosition());

        //need to do this because the case quirks dont get instated until the start of the above activity
        on_boat_created.ForEach(_ac => _ac(boat));
    }
    
    /// <summary>
    /// Forced Ratio constructor. Used for tutorials.
    /// </summary>
    /// <param name="_suspect_list">A list of suspects to be replaced in the case.</param>
    /// <param name="_board_roles">The roles to place on the board.</param>
    /// <param name="_fuel">The starting fuel.</param>
    public DocksCase(int _reputation, int _fuel, List<Roles> _suspect_list, 
        List<RoleData> _board_roles, List<LocationData> _board_locations, Maybe<int> _tutorial, Dictionary<RoleClassifications, int> _forced_ratio) : 
        base(new Vector2Int(4, 4), _suspect_list, _board_roles, _board_locations, _tutorial, _forced_ratio)
    {
        reputation_manager = new CaseReputationManager(_reputation, _r => callReputationRoleFunction(_r), r => callRoleOnReputationChangeCallback(r));

        //start without performing a roll
        startFromPresetBoard();

        boat = new DocksBoat(_fuel, CaseHelper.getLocationsInPlay(board)[LocationTypes.DOCKS].getBoardPosition());

        on_boat_created.ForEach(_ac => _ac(boat));
    }

    /// <summary>
    /// Constructor for editor mode.
    /// </summary>
    /// <param name="_board_size">The dimensions of the case.</param>
    public DocksCase(LevelEditor.LevelEditorManager _manager, Vector2Int _board_size) : base(_manager, _board_size)
    {
        // The editor case never starts a board. The boat is a placeholder off the grid at (-1,-1)
        // with 100 fuel, and queued boat actions are never run.
        reputation_manager = new CaseReputationManager(5, _r => callReputationRoleFunction(_r), r => callRoleOnReputationChangeCallback(r));

        //boat not set to a maybe so we need to put a temp here
        boat = new DocksBoat(100, new Vector2Int(-1, -1));
    }

    /// <summary>
    /// Constructor for building a Case for simulation from an editor case.
    /// </summary>
    /// <param name="_editor_case">The editor case.</param>
    public DocksCase(DocksCase _editor_case) : base(_editor_case)
    {
        // Only the reputation value is copied; whether it was hidden is not carried over.
        reputation_manager = new CaseReputationManager(_editor_case.reputation, _r => callReputationRoleFunction(_r), r => callRoleOnReputationChangeCallback(r));

        startFromPresetBoard();

        boat = new DocksBoat(_editor_case.boat.fuel, _editor_case.boat.position);

        on_boat_created.ForEach(_ac => _ac(boat));
    }

    public DocksCase(int _reputation, int _starting_fuel, float _difficulty_01, List<CaseQuirks> _case_quirks, 
        List<Roles> _forced_roles, int _forced_address_size = -1, int _forced_innocents = -1, int _forced_meddlers = -1, 
        int _forced_underlings = -1, int _forced_traitors = -1, bool _remove_extra_suspects = false) : 
        base(new Vector2Int(4, 4), _difficulty_01, _forced_address_size, _forced_innocents, _forced_meddlers, _forced_underlings, _forced_traitors, _remove_extra_suspects)
    {
        reputation_manager = new CaseReputationManager(_reputation, _r => callReputationRoleFunction(_r), r => callRoleOnReputationChangeCallback(r));

        createBoardAndStart(new List<Roles>(), _forced_roles, _case_quirks);

        boat = new DocksBoat(_starting_fuel, CaseHelper.getLocationsInPlay(board)[LocationTypes.DOCKS].getBoardPosition());

        on_boat_created.ForEach(_ac => _ac(boat));
    }


    /// <summary>
    /// Used to create an action on the boat with the boat is set.
    /// Used by Case Quirks that need to perform actions on the boat but are set up before it.
    /// </summary>
    /// <param name="_action">The action that has the boat as a param.</param>
    public void doBoatConstructorAction(Action<DocksBoat> _action)
    {
        // Only takes effect if called before the constructor reaches its boat actions, which in
        // practice means during board start.
        on_boat_created.Add(_action);
    }

    /// <summary>
    /// Gets the payload for the current state of the case.
    /// </summary>
    public override CaseActionPayload getPayload()
    {
        // The last argument is true only when no traitor is still free, meaning not arrested and
        // not dead.
        return new DocksCaseActionPayload(reputation, boat, CaseHelper.getAllArrestedRoles(board).Count(_r => _r.getTrueAlignment() == Alignments.EVIL), 
            !CaseHelper.getAllNotArrestedOrDeadEvil(board).Any(_r => CaseHelper.getClassificationFromRoleType(_r.role) == RoleClassifications.TRAITOR));
    }

    public override CaseSnapshot arrestAddress(int _address)
    {
        // An address whose tile is not the boat's tile is refused. The board is unchanged and the
        // current snapshot is returned.
        if(boat.position != CaseHelper.getRolesInPlay(board)[_address].getBoardPosition())
        {
            Debug.Log("In Docks region, cannot arrest a role that is not on the boat!");
            return snapshot();
        }
        return base.arrestAddress(_address);
    }

    protected override void onArrest(RoleData _arrested_role, List<RoleData> _ordered_roles_for_event_calls)
    {
        // Arrest reactions for this case go through the reputation manager.
        reputation_manager.onArrest(board, _arrested_role, _ordered_roles_for_event_calls);
    }

    /// <summary>
    /// Called when the player chooses to end the case manually.
    /// Checks the escaped evils and calculates if the case was solved and how much lost.
    /// </summary>
    public CaseSnapshot finishCase()
    {
        // Set before the role callbacks, so every payload and snapshot from here on reflects a
        // player-ended case.
        player_ended = true;

        //called on player end
        callRoleFunction<IAmDocksRole>(CaseHelper.getOrderdRolesForEventCalls(board), (_d, _b) => _d.onPlayerEnd(_b, (DocksCaseActionPayload)getPayload()));

        // Roles have already reacted to the end, so any arrests or deaths they caused count here.
        List<RoleData> _escaped_evils = CaseHelper.getAllNotArrestedOrDeadEvil(board);
        arrested_evils = CaseHelper.getAllArrestedRoles(board).Count(_r => _r.getTrueAlignment() == Alignments.EVIL);

        // Any free traitor fails the case outright and zeroes reputation. escaped_evils is left
        // untouched in this branch.
        if (_escaped_evils.Any(_r => CaseHelper.getClassificationFromRoleType(_r.role) == RoleClassifications.TRAITOR))
        {
            case_solved = false;
            reputation = 0;

            player_ended_early = true;
        }
        else
        {
            // Otherwise the case is solved only if reputation is still above 0. With reputation 0
            // it is both unsolved and ended early.
            case_solved = reputation > 0;
            player_ended_early = !case_solved;
            
            escaped_evils = _escaped_evils.Count;
        }

        return snapshot();
    }

    protected override bool solvedSnapAllowed()
    {
        // Ending by hand allows the solved snapshot even when unsolved; the snapshot's force_lost
        // flag then marks it as lost.
        return case_solved || player_ended;
    }
    #region boat
    /// <summary>
    /// Used to move the boat externally. 
    /// First calculates the fuel cost and adds the additional cost before moving.
    /// </summary>
    /// <param name="_to_position">The position to move the boat to.</param>
    /// <param name="_additional_cost">Any additional fuel cost.</param>
    public void moveBoatExternally(Vector2Int _to_position, int _additional_cost = 0)
    {
        moveBoat(_to_position, boat.fuelCostToPosition(_to_position) + _additional_cost);
    }

    /// <summary>
    /// Used to move the boat.
    /// Passes in the fuel cost to the position.
    /// </summary>
    /// <param name="_to_position">The position to move the boat to.</param>
    public CaseSnapshot moveBoat(Vector2Int _to_position)
    {
        moveBoat(_to_position, boat.fuelCostToPosition(_to_position));
        return snapshot();
    }

    /// <summary>
    /// Performs the actual moving of the boat.
    /// </summary>
    /// <param name="_to_position">The position to move the boat to.</param>
    /// <param name="_fuel_cost">The amount of fuel this costs.</param>
    bool moveBoat(Vector2Int _to_position, int _fuel_cost)
    {
        // Moving to the current tile costs no fuel and fires no events.
        if(boat.position == _to_position)
        {
            return false; //no movement
        }

        // Fuel is lost before the position changes, so onFuelUsed callbacks still see the old boat
        // position.
        loseFuel(_fuel_cost);

        Vector2Int _previous_pos = boat.position;
        boat.position = _to_position;

        // The new tile is dredged before locations and roles hear of the move.
        checkRoleHiddenState();

        //update location visuals
        CaseHelper.getOrderdLocationsForEventCalls(board).ForEach(_l =>
        {
            if(_l is IAmDocksLocation _loc)
            {
                _loc.onBoatMoved(this, board, _to_position);
            }
        });

        // _previous_pos was captured because boat.position has already been overwritten.
        callRoleFunction<IAmDocksRole>(CaseHelper.getOrderdRolesForEventCalls(board), (_d, _b) => _d.onBoatMove(_b, (DocksCaseActionPayload)getPayload(), _previous_pos, _to_position));
        
        return true;
    }

    /// <summary>
    /// Checks the location on the boat and dredges a hidden role if needed.
    /// </summary>
    private void checkRoleHiddenState()
    {
        // Only a tile holding a role is dredged. The dredger is empty because the boat did it, not
        // a role.
        if(board[boat.position].is_some && board[boat.position].value.is_a)
        {
            dredgeRole(board[boat.position].value.maybe_a.value, new Maybe<RoleData>());
        }
    }
    #endregion
    #region fuel
    /// <summary>
    /// Used to add fuel to the boat.
    /// </summary>
    /// <param name="_add">The amount to add.</param>
    public void addFuel(int _add)
    {
        boat.fuel += _add;
    }

    /// <summary>
    /// Used to subtract fuel.
    /// Handles and calls any external classes for fuel loss calls.
    /// </summary>
    /// <param name="_reduce">The value to subtract.</param>
    public void loseFuel(int _reduce)
    {
        // Fuel is clamped at what the boat has. For example, fuel 2 and cost 5 gives fuel 0,
        // fuel_used +2, reputation -3, and roles are told 2.
        int _fuel = Mathf.Min(boat.fuel, _reduce);
        boat.fuel -= _fuel;
        fuel_used += _fuel;

        if (_fuel < _reduce)
        {
            reputation -= (_reduce - _fuel);
        }

        //calls every role that needs to be called
        callRoleFunctionCheckOverride<IAmDocksRole>(CaseHelper.getOrderdRolesForEventCalls(board), (_dr, _b) => _dr.onFuelUsed(_b, (DocksCaseActionPayload)getPayload(), _fuel));

        // Stats count only the fuel actually spent, not the shortfall.
        SteamHelper.addToStats(AchiementStats.FUEL_USED, _fuel, true);
    }

    /// <summary>
    /// Sets whether the fuel is hidden.
    /// </summary>
    public void setFuelHidden(bool _true = true)
    {
        // Before the boat exists, the change is queued and applied when a constructor assigns it.
        if(boat == null)
        {
            doBoatConstructorAction(b => b.fuel_hidden = _true);
            return;
        }
        boat.fuel_hidden = _true;
    }
    #endregion
    #region dredging
    /// <summary>
    /// Called to dredge a role.
    /// Used when moving the boat.
    /// </summary>
    public void dredgeRole(RoleData _to_dredge, RoleData _dredger)
    {
        dredgeRole(_to_dredge, _dredger.maybe());
    }

    /// <summary>
    /// Menu called version.
    /// </summary>
    public void dredgeRole(RoleData _to_dredge, Maybe<RoleData> _dredger)
    {
        //do not run if the role is not actually hidden
        if (!_to_dredge.getIsHidden())
            return;

        _to_dredge.setHidden(false);
        
        //we need to call dredge function for any quirk with dredge in its name
        foreach(var _quirk in orderedQuirks(_q => _q.is_dredged_quirk))
        {
            _quirk.onDredgeRole(this, board, _to_dredge, _dredger, random);
        }

        //call any roles that need to react to a role being dredged
        callRoleFunction<IAmDocksRole>(CaseHelper.getOrderdRolesForEventCalls(board), (_dr, _b) => _dr.onRoleDredged(_b, (DocksCaseActionPayload)getPayload(), _to_dredge, _dredger));

        // Quirks or roles may hide the role again; the stat counts only if it stays visible.
        if (!_to_dredge.getIsHidden())
        {
            SteamHelper.addToStats(AchiementStats.ROLES_DREDGED, 1, true);
        }
    }
    #endregion
    #region reputation
    /// <summary>
    /// Called externally to change the reputation.
    /// </summary>
    /// <param name="_new_rep">The new reputation.</param>
    /// <param name="_headline">The headline for the change.</param>
    public void setReputationExternally(int _new_rep, string _headline = "")
    {
        reputation_manager.setReputationExternally(_new_rep, _headline);
    }

    /// <summary>
    /// Used to add reputation to the case.
    /// </summary>
    /// <param name="_add">The amount to add.</param>
    public void addReputation(int _add)
    {
        reputation_manager.addReputation(_add);
    }

    /// <summary>
    /// Called to hide the reputation.
    /// </summary>
    /// <param name="_headline">The headline to set when hiding.</param>
    public void setHiddenReputation(string _headline = "")
    {
        reputation_manager.hideReputation(_headline);
    }

    /// <summary>
    /// Call to make the reputation visible again.
    /// </summary>
    public void unhideReputation()
    {
        reputation_manager.unhideReputation();
    }
    #endregion

    protected override void checkForAchievements(bool _won)
    {
        base.checkForAchievements(_won);
        if (!_won) return;

        //only used 50% fuel
        if(boat.fuel >= boat.max_fuel / 2f)
        {
            SteamHelper.tryAchieve(Achiements.ECOLOGIST);
        }
    }

    /// <summary>
    /// Internal function that checks the role aligments and calculates
    /// everything for a snapshot.
    /// Creates the snapshot with on the state of the case.
    /// </summary>
    /// <param name="_silent">Whether to use the true ratio and suspect list.</param>
    protected override CaseSnapshot generateCaseSnapshot(bool _silent = false)
    {
        // player_ended is passed as the solved flag. The snapshot reports solved only when the
        // player ended the case and it was not forced lost.
        return new DocksCaseSnapshot((DocksCaseActionPayload)getPayload(), player_ended, _silent? classification_ratio : public_classification_ratio, 
            _silent? suspect_list : visual_suspect_list, suspect_list, board, reputation_status, reputation_manager, player_ended_early);
    }

    protected override GameStats.CaseStats setRegionStats()
    {
        // Escaped evils are evil roles that are neither arrested nor dead.
        return new GameStats.DocksCaseStats(fuel_used, CaseHelper.getRolesInPlay(board).Where(_r => _r.Value.getTrueAlignment() == Alignments.EVIL && !_r.Value.getIsArrested() && !_r.Value.getIsDead()).Select(_r => _r.Value.role).ToList());
    }

    protected override string getUniqueSaveData()
    {
        // Field order must match the save constructor's parse: reputation, boat, fuel_used, then
        // "t" or "f" for hidden.
        return string.Format("{0},{1},{2},{3}", reputation, boat.toSave(), fuel_used, reputation_manager.hidden_reputation?"t":"f");
    }

    #region editor case
    /// <summary>
    /// Sets the case to have better locatlisation when saved.
    /// </summary>
    /// <param name="_manager">A reference to the level editor.</param>
    /// <param name="_rep">The reputation value.</param>
    public void setReputationFromLevelEditor(LevelEditor.LevelEditorManager _manager, int _rep)
    {
        reputation_manager.setReputationFromLevelEditor(_manager, _rep);
    }

    /// <summary>
    /// Sets the case to have better localisation when built from a CBC lead.
    /// </summary>
    /// <param name="_lead">The cbc lead. Adds the event number.</param>
    /// <param name="_rep">The reputation value.</param>
    public void setReputationFromCBCLead(Leads.CaseToCaseLead _lead, int _rep)
    {
        reputation_manager.setReputationFromCBCLead(_lead, _rep);
    }

    /// <summary>
    /// Used to set the fuel from the level editor. 
    /// Used only when converting Editor Cases into Case Data. 
    /// </summary>
    /// <param name="_manager">The Level Editor Manager.</param>
    /// <param name="_fuel">The fuel value.</param>
    public void setFuelFromLevelEditor(LevelEditor.LevelEditorManager _manager, int _fuel)
    {
        if (_manager == null) return;
        boat.fuel = _fuel;
    }
    #endregion
}
