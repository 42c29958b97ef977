/*
 * A fixed four-choice dialog opened by MenuBase.openQuadConfirmationMenu. setUp stores four
 * callbacks and labels, and each choiceX method invokes its stored callback directly. Buttons C
 * and D can be hidden by giving them an empty label, while buttons A and B always stay as they
 * are.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuadConfimrationMenu : MenuBase
{

    [SerializeField]
    TMP_Text confirmation_text;
    [SerializeField]
    GameObject a_button;
    [SerializeField]
    TMP_Text a_text;
    [SerializeField]
    GameObject b_button;
    [SerializeField]
    TMP_Text b_text;
    [SerializeField]
    GameObject c_button;
    [SerializeField]
    TMP_Text c_text;
    [SerializeField]
    GameObject d_button;
    [SerializeField]
    TMP_Text d_text;
    [SerializeField]
    private Selectable on_back_selectable;

    Action a_callback;
    Action b_callback;
    Action c_callback;
    Action d_callback;

    public void setUp(string _text, Action _a_callback, string _a_text,Action _b_callback, string _b_text, Action _c_callback, string _c_text, Action _d_callback, string _d_text)
    {
        confirmation_text.text = _text;
        a_callback = _a_callback;
        b_callback = _b_callback;
        c_callback = _c_callback;
        d_callback = _d_callback;
        a_text.text = _a_text;
        b_text.text = _b_text;
        c_text.text = _c_text;
        d_text.text = _d_text;
        // The check reads the label just assigned, so an empty string for C or D hides that
        // button. A and B are never toggled by setUp.
        c_button.SetActive(c_text.text != "");
        d_button.SetActive(d_text.text != "");
    }

    public void choiceA()
    {
        a_callback();
    }

    public void choiceB()
    {
        b_callback();
    }

    public void choiceC()
    {
        c_callback();
    }

    public void choiceD()
    {
        d_callback();
    }

    /// <summary>
    /// After closing, a gamepad user is given on_back_selectable as the new selection, so focus
    /// lands on a set control.
    /// </summary>
    public void close()
    {
        closeMenu();
        if (GameHandler.instance.using_gamepad)
        {
            on_back_selectable.Select();
        }
    }
}
