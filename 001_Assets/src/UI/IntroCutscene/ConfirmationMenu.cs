/*
 * A menu that holds a yes callback and a no callback and runs one of them when confirm or cancel
 * is pressed. setUp also sets the prompt text but does not open the menu. setUpAndOpen keeps the
 * current text and opens the menu.
 */
using System;
using TMPro;
using UnityEngine;

public class ConfirmationMenu : MenuBase
{
    [SerializeField] private TMP_Text confirmation_text;

    private Action comfirm_callback;
    private Action cancel_callback;

    public void setUp(string _text, Action _on_yes, Action _on_no)
    {
        confirmation_text.text = _text;

        comfirm_callback = _on_yes;
        cancel_callback = _on_no;
    }

    public void setUpAndOpen(Action _on_yes, Action _on_no)
    {
        comfirm_callback = _on_yes;
        cancel_callback = _on_no;

        openMenu();
    }

    /// <summary>
    /// Calls whichever callback the last setup stored.
    /// </summary>
    public void comfirm() => comfirm_callback();

    public void cancel() => cancel_callback();
}
