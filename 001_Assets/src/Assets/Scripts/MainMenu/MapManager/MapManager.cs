/*
 * Drives the main-menu map. It fills the region, syndicate and custom polaroids from saved
 * progression and hands them callbacks that start, inspect, quick-play, replay or re-tier a
 * region. It also forwards controller input to them. setUpMapPolaroids runs once and sets set_up;
 * saveFileChanged clears that flag so the next open rebuilds from the new save. Until set_up is
 * true, the controller handlers ignore input.
 */
using System.Collections.Generic;

using UnityEngine;

using Save;
using GaldeRex.Maybe;
using UnityEngine.InputSystem;

using GaldeRex.Extensions.Collections;
using GaldeRex.Coroutines;
using MainMenu;
using TMPro;

public class MapManager : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private MenuBase menu;
    [SerializeField] private PlayerInput input;

    [SerializeField] private CanvasGroup extensions_background;

    [SerializeField] private List<MapRegionPolaroid> region_polaroids;
    [SerializeField] private MapSyndicatePolaroid syndicate_polaroid;
    [SerializeField] private MapCustomPolaroid custom_polaroid;
    [SerializeField] private Codex.CodexMenu codex;
    [SerializeField] private TMP_Dropdown difficulty_dropdown;
    [SerializeField] private BraleRo.LocalisedStaticDropDown loc_diff;

    /// <summary>
    /// Records whether the polaroids reflect the current save, and also gates controller input.
    /// </summary>
    private bool set_up = false;



    private CoroutineRunner extensions_back_runner;

    private void Awake()
    {
        extensions_back_runner = new CoroutineRunner(this);
    }


    private void Start()
    {

    }



    public void saveFileChanged()
    {
        set_up = false;
    }


    public void setUpAndOpen(MenuBase _menu)
    {
        // Polaroids are filled before the menu opens, so the first display already shows current
        // save data.
        setUpMapPolaroids();
        _menu.openNewMenu(menu);
    }
    public void setUpMapPolaroids()
    {
        if (set_up) { return; }

        Dictionary<Regions, RegionProgressionSaveData> progression = SaveHandler.instance.meta_data.getProgressionUnserialized();

        foreach (MapRegionPolaroid polaroid in region_polaroids)
        {
            // Regions absent from the saved progression are shown as undiscovered and receive none
            // of the callbacks.
            if (progression.ContainsKey(polaroid.polaroid_region))
            {
                polaroid.setUpPolaroid(progression[polaroid.polaroid_region], startRegion, checkRegion, quickCase, replayTutorial, setRegionTier);
            }
            else
            {
                polaroid.setUpPolaroidUndiscovered();
            }

            polaroid.onControlsChanged(input);
        }

        syndicate_polaroid.setUp(startRegion);
        syndicate_polaroid.onControlsChanged(input);

        // The custom polaroid unlocks at OFFICE tier 2 or above; a missing OFFICE entry falls back
        // to new RegionProgressionSaveData(0, 0).
        custom_polaroid.setUp(progression.getOrDefault(Regions.OFFICE, new RegionProgressionSaveData(0, 0)).tier >= 2);
        custom_polaroid.onControlsChanged(input);

        // The dropdown index is the difficulty plus one, so difficulty value 0 shows option 1;
        // onDifficultyChange applies the inverse.
        difficulty_dropdown.SetValueWithoutNotify(((int)GameHandler.MetaData.difficulty) + 1);

        set_up = true;
    }

    private void startRegion(Regions _region)
    {
        RegionProgressionSaveData progress = SaveHandler.instance.meta_data.region_progression[_region];

        // A tutorial runs only for non-syndicate regions whose tutorial the stats data marks as
        // unplayed.
        bool tutorial = (_region != Regions.SYNDICATE && !GameHandler.StatsData.playedTutorial(TutorialHelper.toTutorial(TutorialHelper.getTutorialType(_region))));

        Debug.Log("Starting region " + _region + "! (Tier " + progress.using_tier + (tutorial ? ", tutorial" : "") + ")");

        GameHandler.instance.startNewGame(_region, (tutorial ? TutorialHelper.getTutorialType(_region).maybe() : new Maybe<CaseType>()));

        // Tutorial runs go straight to GameScene, while other runs pass through
        // LevelTransitionScene.
        if (tutorial)
        {
            GameHandler.instance.moveToScene("GameScene", false);
            return;
        }

        GameHandler.instance.moveToScene("LevelTransitionScene", false);
    }
    private void checkRegion(Regions _region)
    {
        codex.openRegionPage(_region, true);
        menu.openNewMenu(codex);
    }

    private void quickCase(Regions _region)
    {
        // The case is flagged to ignore the save before it is set up and before the scene changes.
        GameHandler.State.setIgnoreSave();

        GameHandler.instance.setQuickCase(_region);

        GameHandler.instance.moveToScene("GameScene", false);
    }

    private void replayTutorial(Regions _region)
    {
        GameHandler.instance.startNewGame(_region, (StaticHelper.fromRegion(_region).maybe()));

        GameHandler.State.setIsTutorialReplay();

        GameHandler.instance.moveToScene("GameScene", false);
    }


    /// <summary>
    /// Returns the tier as read back from metadata after the write, not _tier itself, plus whether
    /// the region uses a custom tier, so the polaroid can show what was actually stored.
    /// </summary>
    private (int tier, bool is_custom) setRegionTier(Regions _region, int _tier)
    {
        GameHandler.MetaData.setTierOfRegion(_region, _tier);
        return (GameHandler.MetaData.getTierOfRegion(_region), GameHandler.MetaData.isRegionUsingCustomTier(_region));
    }

    public void onExtensionsOpen(MapPolaroid _polaroid)
    {
        // The background and then the polaroid move to the end of the sibling list, so the
        // polaroid draws above the background, which draws above everything else.
        extensions_background.transform.SetAsLastSibling();
        _polaroid.transform.SetAsLastSibling();

        extensions_back_runner.run(CoroutineLibrary.fade(extensions_background, 1, .45f));
    }

    public void onExtensionsClose(MapPolaroid _polaroid)
    {
        extensions_back_runner.run(CoroutineLibrary.fade(extensions_background, 0, .25f));
    }

    public void onDifficultyChange(int _option)
    {
        // Inverse of the dropdown mapping: option 2 becomes difficulty value 1.
        GameHandler.MetaData.difficulty = (Save.GameMetaData.Difficulty)(_option - 1);
    }


    public void onControlsChanged(PlayerInput _input)
    {
        region_polaroids.ForEach(_p => _p.onControlsChanged(_input));
        syndicate_polaroid.onControlsChanged(input);
        custom_polaroid.onControlsChanged(input);

        menu.onControlsChange(_input.currentControlScheme);
    }

    public void onControllerSouth(InputAction.CallbackContext _context)
    {
        // Ignored while the menu is closed or unfocused, or before the polaroids are set up;
        // otherwise every polaroid receives the same event.
        if (!menu.is_open || menu.is_unfocused || !set_up) { return; }

        region_polaroids.ForEach(_p => _p.onControllerSouth(_context));
        syndicate_polaroid.onControllerSouth(_context);
        custom_polaroid.onControllerSouth(_context);
    }

    public void onControllerWest(InputAction.CallbackContext _context)
    {
        if (!menu.is_open || menu.is_unfocused || !set_up) { return; }

        region_polaroids.ForEach(_p => _p.onControllerWest(_context));
        syndicate_polaroid.onControllerWest(_context);
        custom_polaroid.onControllerWest(_context);
    }

    public void onControllerNorth(InputAction.CallbackContext _context)
    {
        if (!menu.is_open || menu.is_unfocused || !set_up) { return; }

        region_polaroids.ForEach(_p => _p.onControllerNorth(_context));
        syndicate_polaroid.onControllerNorth(_context);
        custom_polaroid.onControllerNorth(_context);
    }

    public void onControllerEast(InputAction.CallbackContext _context)
    {
        // Acts only on the canceled phase, and closes the menu instead of reaching the polaroids.
        if (!menu.is_open || menu.is_unfocused || !set_up || !_context.canceled) { return; }

        menu.Cancel();
    }

    public void onControllerSelect(InputAction.CallbackContext _context)
    {
        if (!menu.is_open || menu.is_unfocused || !set_up) { return; }

        region_polaroids.ForEach(_p => _p.onControllerSelect(_context));
        syndicate_polaroid.onControllerSelect(_context);
        custom_polaroid.onControllerSelect(_context);
    }
}
