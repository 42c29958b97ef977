/*
 * Adds gamepad-aware focus handling, nested dialogs and instant open/close on top of a selectables
 * menu controller. Opening a child through openNewMenuTemp or openConfirmationMenu unfocuses this
 * menu. When the child closes, its callback refocuses this menu unless
 * should_refocus_on_confirmation_close is false. Refocusing, like a switch to a gamepad, moves
 * selection back to a remembered or default control. forced_open lets a force-open made before
 * Awake be applied again after base.Awake runs.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;
using GaldeRex.Menus;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static UnityEngine.ParticleSystem;
using Audio;

public class MenuBase : SelectablesMenuController
{
    /// <summary>
    /// Read inside the close callback built by openNewMenuTemp; when false, closing a child menu
    /// leaves this menu unfocused.
    /// </summary>
    protected bool should_refocus_on_confirmation_close = true;

    /// <summary>
    /// Control selected by onDeviceChange; subclasses can override it, and it defaults to
    /// initial_button.
    /// </summary>
    protected virtual Selectable select_device_change => initial_button;
    protected Selectable last_selected;
    private bool forced_open = false;

    /// <summary>
    /// Selectables are also used whenever the assigned input reports the G_SWITCH input type, on
    /// top of the base rule.
    /// </summary>
    protected override bool UsingSelectables => base.UsingSelectables || (input != null && InputsHelper.getInputType(input) == InputType.G_SWITCH);

    protected override void Awake()
    {
        base.Awake();
        // The reopen passes false, which clears forced_open, so Awake reapplies a forced open at
        // most once per request.
        if(forced_open && current_state != MenuState.OPEN)
        {
            forceOpenImmidiate(false);
        }
    }

    protected void openConfirmationMenu(ConfirmationMenu _menu, string _text, Action _confirm, Action _cancel)
    {
        _menu.setUp(_text, _confirm, _cancel);
        openNewMenuTemp(_menu);
    }

    public void setPlayerInput(PlayerInput _input)
    {
        input = _input;
    }

    public void openNewMenuTemp(MenuController _menu)
    {
        unfocusMenu();
        // The lambda runs when the child menu closes, which gives the child back focus to this
        // menu.
        _menu.openMenu(() => { if (should_refocus_on_confirmation_close) { refocusMenu(); } });
    }

    protected void openQuadConfirmationMenu(QuadConfimrationMenu _menu, string _text, Action _a_callback, string _a_text, Action _b_callback, string _b_text, Action _c_callback, string _c_text, Action _d_callback, string _d_text)
    {
        _menu.setUp(_text, _a_callback, _a_text, _b_callback, _b_text, _c_callback, _c_text, _d_callback, _d_text);
        // Uses the base openNewMenu rather than openNewMenuTemp, so this menu is not unfocused
        // here and no refocus callback is attached.
        openNewMenu(_menu);
    }

    protected override void refocusMenu()
    {
        base.refocusMenu();
        // Selection is restored only for gamepad users; with other devices the current selection
        // is left alone.
        if (GameHandler.instance.using_gamepad)
        {
            if(last_selected != null)
            {
                last_selected.Select();
            }
            else
            {
                initial_button.Select();
            }
        }
    }

    /// <summary>
    /// One runner per transform, created on first use and reused afterwards, so different buttons
    /// can jiggle independently.
    /// </summary>
    Dictionary<Transform, CoroutineRunner> jiggle_runners = new Dictionary<Transform, CoroutineRunner>();
    public void jiggleButton(Transform _transform)
    {
        if (!jiggle_runners.ContainsKey(_transform))
        {
            jiggle_runners[_transform] = new CoroutineRunner(this);
        }
        jiggle_runners[_transform].run(Jiggler.jiggle(_transform));
    }

    public virtual void onDeviceChange(PlayerInput _input)
    {
        // Skips Select while the EventSystem is already in the middle of a selection change.
        if (EventSystem.current == null || !EventSystem.current.alreadySelecting)
        {
            if (_input.isUsingGamepad() && is_open)
            {
                select_device_change.Select();
            }
        }

        // The control scheme is forwarded even when the menu is closed or the selection was
        // skipped.
        GameHandler.instance.setControlScheme(_input.currentControlScheme, false);
    }

    public void playButtonPressSfx()
    {
        AudioHandler.Sfx.playSfx(Sfx.TEST_BUTTON, 1.0f);
    }

    public void setLastSelected(Selectable _selectable)
    {
        last_selected = _selectable;
    }

    public void forceOpenImmidiate(bool _check_awake = true)
    {
        menu_group.putOn(true);
        menu_group.interactable = true;
        menu_group.blocksRaycasts = true;
        current_state = MenuState.OPEN;
        // With the default true, forced_open is set so that a later Awake reopens the menu if its
        // state is not OPEN.
        forced_open = _check_awake;
        gameObject.SetActive(true);
    }

    public void forceCloseImmidiate()
    {
        menu_group.putOn(false);
        menu_group.interactable = false;
        menu_group.blocksRaycasts = false;
        current_state = MenuState.CLOSED;
        gameObject.SetActive(false);
    }
}
