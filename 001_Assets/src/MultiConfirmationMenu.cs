/*
 * Shows a message with a variable number of buttons taken from a serialized pool. setUp fills one
 * button per (callback, label) pair in order and hides the rest, so button i always maps to
 * button_callbacks[i]. choice invokes by that index, and setSelectableButtons can hide buttons
 * afterwards without touching the callbacks.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MultiConfirmationMenu : MenuBase
{
    [HeaderAttribute("References")]
    [SerializeField]
    TMP_Text confirmation_text;
    [SerializeField]
    List<ConfirmationButton> buttons;
    [SerializeField]
    private Selectable on_back_selectable;

    public List<Action> button_callbacks = new List<Action>();

    public void setUp(string _confirm_text, params (Action, string)[] _button_settings)
    {
        // Rebuilt on every call so callbacks from an earlier setup cannot stay behind.
        button_callbacks = new List<Action>();
        confirmation_text.text = _confirm_text;
        for (int i = 0; i < buttons.Count; i++)
        {
            // Example: with 4 pooled buttons and 2 settings, buttons 0 and 1 are shown and
            // labelled, buttons 2 and 3 are hidden, and button_callbacks holds 2 entries.
            if (i >= _button_settings.Length)
            {
                buttons[i].game_object.SetActive(false);
            }
            else
            {
                button_callbacks.Add(_button_settings[i].Item1);
                buttons[i].game_object.SetActive(true);
                buttons[i].text.text = _button_settings[i].Item2;
            }
        }
        // Settings beyond the pool size are simply dropped; the error log is the only signal.
        if(_button_settings.Length > buttons.Count)
        {
            Debug.LogError("There are more buttons wanting to be set up then available buttons in the menu");
        }
    }

    public void setSelectableButtons(int _first_x)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].game_object.SetActive(i < _first_x);
        }
    }

    public void choice(int _button_nb)
    {
        // The index must be inside both lists, and the button must be active, so a hidden button
        // does nothing.
        if(_button_nb < button_callbacks.Count && buttons.Count > _button_nb && buttons[_button_nb].game_object.activeSelf)
        {
            button_callbacks[_button_nb].Invoke();
        }
    }

    public void close()
    {
        closeMenu();
        if (GameHandler.instance.using_gamepad)
        {
            on_back_selectable.Select();
        }
    }

    [Serializable]
    public struct ConfirmationButton
    {
        public GameObject game_object;
        public TMP_Text text;
    }
}
