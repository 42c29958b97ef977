/*
 * Pause menu. Opening it stops the run timer, turns on the pause audio parameter, can save the
 * game, and decides whether the abandon button shows. Closing it clears the audio parameter, and
 * the timer restarts once the menu is fully closed. The start or escape input toggles the menu; an
 * open confirmation dialog is closed first. Opening is refused during a scene transition or while
 * any menu in veto_opening is open or opening. Abandon, exit to main menu and quit share one
 * confirmation_menu, using localised text with an English fallback.
 */
using Audio;
using GaldeRex.Coroutines;
using BraleRo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GaldeRex.Menus;
using Localisation;

public class PauseMenu : MenuBase, IAmLocalised
{
    [HeaderAttribute("Animation Settings")]
    [SerializeField]
    private CanvasGroup button_group;
    [SerializeField]
    private RectTransform back_1;
    [SerializeField]
    private RectTransform back_2;
    [SerializeField]
    private RectTransform back_bug_report;
    [SerializeField]
    private Vector2 back_1_start;
    [SerializeField]
    private Vector2 back_bug_start;
    [SerializeField]
    private float back_2_scale_start;
    [SerializeField]
    private float backs_anim_duration;
    [HeaderAttribute("Optional Settings")]
    [SerializeField]
    private bool save_on_open;
    [HeaderAttribute("Other References")]
    [SerializeField]
    private GameObject abandandon_button;
    [SerializeField]
    private ConfirmationMenu confirmation_menu;
    [HeaderAttribute("Optional References")]
    [SerializeField]
    private Selectable select_on_close;
    [SerializeField]
    private List<MenuController> veto_opening;
    [SerializeField]
    private BugReporter bug_reporter_menu;

    private MultiCoroutineRunner menuing_extra_runner;
    private CoroutineRunner buttons_fade;

    /// <summary>
    /// The three keys below are looked up in this UI asset when a confirmation dialog is built.
    /// </summary>
    AssetKey localisation_asset => LocalisationHelper.ui_asset;
    private string loc_abandon_key => "Pause [abandon]";
    private string loc_main_menu_exit_key => "Pause [exit_mm]";
    private string loc_quit_key => "Pause [quit]";
    protected override void Awake()
    {
        base.Awake();
        menuing_extra_runner = new MultiCoroutineRunner(this);
        buttons_fade = new CoroutineRunner(this);
        // The child dialogs get this menu's PlayerInput so they read the same device.
        if (bug_reporter_menu != null)
        {
            bug_reporter_menu.setPlayerInput(input);
        }
        if(confirmation_menu != null)
        {
            confirmation_menu.setPlayerInput(input);
        }
    }

    protected override IEnumerator openingMenuAnimation()
    {
        // These run on separate runners and are not awaited, so they play alongside the base
        // opening animation. back_bug_report moves to a fixed position, while back_1 moves to
        // zero.
        menuing_extra_runner.run(CoroutineLibrary.moveTransform(back_1, Vector3.zero, backs_anim_duration, CoroutineExtensions.easeOutBackFunc),
            CoroutineLibrary.scaleTransform(back_2, 1.0f, backs_anim_duration, CoroutineExtensions.easeInOutFunc),
            CoroutineLibrary.moveTransform(back_bug_report, new Vector3(1000, -100,0), backs_anim_duration, CoroutineExtensions.easeOutBackFunc));
        buttons_fade.run(CoroutineLibrary.fade(button_group, 1.0f, 0.25f, CoroutineExtensions.easeInOutFunc));
        return base.openingMenuAnimation();
    }
    protected override IEnumerator closingMenuAnimation()
    {
        menuing_extra_runner.run(CoroutineLibrary.moveTransform(back_1, back_1_start, backs_anim_duration, CoroutineExtensions.easeInBackFunc),
            CoroutineLibrary.scaleTransform(back_2, back_2_scale_start, backs_anim_duration, CoroutineExtensions.easeInOutFunc),
            CoroutineLibrary.moveTransform(back_bug_report, back_bug_start, backs_anim_duration, CoroutineExtensions.easeInBackFunc));
        // Waits 0.25 s so the back panels start moving before the base closing animation begins;
        // their full duration is not awaited.
        yield return CoroutineLibrary.wait(0.25f);
        yield return base.closingMenuAnimation();
    }

    protected override void onMenuOpening()
    {
        base.onMenuOpening();
        GameHandler.State.run_stats.stopTimer();
        AudioHandler.instance.setGlobalParameter(GlobalParams.GAME_PAUSE, 1.0f);
        if(save_on_open)
        {
            GameHandler.instance.saveGame(false);
        }
        if(bug_reporter_menu != null)
        {
            bug_reporter_menu.setInputDevice();
        }
        // Shown only when a lead is set, or while in LeadSelectionScene.
        abandandon_button.SetActive(GameHandler.State.current_lead.is_some || GameHandler.instance.current_scene == "LeadSelectionScene");
    }

    protected override void onMenuClosing()
    {
        base.onMenuClosing();
        // The audio parameter is cleared when closing starts, but the run timer restarts only in
        // onMenuClosed.
        AudioHandler.instance.setGlobalParameter(GlobalParams.GAME_PAUSE, 0.0f);
    }

    protected override void onMenuClosed() {
        base.onMenuClosed();
        GameHandler.State.run_stats.startTimer();
        if(select_on_close != null)
        {
            select_on_close.Select();
        }
    }

    protected override void unfocusMenu()
    {
        base.unfocusMenu();
        // Fades the buttons to 0 over 0.25 s while a child menu is in front; refocusMenu fades
        // them back to 1.
        buttons_fade.run(CoroutineLibrary.fade(button_group, 0.0f, 0.25f, CoroutineExtensions.easeInOutFunc));
    }

    protected override void refocusMenu()
    {
        base.refocusMenu();
        buttons_fade.run(CoroutineLibrary.fade(button_group, 1.0f, 0.25f, CoroutineExtensions.easeInOutFunc));
    }

    public void onEscape(InputAction.CallbackContext _context)
    {
        // Acts only on the canceled phase, so each press toggles the menu once.
        if (_context.canceled)
        {
            onStartButton(() => { });
        }
    }
    public void onStartButton(Action _callback)
    {
        if (is_open)
        {
            // A press while the confirmation dialog is open only closes that dialog; a second
            // press then closes the pause menu.
            if (confirmation_menu.is_open)
            {
                confirmation_menu.closeMenu();
                return;
            }
            closeMenu();
        }
        else if(!TransitionHandler.instance.is_transitioning)
        {
            // Any vetoing menu that is open or still opening blocks the pause menu from opening.
            if(!veto_opening.Exists(_m => _m.is_open || _m.current_state == MenuState.OPENING))
            {
                openMenu(_callback);
            }
        }
    }

    public void checkAbandonRun()
    {
        // englishAbandon supplies the English text passed with the key; cancelling only closes the
        // confirmation dialog and leaves the pause menu open.
        openConfirmationMenu(confirmation_menu, LocalisationHelper.checkTranslation(localisation_asset, loc_abandon_key, englishAbandon) , abandonGame, confirmation_menu.closeMenu);
    }

    public void backToMainMenu()
    {
        openConfirmationMenu(confirmation_menu, LocalisationHelper.checkTranslation(localisation_asset, loc_main_menu_exit_key, englishExitMain), leaveGame, confirmation_menu.closeMenu);
    }

    public void checkQuitGame()
    {
        openConfirmationMenu(confirmation_menu, LocalisationHelper.checkTranslation(localisation_asset, loc_quit_key, englishQuit), quitToDesktop, confirmation_menu.closeMenu);
    }

    string englishAbandon()
    {
        return "Are you sure you wish to abandon this run?";
    }

    string englishExitMain()
    {
        return "Are you sure you wish to exit to the main menu?";
    }

    string englishQuit()
    {
        return "Are you sure you wish to quit?";
    }

    public void openCodex(Codex.CodexMenu _codex)
    {
        openNewMenu(_codex);
        // Chooses the codex page: a syndicate lead opens the estimated syndicate region, any other
        // region opens that region's page, and no region opens the innocent role page.
        var lead_region = GameHandler.State.getLeadRegion();
        if (lead_region == Regions.SYNDICATE)
        {
            _codex.openRegionPage(GameHandler.State.estimateSyndicateRegion(), true);
        }
        else if (lead_region != Regions.NONE)
        {
            _codex.openRegionPage(lead_region, true);
        }
        else
        {
            _codex.openRoleMenuPage(false, RoleClassifications.INNOCENT);
        }
    }

    void abandonGame()
    {
        GameHandler.instance.abandonRun(true);
        // Cleared directly because this handler does not call closeMenu, whose onMenuClosing would
        // otherwise reset it.
        AudioHandler.instance.setGlobalParameter(GlobalParams.GAME_PAUSE, 0.0f);
    }

    void leaveGame()
    {
        // Saves before the scene change, then clears the pause audio parameter.
        GameHandler.instance.saveGame(true);
        GameHandler.instance.moveToScene("MainMenuScene", false);
        AudioHandler.instance.setGlobalParameter(GlobalParams.GAME_PAUSE, 0.0f);
    }

    void quitToDesktop()
    {
        // Saves before quitting to the desktop.
        GameHandler.instance.saveGame(true);
        quitGame();
    }


}
