/*
 * Runs one case scene. Start picks a single case source, builds the case and hands the visual
 * world a bundle of logic callbacks. Each callback forwards a player action to the current case,
 * stores the returned snapshot in last_snap and returns it. The visuals read last_snap back
 * through a getter and call onInteraction, which checks for a case end, saves and updates the
 * tutorial. caseSolveFinish then chooses the next scene once, and checkForSyndicateClue may award
 * a lineup clue after a win.
 */
using GaldeRex;
using GaldeRex.Coroutines;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.Unity;
using GaldeRex.Maybe;
using GaldeRex.Save.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.InputSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Audio;

public class CaseHandler : MonoBehaviour
{
    [SerializeField] RegionsSO regions_data;

    [Header("References")]
    [SerializeField] Visual.GameVisualManager visual_world;
    [SerializeField] RectTransform tutorial_handler_parent;
    [SerializeField] RectTransform clue_obt_parent;
    [SerializeField] PlayerInput player_input;
    [SerializeField] ControllerSupport.CaseControllerSupportHandler controller_support;

    [Header("Prefabs")]
    [SerializeField] Tutorial.TutorialHandler tutorial_handler_prefab;
    [SerializeField] Visual.ClueObtainedMenu clue_obt_menu_prefab;

    /// <summary>
    /// Null until startCase runs, which is why case_type falls back to CLOCK.
    /// </summary>
    Case current_case;
    /// <summary>
    /// Latest snapshot from the case; every calculate method overwrites it, and a rejected action
    /// returns it unchanged.
    /// </summary>
    CaseSnapshot last_snap;

    /// <summary>
    /// Stays empty unless createAndSetUpTutorialHandler runs, so the tutorial methods below are
    /// no-ops in normal cases.
    /// </summary>
    Maybe<Tutorial.TutorialHandler> tutorial = new Maybe<Tutorial.TutorialHandler>();

    /// <summary>
    /// Latched by the first caseSolveFinish call so later calls request no further scene change.
    /// </summary>
    bool moving_on = false;

    public CaseType case_type => current_case != null ? current_case.case_type : CaseType.CLOCK;
    /// <summary>
    /// True only while a tutorial handler exists, its object is active and it reports being in the
    /// tutorial.
    /// </summary>
    public bool in_tutorial => tutorial.is_some && tutorial.value.gameObject.activeSelf && tutorial.value.in_tutorial;
    public bool is_tutorial_level { get; private set; }
    public bool is_quick_case { get; private set; }

    /// <summary>
    /// The branches are tested in order and only the first present source starts a case: tutorial,
    /// level editor, save, lead, quick case, then case to build.
    /// </summary>
    void Start()
    {
        AudioHandler.Atmo.stopAllAtmoAndStart(Atmo.RAIN_WINDOW, 1f);

        if(GameHandler.State.tutorial_case.is_some) {
            is_tutorial_level = true;
            // Tutorial cases start fresh, not from save, with a freshly seeded random.
            startCase(TutorialHelper.createTutorialCase(GameHandler.State.tutorial_case.value.Item1, GameHandler.State.tutorial_case.value.Item2, RandomExtensions.freshRandom()), false);
            GameHandler.StatsData.addDiscoveredRolesAndLocations(current_case.getSuspectList(), current_case.getLocations());
            // A tutorial run records a zero reward with the flag false.
            GameHandler.State.onCaseStart(current_case, new ClockCaseReward(0, 0, false));
            Debug.Log("Starting case from tutorial");
            createAndSetUpTutorialHandler(current_case.case_type, GameHandler.State.tutorial_case.value.Item2);
        } else if(GameHandler.instance.level_editor_case.is_some) {
            Debug.Log("Starting case from level editor");
            startCase(Case.copyCase(GameHandler.instance.level_editor_case.value));
        } else if(GameHandler.State.current_case.is_some) {
            Debug.Log("Starting case from save");
            // Passing true makes startCase call beginFromSave and skip the save in onCaseSetUp;
            // the visuals then restore their saved state and check whether the restored snapshot
            // already ends the case.
            startCase(Save.CaseSave.toCase(GameHandler.State.current_case.value, GameHandler.State.current_lead), true);
            visual_world.setUpVisualSave();
            visual_world.checkCaseEnd(last_snap);

            if(current_case.tutorial_level.is_some)
                GameHandler.instance.setTutorialLevel(current_case.tutorial_level.value);
        } else if(GameHandler.State.current_lead.is_some) {
            Debug.Log("Starting case from Lead");
            startCase(GameHandler.State.current_lead.value.createCase(GameHandler.State));
            GameHandler.StatsData.addDiscoveredRolesAndLocations(current_case.getSuspectList(), current_case.getLocations());
            GameHandler.StatsData.addCaseQuirks(current_case.active_quirks);
            GameHandler.State.onCaseStart(current_case, GameHandler.State.current_lead.value.createCaseReward(GameHandler.State));
            GameHandler.instance.resetCaseBuildData();
        } else if(GameHandler.instance.quick_case.is_some) {
            Debug.Log("Starting quick case");
            is_quick_case = true;
            switch(GameHandler.instance.quick_case.value) {
                case Regions.OFFICE:
                    // Each region's manager is built with the tier stored for that region; an
                    // unlisted region logs an error and falls back to the office manager.
                    var office_lpm = new Leads.OfficeLeadProgressionManager(this.regions_data, GameHandler.MetaData.getTierOfRegion(Regions.OFFICE));
                    startCase(office_lpm.createQuickCase(RandomExtensions.freshRandom()));
                    break;
                case Regions.CASINO:
                    var casino_lpm = new Leads.CasinoLeadProgressionManager(this.regions_data, GameHandler.MetaData.getTierOfRegion(Regions.CASINO));
                    startCase(casino_lpm.createQuickCase(RandomExtensions.freshRandom()));
                    break;
                case Regions.DOCKS:
                    var docks_lpm = new Leads.DocksLeadProgressionManager(this.regions_data, GameHandler.MetaData.getTierOfRegion(Regions.DOCKS));
                    startCase(docks_lpm.createQuickCase(RandomExtensions.freshRandom()));
                    break;
                default:
                    Debug.LogError($"No quick case button set up for region {GameHandler.instance.quick_case.value}!");
                    var lpm = new Leads.OfficeLeadProgressionManager(this.regions_data, GameHandler.MetaData.getTierOfRegion(Regions.OFFICE));
                    startCase(lpm.createQuickCase(RandomExtensions.freshRandom()));
                    break;
            }

			// Quick cases never call onCaseStart, and onCaseSetUp and onInteraction both skip
			// saving for them.
			GameHandler.instance.resetQuickCase();
			GameHandler.StatsData.addDiscoveredRolesAndLocations(current_case.getSuspectList(), current_case.getLocations());
        } else if(GameHandler.instance.case_to_build.is_some) {
            Debug.Log("Starting case case to build");
            startCase(GameHandler.instance.case_to_build.value.buildCase());

            if(GameHandler.instance.case_to_build.value.quirk_added.is_some)
                GameHandler.StatsData.addCaseQuirk(GameHandler.instance.case_to_build.value.quirk_added.value);

            GameHandler.StatsData.addDiscoveredRolesAndLocations(current_case.getSuspectList(), current_case.getLocations());
            GameHandler.State.onCaseStart(current_case, GameHandler.instance.case_to_build.value.case_reward);
            GameHandler.instance.resetCaseBuildData();
        } else
            Debug.LogError("No case to build or saved case was found! Not sure what to do :/");
    }

    /// <summary>
    /// Instantiates the handler under its parent, wires it to the tutorial references, input and
    /// controller selection check, then starts the level; storing it lets forceTutorialSelect and
    /// checkForTutorialStateCheck reach it.
    /// </summary>
    void createAndSetUpTutorialHandler(CaseType _case_type, int _case)
    {
        var th = Instantiate(tutorial_handler_prefab, tutorial_handler_parent);
        th.setUp(visual_world.tutorial_references, player_input, controller_support.checkSelection);
        th.startTutorialLevel(_case_type, _case);

        tutorial = th.maybe();
    }

    public void forceTutorialSelect()
    {
        if(!tutorial.is_some)
            return;

        tutorial.value.forceSelect();
    }

    public void checkForTutorialStateCheck(CaseSnapshot _snap)
    {
        if(!tutorial.is_some)
            return;

        tutorial.value.checkState(_snap);
    }

    void startCase(Case _case, bool _from_save = false)
    {
        current_case = _case;

        // last_snap is set before setUpWorld because it is also passed as the starting snapshot.
        last_snap = _from_save ? _case.beginFromSave() : _case.begin();
        // The getter lambda reads the field on each call, so the visuals get the newest snapshot
        // rather than the one from setup; onCaseSetUp is passed as the completion callback.
        visual_world.setUpWorld(_case, GameHandler.State.current_region, last_snap, is_tutorial_level, logic_calls, () => { return last_snap; }, onInteraction, () => { onCaseSetUp(_from_save); });
        visual_world.setUpCaseReferences(_case);

        // Alternate mode and music are handled after the world is set up.
        checkAltModeCaseStart();

        checkMusic();
    }

    void checkMusic()
    {
        // Docks and casino cases each pick from two tracks; every other case type picks from the
        // four general tracks.
        if(this.current_case.case_type == CaseType.DOCKS)
        {
            AudioHandler.Music.playMusicIfTime(new List<Music>() {
                Music.DCK_A,
                Music.DCK_B },
                RandomExtensions.freshRandom(),
                180f
            );
        } else if(this.current_case.case_type == CaseType.CASINO)
        {
            AudioHandler.Music.playMusicIfTime(new List<Music>() {
                Music.CAS_A,
                Music.CAS_B },
                RandomExtensions.freshRandom(),
                180f
            );
        } else
        {
            AudioHandler.Music.playMusicIfTime(new List<Music>() {
                Music.A_MT,
                Music.B,
                Music.C,
                Music.D},
                RandomExtensions.freshRandom(),
                180f
            );
        }
    }

    /// <summary>
    /// Saves a newly started case once setup completes; restored cases, quick cases and runs with
    /// ignore_save skip it.
    /// </summary>
    void onCaseSetUp(bool _from_save = false)
    {
        if(_from_save || is_quick_case || GameHandler.State.ignore_save)
            return;

        GameHandler.State.current_case = current_case.toSave().maybe();
        GameHandler.instance.saveGame(false, "");
    }

    /// <summary>
    /// A new bundle is built on each read, holding the eight calculate methods in this order.
    /// </summary>
    PureLogicCalls logic_calls => new PureLogicCalls(calculateInteraction, calculateAbility, calculateSpecialAbility, calculateLocationAbility, calculateItemAbility, calculateItemSwap, calculateBoatMovement, calculateFinishCase);

    CaseSnapshot calculateInteraction(Visual.InteractionType _interaction, int _address)
    {
        last_snap = doInteraction(_interaction, _address);

        LogReports.Log($"{_interaction}: {_address}", LogType.Log);

        return last_snap;
    }

    CaseSnapshot calculateAbility(int _address, List<int> _targets)
    {
        last_snap = current_case.useAbility(_address, _targets);

        LogReports.Log($"Ability: {_address} ({_targets.toStringCommaSeperated()})", LogType.Log);

        return last_snap;
    }

    CaseSnapshot calculateSpecialAbility(int _address, List<AbilityData> _data)
    {
        last_snap = current_case.useSpecialAbility(_address, _data);

        LogReports.Log($"Spe Ability: {_address} ({_data.Aggregate("", (_a, _d) => _a + _d.as_debug + ", ")})", LogType.Log);

        return last_snap;
    }

    CaseSnapshot calculateLocationAbility(LocationData _location, List<AbilityData> _data)
    {
        last_snap = current_case.useLocationAbility(_location.location_type, _data);

        LogReports.Log($"Location Ability: {_location.location_type} ({_data.Aggregate("", (_a, _d) => _a + _d.as_debug + ", ")})", LogType.Log);

        return last_snap;
    }

    /// <summary>
    /// Item actions exist only on back-alley cases; other types log an error and return last_snap
    /// without touching the case.
    /// </summary>
    CaseSnapshot calculateItemAbility(Vector2Int _item_slot, List<AbilityData> _data)
    {
        if(!(current_case is BackAlleysCase bac)) {
            Debug.LogError("Trying to use Item in a none-BackAlley case! This is not allowed!");
            return last_snap;
        }

        last_snap = bac.itemAbility(_item_slot, _data);

        return last_snap;
    }

    /// <summary>
    /// Boat movement is only valid in docks cases; otherwise the unchanged snapshot comes back.
    /// </summary>
    CaseSnapshot calculateBoatMovement(Vector2Int _move_target)
    {
        if(!(current_case is DocksCase dc))
        {
            Debug.LogError("Trying to move boat in a none-docks case! This is not allowed!!!");
            return last_snap;
        }

        last_snap = dc.moveBoat(_move_target);

        LogReports.Log($"Boat Movement: ({_move_target.x}, {_move_target.y})", LogType.Log);

        return last_snap;
    }

    CaseSnapshot calculateItemSwap(Vector2Int _slot_1, Vector2Int _slot_2)
    {
        if (!(current_case is BackAlleysCase bac)) {
            Debug.LogError("Trying to use Item in a none-BackAlley case! This is not allowed!");
            return last_snap;
        }

        Debug.Log($"SWAPPING: {_slot_1.x}#{_slot_1.y} | {_slot_2.x}#{_slot_2.y}");

        last_snap = bac.swapItems(_slot_1, _slot_2);

        return last_snap;
    }

    /// <summary>
    /// Only docks cases can be finished by the player; any other type logs an error and changes
    /// nothing.
    /// </summary>
    CaseSnapshot calculateFinishCase()
    {
        if(!(current_case is DocksCase dc))
        {
            Debug.LogError("Trying to finish case in a none-docks case! This is not allowed!!!");
            return last_snap;
        }

        last_snap = dc.finishCase();

        LogReports.Log($"Player \"Finish Case\"", LogType.Log);

        return last_snap;
    }

    /// <summary>
    /// Level editor and quick cases skip saving, alternate mode hooks and the tutorial check.
    /// </summary>
    void onInteraction()
    {
        if (GameHandler.instance.level_editor_case.is_some || is_quick_case)
            return;

        // The alternate mode hook runs before checkCaseOver, so its effect is in the case that is
        // checked and saved.
        checkAltModeInteraction();

        CaseState cs = checkCaseOver();
        // The case is stored in state for every outcome but written to disk only mid-play and on a
        // win; a lost tutorial level breaks out without calling runLost.
        GameHandler.State.current_case = current_case.toSave().maybe();

        switch(cs)
        {
            case CaseState.MID_PLAY:
                GameHandler.instance.saveGame(false, "");
                break;
            case CaseState.LOST:
                if (is_tutorial_level)
                    break;

                checkAltModeCaseEnd(false);
                GameHandler.instance.runLost();
                break;
            case CaseState.WON:
                checkAltModeCaseEnd(true);

                GameHandler.instance.saveGame(false, "");
                Debug.Log("CASE SOLVED!");
                break;
        }

        // Runs for every outcome, using the snapshot checkCaseOver may have replaced.
        checkForTutorialStateCheck(last_snap);
    }

    void checkAltModeCaseStart()
    {
        // Each alternate mode hook runs only when a mode is set and it implements IMessWithCases.
        if(!GameHandler.State.alternate_mode.is_some || !(GameHandler.State.alternate_mode.value is AlternateModes.IMessWithCases mod))
            return;

        mod.onCaseStart(current_case, visual_world);
    }

    void checkAltModeInteraction()
    {
        if(!GameHandler.State.alternate_mode.is_some || !(GameHandler.State.alternate_mode.value is AlternateModes.IMessWithCases mod))
            return;

        mod.onInteraction(current_case, visual_world);
    }

    void checkAltModeCaseEnd(bool _solved)
    {
        if(!GameHandler.State.alternate_mode.is_some || !(GameHandler.State.alternate_mode.value is AlternateModes.IMessWithCases mod))
            return;

        mod.onCaseEnd(current_case, last_snap, _solved);
    }

    /// <summary>
    /// ABILITY sends an empty target list and KILL an empty role; any other interaction type throws
    /// ArgumentException.
    /// </summary>
    CaseSnapshot doInteraction(Visual.InteractionType _interaction, int _address)
    {
        CaseSnapshot cs;

        switch(_interaction) {
            case Visual.InteractionType.INVESTIGATE:
                cs = current_case.investigateAddress(_address);
                break;
            case Visual.InteractionType.ARREST:
                cs = current_case.arrestAddress(_address);
                break;
            case Visual.InteractionType.ABILITY:
                cs = current_case.useAbility(_address, new List<int>());
                break;
            case Visual.InteractionType.KILL:
                cs = current_case.killAddress(_address, new Maybe<RoleData>());
                break;
            default:
                throw new ArgumentException($"No calculate interaction set up for interaction {_interaction}!");
        }

        return cs;
    }

    CaseState checkCaseOver()
    {
        // A snapshot that is not over yields MID_PLAY with no stats or achievements touched.
        if(last_snap.case_over) {
            bool only_corrupt = false;

            if (last_snap.case_solved)
            {
                Dictionary<int, RoleData> roles = CaseHelper.getRolesInPlay(last_snap.board);

                // The solve is flawless when no good role is arrested and no evil role is free;
                // for example one arrested good role fails it, however many evil roles are caught.
                if (roles.Values.Any(_r => (_r.getIsArrested() && _r.getTrueAlignment() == Alignments.GOOD) || (!_r.getIsArrested() && _r.getTrueAlignment() == Alignments.EVIL)) == false)
                {
                    only_corrupt = true;   //All the bad guys are convicted!
                    
                    SteamHelper.addToStats(AchiementStats.CASES_SOLVED_FLAWLESS, 1);

                    if (SteamHelper.shouldCheckFor(Achiements.FLAWLESS_MIND))
                    {
                        // FLAWLESS_MIND also needs a role classified as traitor among the roles in
                        // play.
                        if (roles.Any(_r => CaseHelper.getClassificationFromRoleType(_r.Value.role) == RoleClassifications.TRAITOR))
                        {
                            SteamHelper.tryAchieve(Achiements.FLAWLESS_MIND);
                        }
                    }
                }

                SteamHelper.addToStats(AchiementStats.CASES_SOLVED, 1, true);
            }

            // Without a current lead the result comes straight from the snapshot, skipping
            // onCaseOver and run stats.
            if(!GameHandler.State.current_lead.is_some) {
                if(!last_snap.case_solved)
                    return CaseState.LOST;

                return CaseState.WON;
            }

            // With a lead, onCaseOver replaces last_snap, and both the run stats and the returned
            // state read case_solved from the new snapshot.
            last_snap = current_case.onCaseOver(last_snap.case_solved);

            GameHandler.State.run_stats.onCaseEnd(current_case.getCaseStats(), current_case.case_type, last_snap.case_solved, only_corrupt);

            if(!last_snap.case_solved)
                return CaseState.LOST;

            return CaseState.WON;
        }

        return CaseState.MID_PLAY;
    }

    public void saveCase()
    {
        // Writes the current case as a JSON file into a CasesSaved folder one level above the data
        // path.
        string path = Path.Combine(Application.dataPath, "../CasesSaved/");
        if(JsonSaveHandler.SaveDataToSetFolderAndNewFile(current_case.toSave(), "case_debug_save", ".json", path, false))
            Debug.Log($"Printed json save into {path} folder");
    }

    public void revealTruth()
    {
        visual_world.revealTruth();
    }

    public void caseSolveFinish()
    {
        if (moving_on)
            return;

        moving_on = true;

        // Exits are checked in order: quick case, level editor, tutorial, no lead, alternate mode,
        // completed lead, event skip, then the event scene.
        if (is_quick_case) {
            GameHandler.instance.moveToSceneWhenPossible("MainMenuScene");
            return;
        }

        if (GameHandler.instance.level_editor_case.is_some) {
            GameHandler.instance.moveToSceneWhenPossible("LevelEditorScene");
            return;
        }

        if (GameHandler.State.tutorial_case.is_some) {
            // If onTutorialSolve returns true the game scene loads; otherwise a replay goes to the
            // main menu and a first play to the level transition.
            if(GameHandler.State.onTutorialSolve()) {
                GameHandler.instance.moveToSceneWhenPossible("GameScene");
                return;
            }
            if(GameHandler.State.is_tutorial_replay) {
                GameHandler.instance.moveToSceneWhenPossible("MainMenuScene");
                return;
            }
            GameHandler.instance.moveToSceneWhenPossible("LevelTransitionScene");
            return;
        }

        // With no lead only the syndicate region can continue; other regions log an error and no
        // scene change is requested, though moving_on stays set.
        if(!GameHandler.State.current_lead.is_some) {
            if(GameHandler.State.current_region == Regions.SYNDICATE) {
                checkSyndicateContinue();
            } else
                Debug.LogError("Lead is not some and all other fallbacks have been exausted!");
            return;
        }

        // An alternate mode without a custom progression manager returns to the game scene before
        // the lead completion check.
        if (GameHandler.State.alternate_mode.is_some && !GameHandler.State.custom_progression_manager.is_some) {
            GameHandler.instance.moveToSceneWhenPossible("GameScene");
            return;
        }

        // A completed lead ends the run as a success and opens the summary.
        if (GameHandler.State.current_lead.value.is_lead_completed)
        {
            GameHandler.instance.finishRunSuccess();

            SteamHelper.tryAchieve(Achiements.COMPLETE_LEAD);

            GameHandler.instance.moveToSceneWhenPossible("SummaryScene");

            return;
        }
        else if (GameHandler.State.custom_progression_manager.is_some && GameHandler.State.custom_progression_manager.value.skip_event_scene) {
            GameHandler.instance.moveToSceneWhenPossible("StasisScene");
            return;
        }

        GameHandler.instance.moveToSceneWhenPossible("EventScene");
    }

    void checkSyndicateContinue()
    {
        // Three or more lineup clues open the lineup; for example two clues send the player back
        // to lead selection.
        if (GameHandler.State.lineup_clues.Count >= 3) {
            GameHandler.instance.moveToSceneWhenPossible("LineupScene");
            return;
        }

        GameHandler.instance.moveToSceneWhenPossible("LeadSelectionScene");
        return;
    }

    public Maybe<Visual.ClueObtainedMenu> checkForSyndicateClue(bool _won)
    {
        // Losses, quick cases, tutorial levels, runs without a lead and level editor cases get no
        // clue and skip onCaseSolve.
        if(!_won || is_quick_case || is_tutorial_level || !GameHandler.State.current_lead.is_some || GameHandler.instance.level_editor_case.is_some)
            return new Maybe<Visual.ClueObtainedMenu>();

        //Make the Handler know it's a case solve
        GameHandler.State.onCaseSolve(current_case);

        // onCaseSolve has already run for every other win; a clue follows only when that completes
        // the lead in the syndicate region.
        if (!GameHandler.State.current_lead.value.is_lead_completed || GameHandler.State.current_region != Regions.SYNDICATE)
            return new Maybe<Visual.ClueObtainedMenu>();

        //We just finished the lead, so we'll be getting a clue
        Maybe<Lineup.LineupClue> clue = GameHandler.State.endCurrentLeadWithClue(RandomExtensions.freshRandom());

        // The lead may end without a clue, in which case no menu is created.
        if (!clue.is_some)
            return new Maybe<Visual.ClueObtainedMenu>();

        // The menu is created under its parent and returned so the caller can wait on it.
        var clue_obt = Instantiate(clue_obt_menu_prefab, clue_obt_parent);
        clue_obt.setUp(clue.value);

        return clue_obt.maybe();
    }
}
