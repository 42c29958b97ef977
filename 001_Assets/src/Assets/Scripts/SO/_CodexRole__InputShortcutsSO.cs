/*
 * Produces the on-screen text for each codex shortcut and input type, from keybinds set in the
 * inspector. getInputForShorcut picks the keybind field for the shortcut. That keybind's
 * getInputText joins its alternatives with " / ". It takes keyboard key names from the current
 * layout and other inputs from per-input-type assets. The indexer can then tint the text's sprite
 * links black.
 */
using System.Collections.Generic;
using Codex;
using GaldeRex.Serializable;
using UnityEngine;
using UnityEngine.InputSystem;

[CreateAssetMenu(menuName = "ScriptableObject/Input Shorcuts SO")]
public class InputShortcutsSO : ScriptableObject
{
    [Header("Keybinds")]
    [SerializeField] private SimpleSK investigate;
    [SerializeField] private SimpleSK arrest;
    [SerializeField] private SimpleKBMSK toggle_pen;
    [SerializeField] private SimpleKBMSK toggle_rubber;
    [SerializeField] private KBMColourSK kbm_colour_tool;
    [SerializeField] private ControllerColourSK controller_colour;
    [SerializeField] private SimpleSK lock_keyword;
    [SerializeField] private SimpleSK rotate_stamp;
    [SerializeField] private SimpleSK boat_lever;
    [SerializeField] private SimpleSK pause;
    [SerializeField] private SimpleSK cross_out_suspect;
    [SerializeField] private SimpleSK tick_suspect;
    [SerializeField] private SimpleSK select_suspect;
    [SerializeField] private SimpleKBMSK place_pin_kbm;
    [SerializeField] private SimpleSK place_pin;
    [SerializeField] private SimpleSK inspect_keywords;
    [SerializeField] private SimpleSK connect_pins;

    /// <summary>
    /// _colour_black defaults to true, so plain indexer use returns tinted text; passing false
    /// gives the raw string.
    /// </summary>
    public string this[CodexRoleShortcuts.ShortcutType _shortcut, InputType _input, bool _colour_black = true] =>
        !_colour_black ? getInputForShorcut(_shortcut, _input) :
        TextHelper.addColourToSpriteLinks(getInputForShorcut(_shortcut, _input), Color.black);

    public string getInputForShorcut(CodexRoleShortcuts.ShortcutType _shortcut, InputType _input)
    {
        // Tool colour and pin placing use a separate keybind field for keyboard and mouse. Rotate
        // stamp asks for the G_UNKNOWN text on every non-KBM input. Any shortcut not listed maps
        // to an empty string.
        return _shortcut switch
        {
            CodexRoleShortcuts.ShortcutType.INVESTIGATE => investigate.getInputText(_input),
            CodexRoleShortcuts.ShortcutType.ARREST => arrest.getInputText(_input),
            CodexRoleShortcuts.ShortcutType.TOOL_COLOUR => _input == InputType.KBM ? kbm_colour_tool.getInputText(_input) :
                                                           controller_colour.getInputText(_input),
            CodexRoleShortcuts.ShortcutType.BOAT_LEVER_TOGGLE => boat_lever.getInputText(_input),
            CodexRoleShortcuts.ShortcutType.LOCK_KEYWORD_HOVER => lock_keyword.getInputText(_input),
            CodexRoleShortcuts.ShortcutType.ROTATE_STAMP => _input == InputType.KBM ? rotate_stamp.getInputText(_input) :
                                                            rotate_stamp.getInputText(InputType.G_UNKNOWN),
            CodexRoleShortcuts.ShortcutType.PAUSE => pause.getInputText(_input),
            CodexRoleShortcuts.ShortcutType.CROSS_OUT_SUSPECT => cross_out_suspect.getInputText(_input),
            CodexRoleShortcuts.ShortcutType.PLACE_PIN => _input == InputType.KBM ? place_pin_kbm.getInputText(_input) : place_pin.getInputText(_input),
            CodexRoleShortcuts.ShortcutType.PEN_TOGGLE => toggle_pen.getInputText(_input),
            CodexRoleShortcuts.ShortcutType.ERASER_TOGGLE => toggle_rubber.getInputText(_input),
            CodexRoleShortcuts.ShortcutType.TICK_SUSPECT => tick_suspect.getInputText(_input),
            CodexRoleShortcuts.ShortcutType.SELECT_SUSPECT => select_suspect.getInputText(_input),
            CodexRoleShortcuts.ShortcutType.INSPECT_KEYWORDS => inspect_keywords.getInputText(_input),
            CodexRoleShortcuts.ShortcutType.CONNECT_PINS => connect_pins.getInputText(_input),
            _ => ""
        };
    }

    /// <summary>
    /// Base for the keybind kinds; each kind turns its bindings into display text for one input
    /// type.
    /// </summary>
    public abstract class ShortcutKeybinds
    {
        public abstract string getInputText(InputType _input);

        /// <summary>
        /// Finds the key whose text matches _input on the active keyboard layout and returns its
        /// display name. Keyboard.current is null when no keyboard is present.
        /// </summary>
        protected string getKeyboardKey(string _input) => Keyboard.current.FindKeyOnCurrentKeyboardLayout(_input).displayName;
    }

    [System.Serializable]
    public class SimpleSK : ShortcutKeybinds
    {
        public List<InputAssetPerType> inputs;

        /// <summary>
        /// Joins each entry's text for _input with " / ", so two entries give "A / B" and an empty
        /// list gives "".
        /// </summary>
        public override string getInputText(InputType _input)
        {
            string r = "";

            for (int i = 0; i < inputs.Count; i++)
            {
                r += (i == 0 ? "" : " / ") + inputs[i].getTextAsset(_input);
            }

            return r;
        }
    }

    [System.Serializable]
    public class SimpleKBMSK : ShortcutKeybinds
    {
        public List<Key> inputs;

        /// <summary>
        /// Ignores _input and always names keyboard keys by their display name on the current
        /// layout, so the same Key can read differently on another layout.
        /// </summary>
        public override string getInputText(InputType _input)
        {
            string r = "";

            for (int i = 0; i < inputs.Count; i++)
            {
                r += (i == 0 ? "" : " / ") + Keyboard.current[inputs[i]].displayName;
            }

            return r;
        }
    }

    [System.Serializable]
    public class ControllerColourSK : ShortcutKeybinds
    {
        public InputAssetPerType main;
        public List<STupple<InputAssetPerType, InputAssetPerType>> other_inputs;

        public override string getInputText(InputType _input)
        {
            // The main entry is always read as G_UNKNOWN, whatever _input is. Each other pair then
            // adds " / X - Y", giving for example "M / A - B".
            string r = main.getTextAsset(InputType.G_UNKNOWN);

            for (int i = 0; i < other_inputs.Count; i++)
            {
                r += " / " + other_inputs[i].Item1.getTextAsset(_input) + " - " + other_inputs[i].Item2.getTextAsset(_input);
            }

            return r;
        }
    }

    [System.Serializable]
    public class KBMColourSK : ShortcutKeybinds
    {
        public InputAssetPerType main;
        public List<STupple<Key, Key>> keyboard_inputs;
        public List<STupple<InputAssetPerType, InputAssetPerType>> other_inputs;

        public override string getInputText(InputType _input)
        {
            // Unlike the controller variant, main is read with _input. Keyboard key pairs are
            // added only for KBM, before the asset pairs that every input type gets.
            string r = main.getTextAsset(_input);

            if (_input == InputType.KBM)
            {
                for (int i = 0; i < keyboard_inputs.Count; i++)
                {
                    r += " / " + Keyboard.current[keyboard_inputs[i].Item1].displayName + " - " + Keyboard.current[keyboard_inputs[i].Item2].displayName;
                }
            }

            for (int i = 0; i < other_inputs.Count; i++)
            {
                r += " / " + other_inputs[i].Item1.getTextAsset(_input) + " - " + other_inputs[i].Item2.getTextAsset(_input);
            }

            return r;
        }
    }
}
