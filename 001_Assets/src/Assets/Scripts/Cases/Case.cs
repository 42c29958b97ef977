/*
 * Runs the shared game logic of a case. Its state is a board that maps grid positions to an
 * optional role or location, plus a real and a displayed suspect list, true and public
 * classification ratios, and the active quirks. Constructors build a case from generation data, a
 * lead, a save, level-editor input or an editor copy; the generated paths fill the board through a
 * LeadBoardFactory and then run the round-start events. Each player action walks the roles in
 * CaseHelper's event order, with each role returning the next board, then runs the matching quirks
 * in execution_order. Each action returns a snapshot, which also recomputes case_solved.
 * Subclasses supply the case type, payload, region stats, extra save data and snapshot contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Leads;
using Nodes.Logic;
using Quirks;
using Random = System.Random;
using UnityEngine;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using LevelEditor;
using CaseCreation;

public abstract partial class Case
{
    /// <summary>
    /// Dispatches on case_type to the matching subclass copy constructor, which chains to the
    /// protected Case(Case) constructor. Any case_type without a branch here throws
    /// ArgumentException.
    /// </summary>
    public static Case copyCase(Case _case)
    {
        Case _copy;
        switch (_case.case_type)
        {
            case CaseType.CLOCK:
                _copy = new ClockCase(_case as ClockCase);
                break;
            case CaseType.CASINO:
                _copy = new CasinoCase(_case as CasinoCase);
                break;
            case CaseType.DOCKS:
                _copy = new DocksCase(_case as DocksCase);
                break;
            default:
                throw new ArgumentException($"No copyCase function set up for case type {_case.case_type}!");
        }
        return _copy;
    }

    /// <summary>
    /// begin() sets this and throws if it is already set. The save constructor restores it, and
    /// pregameSnap refuses to run once it is true.
    /// </summary>
    public bool began { get; protected set; } = false;

    public Vector2Int board_size { get; private set; }

    /// <summary>
    /// Empty outside tutorials. When a save carries a value, the save constructor also publishes it
    /// to GameHandler.State.tutorial_case.
    /// </summary>
    public Maybe<int> tutorial_level { get; protected set; } = new Maybe<int>();
    /// <summary>
    /// Set only by the lead and save constructors. getQuirksAndClues reads this lead's clues.
    /// </summary>
    protected Maybe<Lead> current_lead = new Maybe<Lead>();

    public bool case_solved { get; protected set; } = false;
    /// <summary>
    /// Set by every investigateAddress call, whatever its outcome, and by the save constructor. A
    /// loaded case therefore never grants DECISIVE_DETECTIVE in checkForAchievements.
    /// </summary>
    private bool has_investigated = false;
    /// <summary>
    /// Passed to the board factory by createBoardAndStart. Preset, editor and copied cases leave it
    /// at 0.
    /// </summary>
    protected float difficulity_01 = 0f;

    protected CaseRatioBuilderData ratio_builder_data;
    /// <summary>
    /// True count of roles per classification. In several constructors public_classification_ratio
    /// is assigned this same dictionary instance, so a later edit to one shows in the other.
    /// </summary>
    protected Dictionary<RoleClassifications, int> classification_ratio = new Dictionary<RoleClassifications, int>();
    protected Dictionary<RoleClassifications, int> public_classification_ratio = new Dictionary<RoleClassifications, int>();

    /// <summary>
    /// Types of the active quirks that have is_marker_quirk set, in execution_order. It is rebuilt
    /// wherever active_quirks is replaced in a constructor or in setQuirkDataAndOrder.
    /// </summary>
    public List<CaseQuirks> quirk_markers { get; private set; } = new List<CaseQuirks>();
    /// <summary>
    /// Without a lead, returns the active quirks wrapped on the A side. With a lead, it appends the
    /// lead's clues on the B side but skips QuirkClue entries, so quirks come only from
    /// active_quirks.
    /// </summary>
    public List<Either<CaseQuirkData, Clue>> getQuirksAndClues()
    {
        if(!current_lead.is_some)
        {
            return active_quirks.Select(_q => new Either<CaseQuirkData, Clue>(_q)).ToList();
        }

        List<Clue> clues = current_lead.value.clues;
        // addRange is used as an extension that returns the list, letting the appended clues flow
        // straight into the return.
        return active_quirks.Select(_q => new Either<CaseQuirkData, Clue>(_q)).ToList().addRange(
                        clues.Where(_c => !(_c is QuirkClue)).Select(_c => new Either<CaseQuirkData, Clue>(_c)));
    }
    public bool hasMarkerQuirk(CaseQuirks _quirk) => quirk_markers.Contains(_quirk);
    public List<CaseQuirkData> active_quirks { get; private set; } = new List<CaseQuirkData>();
    /// <summary>
    /// The roles that may be in play. When visual_suspect_list_changed is false,
    /// createVisualSuspectList makes visual_suspect_list the very same set instance.
    /// </summary>
    protected HashSet<RoleData> suspect_list = new HashSet<RoleData>();
    public bool visual_suspect_list_changed { get; protected set; } = false;
    protected HashSet<RoleData> visual_suspect_list = new HashSet<RoleData>();

    /// <summary>
    /// A fresh generator is made by each constructor; it is neither copied nor saved, so a copied
    /// or loaded case draws different numbers.
    /// </summary>
    protected Random random;
    /// <summary>
    /// getEmptyBoard fills every position first, so lookups by position are expected to find a key.
    /// Filled cells hold a role on the A side or a location on the B side. Event calls reassign
    /// this field from each role's return value, so any reference to the old dictionary goes stale.
    /// </summary>
    protected Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> board = new Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>();
    protected System.Collections.Generic.HashSet<int> override_role_occured = new System.Collections.Generic.HashSet<int>();

    #region constructors

    /// <summary>
    /// Used by the generation constructors. It leaves the board empty until createBoardAndStart
    /// fills it.
    /// </summary>
    private Case(Vector2Int _board_size, float _diff, CaseRatioBuilderData _ratio_data)
    {
        board_size = _board_size;
        random = RandomExtensions.freshRandom();
        difficulity_01 = _diff;
        ratio_builder_data = _ratio_data;
    }

    /// <summary>
    /// Takes the board size from the lead and keeps the lead for getQuirksAndClues and clue
    /// lookups.
    /// </summary>
    protected Case(Lead _lead, float _diff, CaseRatioBuilderData _ratio_data)
    {
        board_size = _lead.current_board_size;
        random = RandomExtensions.freshRandom();
        difficulity_01 = _diff;
        ratio_builder_data = _ratio_data;
        current_lead = _lead.maybe();
    }

    /// <summary>
    /// Base for the preset-board constructors. Suspects become empty roles built from the role
    /// types, and quirks are created as not completed (false). The board and ratios are left for
    /// the chaining constructor to set.
    /// </summary>
    private Case(Vector2Int _board_size, List<Roles> _suspect_list, Maybe<int> _tutorial, List<CaseQuirks> _case_quirks)
    {
        tutorial_level = _tutorial;

        board_size = _board_size;
        random = RandomExtensions.freshRandom();

        began = false;
        case_solved = false;

        difficulity_01 = 0f;
        
        suspect_list = _suspect_list.Select(_r => CaseHelper.createEmptyRole(_r)).toHashSet();
        active_quirks = _case_quirks.Select(_q => CaseQuirkHelper.createQuirk(_q, false)).ToList();
        // orderedQuirks reads active_quirks, so it must run after the assignment above.
        quirk_markers = orderedQuirks(_q => _q.is_marker_quirk).Select(_q => _q.quirk_type).toListSafe();
    }
    /// <summary>
    /// Starts the editor with an empty ratio and an empty board of the given size. The board and
    /// suspects are filled later by setBoardFromLevelEditor and setSuspectListFromLevelEditor.
    /// </summary>
    protected Case(LevelEditorManager _manager, Vector2Int _board_size)
    {
        tutorial_level = new Maybe<int>();

        board_size = _board_size;
        random = RandomExtensions.freshRandom();

        began = false;
        case_solved = false;

        difficulity_01 = 0f;

        classification_ratio = CaseHelper.getEmptyRatio();
        board = CaseHelper.getEmptyBoard(_board_size);

        suspect_list = new HashSet<RoleData>();
        active_quirks = new List<CaseQuirkData>();
        quirk_markers = new List<CaseQuirks>();
    }

    /// <summary>
    /// Turns an editor case into a fresh, unstarted playable case. Suspects, quirks and markers are
    /// copied, and each board cell is rebuilt by a toSave/fromSave round trip using this case's
    /// random, so the new case gets its own role and location objects.
    /// </summary>
    protected Case(Case _editor_case)
    {
        tutorial_level = new Maybe<int>();

        board_size = _editor_case.board_size;
        random = RandomExtensions.freshRandom();

        began = false;
        case_solved = false;

        difficulity_01 = 0f;

        suspect_list = _editor_case.suspect_list.copy();
        active_quirks = _editor_case.active_quirks.copy();
        quirk_markers = _editor_case.quirk_markers.copy();

        // pregameSnap throws if the editor case has begun, so the source must not be started.
        CaseSnapshot editor_snapshot = _editor_case.pregameSnap();
        board = CaseHelper.getEmptyBoard(board_size);
        foreach(KeyValuePair<Vector2Int, Maybe<Either<RoleData, LocationData>>> _pos in editor_snapshot.board)
        {
            if(!_pos.Value.is_some) { continue; }
            //it should not be able to have any invalid options
            if(_pos.Value.value.is_a) 
            {
                board[_pos.Key] = CaseHelper.fromSave(_pos.Value.value.maybe_a.value.toSave(), random).toEitherA<RoleData, LocationData>().maybe();
                
                // A role placed with a disguise in the editor is forced to stay disguised in play.
                if(board[_pos.Key].value.maybe_a.value.getDisguise().is_some)
                {
                    board[_pos.Key].value.maybe_a.value.setForcedDisguised(true);
                }
            } 
            else if(_pos.Value.value.is_b) 
            {
                board[_pos.Key] = CaseHelper.fromSave(_pos.Value.value.maybe_b.value.toSave(), random).toEitherB<RoleData, LocationData>().maybe();
            }
        }

        // The ratio is recounted from the rebuilt board. The public ratio shares the same
        // dictionary instance.
        classification_ratio = CaseHelper.getOnBoardRatio(board, true);
        public_classification_ratio = classification_ratio;
    }

    public Case(CaseBuildData _case_data) : this(_case_data.board_size, _case_data.difficulty_01, _case_data.ratio_builder_data)
    { }
    /// <summary>
    /// A value of -1 means no forced count. For example, new Case(size, 0.5f) builds
    /// CaseRatioBuilderData(-1, -1, -1, -1, -1).
    /// </summary>
    public Case(Vector2Int _board_size, float _difficulty_01, int _forced_address_size = -1, int _forced_innocents = -1,
                                int _forced_meddlers = -1, int _forced_underlings = -1, int _forced_traitors = -1, bool _remove_extra_suspects = false)
        : this(_board_size, _difficulty_01, new CaseRatioBuilderData(_forced_address_size, _forced_innocents, _forced_meddlers,
                                                                                                _forced_underlings, _forced_traitors)) 
    {  }

    /// <summary>
    /// Restores a saved case. Suspects are rebuilt off-board with address -1 and position (-1, -1).
    /// Board roles get setCaseRef(this) after fromSave, and locations get their saved disguise,
    /// keyed by location_type. has_investigated is set so a resumed case cannot earn
    /// DECISIVE_DETECTIVE.
    /// </summary>
    public Case(CaseSave _save, Maybe<Lead> _current_lead)
    {
        tutorial_level = _save.tutorial_level.is_some ? _save.tutorial_level.value.maybe() : new Maybe<int>();
        if(tutorial_level.is_some)
        {
            GameHandler.State.tutorial_case = (_save.case_type, tutorial_level.value).maybe();
        }

        current_lead = _current_lead;

        random = RandomExtensions.freshRandom();

        board_size = _save.board_size;

        began = _save.began;
        difficulity_01 = _save.difficulty_01;
        case_solved = _save.case_solved;

        classification_ratio = _save.classification_ratio.toDictionary();
        public_classification_ratio = _save.public_classification_ratio.toDictionary();

        // A quirk is restored as completed when its type appears in completed_quirks.
        active_quirks = _save.active_case_quirks.Select(_q => CaseQuirkHelper.createQuirk(_q, _save.completed_quirks.Contains(_q))).ToList();
        quirk_markers = orderedQuirks(_q => _q.is_marker_quirk).Select(_q => _q.quirk_type).toListSafe();

        suspect_list = _save.suspect_list.Select(_r => CaseHelper.createRole(_r, -1, new Vector2Int(-1, -1), random, new Maybe<RoleData>())).toHashSet();
        board = CaseHelper.getEmptyBoard(board_size);
        for (int i = 0; i < _save.board_roles.Count; i++)
        {
            RoleSave _role_save = _save.board_roles[i];
            RoleData _rd = CaseHelper.fromSave(_role_save, random);
            _rd.setCaseRef(this);
            // Roles are placed by info.board_position, and locations below by their saved tuple.
            // Any cell not named in the save stays empty.
            board[_role_save.info.board_position] = _rd.toEitherA<RoleData, LocationData>().maybe();
        }

        foreach (LocationDataSave _location_save in _save.board_locations)
        {
            LocationData _ld = CaseHelper.fromSave(_location_save, random);
            if(_save.location_disguises.ContainsKey(_ld.location_type))
            {
                _ld.setDisguiseFromSave(_save.location_disguises[_ld.location_type]);
            }
            board[new Vector2Int(_location_save.board_position.Item1, _location_save.board_position.Item2)] = _ld.toEitherB<RoleData, LocationData>().maybe();
        }

        // A saved displayed list exists only when it had diverged (see toSave), so the changed
        // flag is restored as true.
        if(_save.visual_suspect_list.is_some)
        {
            visual_suspect_list = _save.visual_suspect_list.value.Select(_r => CaseHelper.createRole(_r, -1, new Vector2Int(-1, -1), random, new Maybe<RoleData>())).toHashSet();
            visual_suspect_list_changed = true;
        }
        else
        {
            // With no visual quirks, the board check inside still runs, but checkAddSuspect
            // returns at once because the changed flag is false. The flag is then explicitly
            // reset.
            createVisualSuspectList(true);
            visual_suspect_list_changed = false;
        }

        has_investigated = true;
    }

    /// <summary>
    /// After loading, gives roles implementing ISpecialLoad their onCaseLoaded call in event order.
    /// Every active quirk then gets its own onCaseLoaded with the board and random.
    /// </summary>
    protected void onCaseLoadEnd()
    {
        callRoleFunction<ISpecialLoad>(CaseHelper.getOrderdRolesForEventCalls(board),
                                                                        (_sl, _b) => _sl.onCaseLoaded(_b));
        active_quirks.ForEach(_q => _q.onCaseLoaded(this, board, random));
    }

    /// <summary>
    /// Uses the caller's ratio as given rather than counting the board. Each role and location is
    /// placed at its own position, so a later item at the same position overwrites an earlier one.
    /// </summary>
    public Case(Vector2Int _board_size, List<Roles> _suspect_list, List<RoleData> _board_roles, 
                    List<LocationData> _board_locations, Maybe<int> _tutorial, Dictionary<RoleClassifications, int> _forced_ratio)
                : this(_board_size, _suspect_list, _tutorial, new List<CaseQuirks>())
    {
        classification_ratio = _forced_ratio;
        public_classification_ratio = classification_ratio;

        //should have all prisoners and officers at this point
        board = CaseHelper.getEmptyBoard(board_size);
        foreach(RoleData _rd in _board_roles)
        {
            board[_rd.getBoardPosition()] = _rd.toEitherA<RoleData, LocationData>().maybe();
        }
        foreach(LocationData _ld in _board_locations)
        {
            board[_ld.getBoardPosition()] = _ld.toEitherB<RoleData, LocationData>().maybe();
        }
    }
    /// <summary>
    /// Counts each placed role's classification; locations are not counted. For example, three
    /// innocent roles and one traitor give {INNOCENT: 3, MEDDLER: 0, UNDERLING: 0, TRAITOR: 1}. A
    /// null quirk list becomes an empty one.
    /// </summary>
    public Case(Vector2Int _board_size, List<Roles> _suspect_list, List<RoleData> _board_roles,
                List<LocationData> _board_locations, Maybe<int> _tutorial, List<CaseQuirks> _case_quirks = null)
        : this(_board_size, _suspect_list, _tutorial, _case_quirks == null ? new List<CaseQuirks>() : _case_quirks)
    {
        classification_ratio = new Dictionary<RoleClassifications, int>
        {
            {RoleClassifications.INNOCENT, 0},
            {RoleClassifications.MEDDLER, 0},
            {RoleClassifications.UNDERLING, 0},
            {RoleClassifications.TRAITOR, 0}
        };
        
        board = CaseHelper.getEmptyBoard(board_size);
        foreach(RoleData _rd in _board_roles)
        {
            board[_rd.getBoardPosition()] = _rd.toEitherA<RoleData, LocationData>().maybe();
            classification_ratio[CaseHelper.getClassificationFromRoleType(_rd.role)] += 1;
        }

        public_classification_ratio = classification_ratio;

        foreach(LocationData _ld in _board_locations)
        {
            board[_ld.getBoardPosition()] = _ld.toEitherB<RoleData, LocationData>().maybe();
        }
    }

    /// <summary>
    /// Delegates with an empty forced-role list.
    /// </summary>
    protected void createBoardAndStart(List<Roles> _available_roles, List<CaseQuirks> _quirks)
    {
        createBoardAndStart(_available_roles, new List<Roles>(), _quirks);
    }

    /// <summary>
    /// Turns each quirk into a QuirkClue and each forced role into a ROLE_SUSPECTED RoleClue. The
    /// factory gets an empty prime suspect set of type NONE.
    /// </summary>
    protected void createBoardAndStart(List<Roles> _available_roles, List<Roles> _forced, List<CaseQuirks> _quirks)
    {
        List<Clue> _clues = _quirks.Aggregate(new List<Clue>(), (_a, _q) => _a.add(new QuirkClue(false, _q), 1));
        _clues.AddRange(_forced.Aggregate(new List<Clue>(), (_a, _fr) => _a.add(new RoleClue(false, _fr, ClueTypes.ROLE_SUSPECTED), 1)));

        // suspect_list must be set before the next two calls, because createVisualSuspectList
        // copies it and onRoundStart passes it to every role and location.
        suspect_list = populateBoard(createBoardFactory(difficulity_01, _available_roles,
                                                                    _clues,
                                                                    new RoleSetInfoStruct("", "", new List<Roles>(),
                                                                                                                 RoleSetsGraph.SetsType.NONE),
                                                                    ratio_builder_data, random));

        createVisualSuspectList();
        onRoundStart();
    }

    protected void createBoardAndStart(Lead _lead, CaseRatioBuilderData _ratio_builder)
    {
        suspect_list = populateBoard(createBoardFactory(_lead, _ratio_builder, random));
        createVisualSuspectList();
        onRoundStart();
    }
    /// <summary>
    /// For hand-built boards: builds the displayed list, then calls onRoundCreated on each role in
    /// event order. Each role is looked up again by its position, then onRoundStart runs.
    /// </summary>
    protected void startFromPresetBoard()
    {
        createVisualSuspectList();
        CaseHelper.getOrderdRolesForEventCalls(board).Select(_e => _e.getBoardPosition()).ToList()
                                                                                        .ForEach(_r => board[_r].value.maybe_a.value.onRoundCreated(this));
        onRoundStart();
    }
    /// <summary>
    /// If any visual-suspect quirks are active, starts from a copy of suspect_list and lets each
    /// quirk transform it in execution_order. The changed flag is set and the board scan is forced.
    /// Otherwise the displayed list is the same set as suspect_list.
    /// </summary>
    protected void createVisualSuspectList(bool _check_board = false)
    {
        List<CaseQuirkData> _ordered = orderedQuirks(_q => _q.is_visual_suspect_list_quirk);
        if(_ordered.Count > 0)            
        {
            visual_suspect_list = suspect_list.copy();
            visual_suspect_list_changed = true;
            _check_board = true;

            foreach (CaseQuirkData _q in _ordered)
            {
                visual_suspect_list = _q.onVisualSuspectListCreation(visual_suspect_list, suspect_list, random);
            }
        }
        else
        {
            visual_suspect_list = suspect_list;
            visual_suspect_list_changed = false;
        }

        // Adds roles the player has already uncovered: an arrested role contributes reveal_as, and
        // an investigated, unobscured role contributes its visual role. Example: an arrested role
        // that reveals as a role missing from the displayed list gets that role added.
        if(_check_board)
        {
            foreach (KeyValuePair<Vector2Int, Maybe<Either<RoleData, LocationData>>> _pos in board)
            {
                if (!_pos.Value.is_some || !_pos.Value.value.is_a) { continue; }

                RoleData _r = _pos.Value.value.maybe_a.value;
                if (_r.getIsArrested()) { checkAddSuspect(_r.reveal_as); }
                else if(_r.getIsInvestigated() && !_r.getIsObscured()) { checkAddSuspect(_r.getVisualRole().role); }
            }
        }
    }

    #endregion

    #region public functions

    /// <summary>
    /// A location that is not on the board logs an error and returns an unchanged snapshot. The
    /// location acts on the board in place; its return value is not reassigned.
    /// </summary>
    public virtual CaseSnapshot useLocationAbility(LocationTypes _location, List<AbilityData> _data)
    {
        Dictionary<LocationTypes, LocationData> _locations = CaseHelper.getLocationsInPlay(board);
        if(!_locations.ContainsKey(_location))
        {
            UnityEngine.Debug.LogError($"Trying to use ability of a not in play location! {_location}!");
            return snapshot();
        }

        _locations[_location].useAbility(this, board, getPayload(), _data);
        return snapshot();
    }

    /// <summary>
    /// Each role implementing IChangeAbilityTargets may rewrite the ability data in event order,
    /// each seeing the previous role's output. Every role's onSpecialAbilityUsed then returns the
    /// next board, and the ability stat is raised by one.
    /// </summary>
    public virtual CaseSnapshot useSpecialAbility(int _ability_user_address, List<AbilityData> _data)
    {
        List<RoleData> _ordered_roles = CaseHelper.getOrderdRolesForEventCalls(board);

        _data = _ordered_roles.Aggregate(_data, (_a, _r) => (_r is IChangeAbilityTargets _cat) ? _cat.changeAbilityData(this, board, _a, _ability_user_address) : _a);

        for (int i = 0; i < _ordered_roles.Count; i++) { board = _ordered_roles[i].onSpecialAbilityUsed(board, getPayload(), _ability_user_address, _data); }

        SteamHelper.addToStats(AchiementStats.ABILITIES, 1);
        // ONE_FOR_THE_TEAM is tried when the ability user is dead after the calls. The user's
        // address must be a key of the in-play roles for this lookup.
        if(SteamHelper.shouldCheckFor(Achiements.ONE_FOR_THE_TEAM) && CaseHelper.getRolesInPlay(board)[_ability_user_address].getIsDead())
        {
            SteamHelper.tryAchieve(Achiements.ONE_FOR_THE_TEAM);
        }

        return snapshot();
    }

    /// <summary>
    /// Same flow as useSpecialAbility, but the rewritten values are the target addresses, passed
    /// through each IChangeAbilityTargets role in turn.
    /// </summary>
    public virtual CaseSnapshot useAbility(int _ability_user_address, List<int> _target_addresses)
    {
        List<RoleData> _ordered_roles = CaseHelper.getOrderdRolesForEventCalls(board);

        _target_addresses = _ordered_roles.Aggregate(_target_addresses, (_a, _r) => (_r is IChangeAbilityTargets _cat) ? _cat.changeAbilityTargets(this, board, _a, _ability_user_address) : _a);

        for (int i = 0; i < _ordered_roles.Count; i++) { board = _ordered_roles[i].onAbilityUsed(board, getPayload(), _ability_user_address, _target_addresses); }

        SteamHelper.addToStats(AchiementStats.ABILITIES, 1);
        if (SteamHelper.shouldCheckFor(Achiements.ONE_FOR_THE_TEAM) && CaseHelper.getRolesInPlay(board)[_ability_user_address].getIsDead())
        {
            SteamHelper.tryAchieve(Achiements.ONE_FOR_THE_TEAM);
        }

        return snapshot();
    }

    /// <summary>
    /// Roles react first, then investigate quirks run, then the subclass hook runs. The hook
    /// receives the ordered list captured before the role calls.
    /// </summary>
    public virtual CaseSnapshot investigateAddress(int _address)
    {
        List<RoleData> _ordered_roles = CaseHelper.getOrderdRolesForEventCalls(board);

        for (int i = 0; i < _ordered_roles.Count; i++) { board = _ordered_roles[i].onInvestigation(board, getPayload(), _address); }

        foreach (CaseQuirkData _q in orderedQuirks(_q => _q.is_investigate_quirk))
        {
            _q.onInvestigate(this, board, _address, random);
        }

        onInvestigate(_address, _ordered_roles);

        RoleData _rd = CaseHelper.getRolesInPlay(board)[_address];
        // The role is read from the board only after all calls, so it reflects whatever the roles
        // and quirks changed.
        if(visual_suspect_list_changed && _rd.getIsInvestigated() && !_rd.getIsObscured()) { checkAddSuspect(_rd.getVisualRole().role); }

        // The investigation stat counts only when the role actually ended up investigated, while
        // has_investigated is set regardless.
        if(_rd.getIsInvestigated()) { SteamHelper.addToStats(AchiementStats.INVESTIGATIONS, 1); }
        has_investigated = true;

        return snapshot();
    }

    /// <summary>
    /// Default does nothing; subclasses add case-specific investigation effects.
    /// </summary>
    protected virtual void onInvestigate(int _address, List<RoleData> _ordered_roles_for_event_calls) { }

    public virtual CaseSnapshot arrestAddress(int _address)
    {
        int _highest_address = CaseHelper.getRolesInPlay(board).Keys.OrderByDescending(x => x).First();
        List<RoleData> _ordered_roles = CaseHelper.getOrderdRolesForEventCalls(board);

        // Each role's onArrest returns the next board. Arrest quirks and the subclass hook then
        // receive the role read from that final board.
        for (int i = 0; i < _ordered_roles.Count; i++) { board = _ordered_roles[i].onArrest(board, getPayload(), _address); }

        RoleData _rd = CaseHelper.getRolesInPlay(board)[_address];

        foreach (CaseQuirkData _q in orderedQuirks(_q => _q.is_arrest_quirk))
        {
            _q.onArrest(this, board, _rd, random);
        }
        onArrest(_rd, _ordered_roles);

        // Only a role that actually ended up arrested feeds the displayed list and the arrest
        // stat.
        if (visual_suspect_list_changed && _rd.getIsArrested()) { checkAddSuspect(_rd.reveal_as); }
        if (_rd.getIsArrested()) { SteamHelper.addToStats(AchiementStats.ARRESTS, 1); }

        return snapshot();
    }

    public CaseSnapshot killAddress(int _address, RoleData _killer) => killAddress(_address, _killer.maybe());
    /// <summary>
    /// Widens a maybe-typed killer of any RoleData subtype into Maybe&lt;RoleData&gt; for the main
    /// overload.
    /// </summary>
    public CaseSnapshot killAddress<T>(int _address, Maybe<T> _killer) where T : RoleData => killAddress(_address, _killer.fmap(_k => (RoleData)_k));
    /// <summary>
    /// Finds the target among the ordered roles by address. If no role is found, it logs and
    /// returns an unchanged snapshot.
    /// </summary>
    public virtual CaseSnapshot killAddress(int _address, Maybe<RoleData> _killer)
    {
        List<RoleData> _ordered_roles = CaseHelper.getOrderdRolesForEventCalls(board);

        RoleData _prev_rd = _ordered_roles.Find(_r => _r.getAddress() == _address);
        if (_prev_rd == null)
        {
            UnityEngine.Debug.LogError($"Could not find any role to kill at the given address {_address}");
            return snapshot();
        }
        // True when the role was alive before the kill calls. Kill quirks receive this value
        // together with the role object found before the calls.
        bool _was_dead = !_prev_rd.getIsDead();

        for (int i = 0; i < _ordered_roles.Count; i++) 
        { board = _ordered_roles[i].onKill(board, getPayload(), _address, _killer); }

        foreach (CaseQuirkData _q in orderedQuirks(_q => _q.is_kill_quirk))
        {
            _q.onKill(this, _prev_rd, _was_dead, random);
        }

        // Counts a death only when the role went from alive to dead during this call, so killing
        // an already dead role adds nothing.
        if(_was_dead && _prev_rd.getIsDead()) { SteamHelper.addToStats(AchiementStats.DEATHS, 1); }

        return snapshot();
    }

    /// <summary>
    /// Each role is told about the location with its own copy of the suspect list. The roles'
    /// return values are not assigned back to board here.
    /// </summary>
    public virtual CaseSnapshot triggerLocation(LocationData _location) 
    {
        foreach (RoleData _role in CaseHelper.getOrderdRolesForEventCalls(board))
        {
            _role.onLocationTriggered(board, getPayload(), suspect_list.ToList(), _location);
        }
        return snapshot();
    }

    /// <summary>
    /// Roles react in event order, then achievements are checked against the final board.
    /// </summary>
    public virtual CaseSnapshot onCaseOver(bool _won)
    {
        List<RoleData> _ordered_roles = CaseHelper.getOrderdRolesForEventCalls(board);

        for (int i = 0; i < _ordered_roles.Count; i++) { board = _ordered_roles[i].onCaseOver(board, getPayload(), _won); }

        checkForAchievements(_won);
        return snapshot();
    }
    /// <summary>
    /// Only wins count. GOOD_ENDING needs no role arrested or dead, and BAD_ENDING needs every role
    /// removed. For example, with six roles, zero removed grants GOOD_ENDING and six removed grants
    /// BAD_ENDING.
    /// </summary>
    protected virtual void checkForAchievements(bool _won)
    {
        if (!_won) { return; }

        if (!has_investigated) { SteamHelper.tryAchieve(Achiements.DECISIVE_DETECTIVE); }
        if (!SteamHelper.shouldCheckFor(Achiements.GOOD_ENDING, Achiements.BAD_ENDING, Achiements.SELF_RELIANT)) { return; }

        Dictionary<int, RoleData> _on_board = CaseHelper.getRolesInPlay(board);

        if (SteamHelper.shouldCheckFor(Achiements.GOOD_ENDING, Achiements.BAD_ENDING))
        {
            int _removed = _on_board.Count(_r => _r.Value.getIsArrested() || _r.Value.getIsDead());
            if (_removed == 0) { SteamHelper.tryAchieve(Achiements.GOOD_ENDING); }
            if (_removed == _on_board.Count) { SteamHelper.tryAchieve(Achiements.BAD_ENDING); }
        }
        
        if(SteamHelper.shouldCheckFor(Achiements.SELF_RELIANT))
        {
            // SELF_RELIANT needs at least one role with an ability, and no ability-holding role
            // may have exhausted it.
            if(_on_board.Any(_r => _r.Value.getHasAnyAbility())
            && _on_board.All(_r => !_r.Value.getHasAnyAbility() || !_r.Value.getIsAbilityExhausted()))
            {
                SteamHelper.tryAchieve(Achiements.SELF_RELIANT);
            }
        }
    }

    /// <summary>
    /// Starts from the subclass's region stats and tallies each in-play role. The role type is used
    /// for investigated, arrested, died and ability used, and the true alignment for the arrest and
    /// death splits.
    /// </summary>
    public GameStats.CaseStats getCaseStats()
    {
        GameStats.CaseStats _stats = setRegionStats();

        foreach(KeyValuePair<int, RoleData> _kv in CaseHelper.getRolesInPlay(board))
        {
            if(_kv.Value.getIsInvestigated()) { _stats.investigated.increaseOrCreate(_kv.Value.role, 1); }
            if(_kv.Value.getIsArrested()) 
            { 
                _stats.arrested.increaseOrCreate(_kv.Value.role, 1);
                _stats.arrested_align.increaseOrCreate(_kv.Value.getTrueAlignment(), 1);
            }
            if(_kv.Value.getIsDead()) 
            { 
                _stats.died.increaseOrCreate(_kv.Value.role, 1);
                _stats.died_align.increaseOrCreate(_kv.Value.getTrueAlignment(), 1);  
            }

            if(_kv.Value.getHasAnyAbility() && _kv.Value.getIsAbilityExhausted()) { _stats.ability_used.increaseOrCreate(_kv.Value.role, 1); }

            Maybe<RoleData> _disguise = _kv.Value.getDisguise();
            // An exhausted ability on a disguise is counted under the disguise's role type,
            // separately from the wearer.
            if(_disguise.is_some && _disguise.value.getHasAnyAbility() && _disguise.value.getIsAbilityExhausted()) { _stats.ability_used.increaseOrCreate(_disguise.value.role, 1); }
        }

        return _stats;
    }
    #endregion
    #region protected functions

    protected abstract GameStats.CaseStats setRegionStats();

    public abstract CaseActionPayload getPayload();

    protected abstract void onArrest(RoleData _arrested_role, List<RoleData> _ordered_roles_for_event_calls);
    /// <summary>
    /// Recomputes case_solved before building, so the snapshot and later checks see the current
    /// outcome. The value can return to false if the board changes.
    /// </summary>
    protected CaseSnapshot snapshot()
    {
        case_solved = hasSolvedCase();
        return generateSnapshot();
    }
    /// <summary>
    /// Skips the snapshot quirks; it is used for editor and pregame views.
    /// </summary>
    protected CaseSnapshot silentSnapshot()
    {
        case_solved = hasSolvedCase();
        return generateSnapshot(true);
    }
    protected abstract CaseSnapshot generateCaseSnapshot(bool _silent = false);

    private CaseSnapshot generateSnapshot(bool _silent = false)
    {
        if(_silent) { return generateCaseSnapshot(_silent); }
        
        CaseSnapshot _snapshot = generateCaseSnapshot(_silent);

        // Snapshot quirks may replace the snapshot, each working on the previous quirk's result in
        // execution_order.
        foreach (CaseQuirkData _q in orderedQuirks(_q => _q.is_snapshot_quirk))
        {
            _snapshot = _q.onSnapshot(this, _snapshot, random);
        }

        return _snapshot;
    }

    public bool checkForSolvedCase() { return case_solved || hasSolvedCase(); }
    /// <summary>
    /// Solved when every role whose true alignment is EVIL is arrested or dead. With no evil roles
    /// in play, All returns true, so such a board counts as solved at once.
    /// </summary>
    protected bool hasSolvedCase() => CaseHelper.getRolesInPlay(board).Select(_kv => _kv.Value).Where(_role => _role.getTrueAlignment() == Alignments.EVIL)
                                                                                                    .All(_e => _e.getIsArrested() || _e.getIsDead());

    /// <summary>
    /// Can run only once. The returned snapshot also refreshes case_solved.
    /// </summary>
    public CaseSnapshot begin() 
    {
        if(began) { throw new System.Exception("Case has already began!"); }
        began = true;
        return snapshot(); 
    }

    /// <summary>
    /// A save that has already begun just snapshots instead of throwing.
    /// </summary>
    public CaseSnapshot beginFromSave()
    {
        if (began) { return snapshot(); }
        return begin();
    }

    /// <summary>
    /// Takes the board, true ratio and public ratio from the factory and returns its suspect list
    /// for the caller to store.
    /// </summary>
    protected HashSet<RoleData> populateBoard(LeadBoardFactory _factory)
    {
        board = _factory.board;
        classification_ratio = _factory.ratio;
        public_classification_ratio = _factory.visual_ratio;
        return _factory.suspect_list;
    }

    protected LeadBoardFactory createBoardFactory(Lead _lead, CaseRatioBuilderData _ratio_builder, Random _rng)
    {
        return createBoardFactory(_lead.case_difficulty, _lead.lead_roles, _lead.clues, _lead.prime_suspect_set, _ratio_builder, _rng);
    }
    /// <summary>
    /// Virtual so a subclass can supply its own factory configuration.
    /// </summary>
    protected virtual LeadBoardFactory createBoardFactory(float _diff, List<Roles> _available, List<Clue> _clues, RoleSetInfoStruct _prime, 
                                                                                                        CaseRatioBuilderData _ratio_builder, Random _rng)
    {
        return new LeadBoardFactory(_diff, _available, _clues, _prime, this, _ratio_builder, _rng);
    }

    /// <summary>
    /// Replaces the quirks, rebuilds the markers, and returns orderedQuirks bound to this case, so
    /// the caller can filter the new quirks in execution order.
    /// </summary>
    public Func<Func<CaseQuirkData, bool>, List<CaseQuirkData>> setQuirkDataAndOrder(List<CaseQuirkData> _active_quirks)
    {
        active_quirks = _active_quirks;
        quirk_markers = orderedQuirks(_q => _q.is_marker_quirk).Select(_q => _q.quirk_type).ToList();

        return orderedQuirks;
    }
    /// <summary>
    /// Three passes, each returning the next board: locations awake, then roles start, then
    /// locations start. The order lists are captured once at the top, so changes made during the
    /// passes do not reorder them.
    /// </summary>
    protected void onRoundStart()
    {
        List<RoleData> _ordered_roles = CaseHelper.getOrderdRolesForEventCalls(board);
        List<LocationData> _locations = CaseHelper.getOrderdLocationsForEventCalls(board);

        for(int i = 0; i < _locations.Count; i++) 
        { board = _locations[i].onRoundAwake(board, getPayload(), suspect_list.ToList()); }

        for (int i = 0; i < _ordered_roles.Count; i++) 
        { board = _ordered_roles[i].onRoundStarted(board, getPayload(), suspect_list.ToList()); }

        for (int i = 0; i < _locations.Count; i++) 
        { board = _locations[i].onRoundStarted(board, getPayload(), suspect_list.ToList()); }
    }

    #endregion

    /// <summary>
    /// The displayed list is saved only when it differs from the suspect list, which matches the
    /// save constructor's check.
    /// </summary>
    public CaseSave toSave()
    {
        CaseSave _save = new CaseSave(case_type,
                                                board_size,
                                                began,
                                                difficulity_01,
                                                case_solved,
                                                active_quirks,
                                                classification_ratio,
                                                public_classification_ratio,
                                                suspect_list,
                                                visual_suspect_list_changed ? visual_suspect_list.maybe<HashSet<RoleData>>() : new Maybe<HashSet<RoleData>>(),
                                                board,
                                                tutorial_level,
                                                getUniqueSaveData());
        return _save;
    }

    protected abstract string getUniqueSaveData();

    #region levelEditorFunctions

    public abstract CaseType case_type { get; }
    /// <summary>
    /// Allowed only before begin, so editor previews cannot read a live game.
    /// </summary>
    public CaseSnapshot pregameSnap()
    {
        if(began) { throw new ArgumentException("Getting a pregame snapshot after the case has began is not allowed!"); }
        return silentSnapshot();
    }
    public CaseSnapshot solvedGameSnap()
    {
        if (!solvedSnapAllowed()) { throw new ArgumentException("Getting a solved game snapshot before the case is solved is not allowed!"); }
        return silentSnapshot();
    }
    /// <summary>
    /// Subclasses may relax or tighten when a solved snapshot may be taken.
    /// </summary>
    protected virtual bool solvedSnapAllowed() => case_solved;

    /// <summary>
    /// Matches by role type only, adding an empty role when the type is missing. Nothing is added
    /// while the displayed list is still the same set as suspect_list.
    /// </summary>
    public void checkAddSuspect(Roles _role)
    {
        if (!visual_suspect_list_changed || getVisualSuspectList().Contains(_role)) { return; }
        visual_suspect_list.Add(CaseHelper.createEmptyRole(_role));
    }

    public HashSet<Roles> getSuspectList() => suspect_list.Select(_rd => _rd.role).toHashSet();

    public HashSet<Roles> getVisualSuspectList() => visual_suspect_list.Select(_rd => _rd.role).toHashSet();

    /// <summary>
    /// Sets the changed flag even if nothing matched. That detaches the displayed list from
    /// suspect_list, so later checkAddSuspect calls take effect.
    /// </summary>
    public void removeFromVisualSuspectList(Func<Roles, bool> _remove_condition)
    {
        visual_suspect_list = visual_suspect_list.Where(_s => !_remove_condition(_s.role)).toHashSet();
        visual_suspect_list_changed = true;
    }

    /// <summary>
    /// Collects the location type of each filled cell on the B side.
    /// </summary>
    public HashSet<LocationTypes> getLocations() => board.Where(_bp => _bp.Value.is_some && !_bp.Value.value.is_a).Select(_ld => _ld.Value.value.maybe_b.value.location_type).toHashSet();

    protected int callReputationRoleFunction(int _starting) => callReputationRoleFunction(_starting, CaseHelper.getOrderdRolesForEventCalls(board));

    /// <summary>
    /// Pipes the reputation value through each role implementing IChangeReputation in event order.
    /// A role without the interface but disguised as one that has it uses the disguise. For
    /// example, a start of 10 changed to 12 by the first role reaches the next role as 12.
    /// </summary>
    protected int callReputationRoleFunction(int _starting, List<RoleData> _ordered_roles)
    {
        for (int i = 0; i < _ordered_roles.Count; i++)
        {
            if (_ordered_roles[i] is IChangeReputation _cr)
            {
                _starting = _cr.checkReputationChange(board, getPayload(), _starting);
            }
            else if(_ordered_roles[i].getIsDisguised() && _ordered_roles[i].getDisguise().value is IChangeReputation _disgui)
            {
                _starting = _disgui.checkReputationChange(board, getPayload(), _starting);
            }
        }

        return _starting;
    }
    /// <summary>
    /// Tells each ICareAboutReputation role the new reputation value, in event order.
    /// </summary>
    protected void callRoleOnReputationChangeCallback(int _reputation)
    {
        callRoleFunction<ICareAboutReputation>(CaseHelper.getOrderdRolesForEventCalls(board), 
                                                                        (_r, _b) => _r.onReputationChange(_b, getPayload(), _reputation));
    }

    public CaseSnapshot DEBUGsilentSnapshot() => silentSnapshot();

    protected List<LocationData> orderedLocations(Func<LocationData, bool> _filter)
            => CaseHelper.getOrderdLocationsForEventCalls(board).Where(_filter).ToList();
    /// <summary>
    /// OrderBy is stable, so quirks with equal execution_order keep their order in active_quirks.
    /// </summary>
    protected List<CaseQuirkData> orderedQuirks(Func<CaseQuirkData, bool> _filter) 
            => active_quirks.Where(_filter).OrderBy(_q => _q.execution_order).ToList();

    /// <summary>
    /// A null manager leaves everything unchanged. The given board is stored as is, the ratio is
    /// recounted from its roles and then adjusted by _ratio_mod, and the public ratio gets a
    /// separate copy.
    /// </summary>
    public void setBoardFromLevelEditor(LevelEditorManager _manager, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, Dictionary<RoleClassifications, int> _ratio_mod)
    {
        if(_manager == null) { return; }

        board = _board;
        Dictionary<int, RoleData> _rd = CaseHelper.getRolesInPlay(board);
        classification_ratio = CaseHelper.getEmptyRatio();
        foreach (KeyValuePair<int, RoleData> _ro in _rd)
        {
            classification_ratio[CaseHelper.getClassificationFromRoleType(_ro.Value.role)] += 1;
        }
        classification_ratio.increaseOrCreateRange(_ratio_mod);
        public_classification_ratio = classification_ratio.copy<RoleClassifications, int>();
    }

    /// <summary>
    /// Replaces the suspects with empty roles of the given types. A null manager leaves them
    /// unchanged.
    /// </summary>
    public void setSuspectListFromLevelEditor(LevelEditorManager _manager, List<Roles> _suspect_list)
    {
        if(_manager == null) { return; }

        suspect_list = _suspect_list.Select(_r => CaseHelper.createEmptyRole(_r)).toHashSet();
    }
    #endregion
}
