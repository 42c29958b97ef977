/*
 * Classifies the active Unity Input System control scheme as an InputType and renders button
 * prompts as rich-text sprite tags. InputsHelper turns the PlayerInput into a platform type, turns
 * each per-platform sprite enum into a tag on the "inputs" sprite asset, optionally tinted, and
 * localises the action verbs. InputAssetPerType holds one sprite per platform and joins the
 * matching one with an optional verb, so a caller passes a PlayerInput or InputType and gets a
 * string ready to display.
 */
using GaldeRex.PropertyDrawers;
using System;
using System.Linq;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;
using UnityEngine.InputSystem.Switch;
using UnityEngine.InputSystem.XInput;
using UnityEngine;
using Localisation;
using GaldeRex.Extensions.String;

public static class InputsHelper
{
    public static InputType getInputType(this PlayerInput _input)
    {
        return getInputType(_input, _input.currentControlScheme);
    }

    /// <summary>
    /// Classifies by substring of the scheme name, checking "Keyboard" before "Gamepad": a name
    /// holding both counts as KBM, and one holding neither is UNKNOWN. For gamepads only the first
    /// paired device is inspected.
    /// </summary>
    public static InputType getInputType(this PlayerInput _input, string _control_scheme)
    {

        if (_control_scheme.Contains("Keyboard"))
        {
            return InputType.KBM;
        }
        else
        if (_control_scheme.Contains("Gamepad"))
        {
            // Computed up front because the no-device path and the unrecognised-device path both
            // fall back to it: STEAM_DECK when SteamHandler reports a Steam Deck, otherwise
            // G_UNKNOWN.
            var _steam_deck_check = SteamHandler.onSteamDeck() ? InputType.STEAM_DECK : InputType.G_UNKNOWN;
            if (_input.devices.Count == 0) { return _steam_deck_check; }

            if (_input.devices[0] is DualShockGamepad)
            {
                return InputType.G_PS;
            }
            else if (_input.devices[0] is XInputController)
            {
                return InputType.G_XBOX;
            }
            else if (_input.devices[0] is SwitchProControllerHID)
            {
                return InputType.G_SWITCH;
            }
            else
            {
                return _steam_deck_check;
            }
        }
        else { return InputType.UNKNOWN; }

    }


    /// <summary>
    /// Each platform enum's integer value is used directly as the sprite index, so enum values must
    /// line up with the sprite order in the "inputs" asset.
    /// </summary>
    public static string getInputTextAsset(this TextAssetsGenericInputs _input) { return getInputTextAsset((int)_input); }
    public static string getInputTextAsset(this TextAssetsKBMInputs _input) { return getInputTextAsset((int)_input); }
    public static string getInputTextAsset(this TextAssetsPSInputs _input) { return getInputTextAsset((int)_input); }
    public static string getInputTextAsset(this TextAssetsSDInputs _input) { return getInputTextAsset((int)_input); }
    public static string getInputTextAsset(this TextAssetsSwInputs _input) { return getInputTextAsset((int)_input); }
    public static string getInputTextAsset(this TextAssetsXBInputs _input) { return getInputTextAsset((int)_input); }

    private static string getInputTextAsset(int _index)
    {
        // For example, index 12 gives <sprite="inputs" index=12>.
        return $"<sprite=\"inputs\" index={_index}>";
    }


    public static string getInputTextAsset(this TextAssetsGenericInputs _input, Color _colour, bool _force = false) { return getInputTextAsset((int)_input, _colour, _force); }
    public static string getInputTextAsset(this TextAssetsKBMInputs _input, Color _colour, bool _force = false) { return getInputTextAsset((int)_input, _colour, _force); }
    public static string getInputTextAsset(this TextAssetsPSInputs _input, Color _colour, bool _force = false) { return getInputTextAsset((int)_input, _colour, _force); }
    public static string getInputTextAsset(this TextAssetsSDInputs _input, Color _colour, bool _force = false) { return getInputTextAsset((int)_input, _colour, _force); }
    public static string getInputTextAsset(this TextAssetsSwInputs _input, Color _colour, bool _force = false) { return getInputTextAsset((int)_input, _colour, _force); }
    public static string getInputTextAsset(this TextAssetsXBInputs _input, Color _colour, bool _force = false) { return getInputTextAsset((int)_input, _colour, _force); }

    /// <summary>
    /// Unless _force is set, indices that canSwapColour refuses fall back to the plain tag with no
    /// tint. The colour is written as RRGGBBAA hex, so Color.red at index 5 gives
    /// &lt;sprite="inputs" index=5 color=#FF0000FF&gt;.
    /// </summary>
    private static string getInputTextAsset(int _index, Color _colour, bool _force = false)
    {
        if (!_force && !canSwapColour(_index)) { return getInputTextAsset(_index); }
        return $"<sprite=\"inputs\" index={_index} color=#{ColorUtility.ToHtmlStringRGBA(_colour)}>";
    }

    /// <summary>
    /// Indices 48 to 55 and 126, 128, 130 and 132 keep their own colours, and every other index may
    /// be tinted. The check runs on the raw index, whichever platform enum produced it.
    /// </summary>
    private static bool canSwapColour(int _input_index)
    {
        switch (_input_index)
        {
            case 48:
            case 49:
            case 50:
            case 51:
            case 52:
            case 53:
            case 54:
            case 55:
            case 126:
            case 128:
            case 130:
            case 132:
                {
                    return false;
                }
            default:
                {
                    return true;
                }
        }
    }

    /// <summary>
    /// Only the first character of the localised verb is raised via firstToUpper; without
    /// _capital_first the text is returned unchanged.
    /// </summary>
    public static string toString(this InputActionType _action, bool _kbm, bool _capital_first)
    {
        if (!_capital_first) { return _action.toString(_kbm); }
        return _action.toString(_kbm).firstToUpper();
    }

    /// <summary>
    /// Looks the verb up in the UI localisation asset and passes a lambda that returns the English
    /// word as the fallback. CLICK_OR_PRESS uses the click key and word when _kbm is true and press
    /// otherwise; other action types throw.
    /// </summary>
    public static string toString(this InputActionType _action, bool _kbm)
    {
        switch (_action)
        {
            case InputActionType.CLICK_OR_PRESS: return LocalisationHelper.checkTranslation(localisation_asset, _kbm ? loc_click_key : loc_press_key, () => { return _kbm ? english_click : english_press; }, true);
            case InputActionType.PRESS: return LocalisationHelper.checkTranslation(localisation_asset, loc_press_key, () => { return english_press; }, true);
            case InputActionType.HOLD: return LocalisationHelper.checkTranslation(localisation_asset, loc_hold_key, () => { return english_hold; }, true);
            default: throw new ArgumentException($"No string set up for input action type {_action}");
        }
    }

    /// <summary>
    /// English fallback words, paired with the localisation keys below.
    /// </summary>
    private static string english_press { get { return "press"; } }
    private static string english_hold { get { return "hold"; } }
    private static string english_click { get { return "click"; } }
    private static BraleRo.AssetKey localisation_asset { get { return LocalisationHelper.ui_asset; } }
    private static string loc_press_key { get { return "Input [press]"; } }
    private static string loc_hold_key { get { return "Input [hold]"; } }
    private static string loc_click_key { get { return "Input [click]"; } }
}


/// <summary>
/// Per-prompt settings: one sprite per platform plus an optional action verb; action_type is only
/// read when action_word is true.
/// </summary>
[Serializable]
public struct InputAssetPerType
{
    public TextAssetsKBMInputs kbm;

    public TextAssetsPSInputs psController;

    public TextAssetsSDInputs steamdeck;

    public TextAssetsSwInputs switchController;

    public TextAssetsXBInputs xboxController;

    public TextAssetsGenericInputs controller_fallback;

    public bool action_word;
    [ConditionalField("action_word")]
    public InputActionType action_type;

    public string getText(PlayerInput _input, bool _capital_first) { return getText(_input.getInputType(), _capital_first); }

    /// <summary>
    /// KBM and UNKNOWN count as keyboard input, so CLICK_OR_PRESS reads "click" there and "press"
    /// on any gamepad. When reverseInputActionWord is true the icon comes first, and the verb's
    /// trailing space ends the string. Example: action_word on, HOLD, KBM, capital first, normal
    /// order gives "Hold " and then the kbm sprite tag inside the 125% size tags.
    /// </summary>
    public string getText(InputType _input_type, bool _capital_first)
    {
        if (LocalisationHelper.reverseInputActionWord())
        {
            return getTextAsset(_input_type) + (action_word ? action_type.toString(_input_type == InputType.KBM || _input_type == InputType.UNKNOWN, _capital_first) + " " : "");
        }
        else
        {
            return (action_word ? action_type.toString(_input_type == InputType.KBM || _input_type == InputType.UNKNOWN, _capital_first) + " " : "") + getTextAsset(_input_type);
        }
    }


    public string getText(PlayerInput _input, Color _colour, bool _capital_first) { return getText(_input.getInputType(), _colour, _capital_first); }
    /// <summary>
    /// Same composition as the untinted getText, but the icon goes through the tinting path, which
    /// still leaves colour-locked indices untinted.
    /// </summary>
    public string getText(InputType _input_type, Color _colour, bool _capital_first)
    {
        if (LocalisationHelper.reverseInputActionWord())
        {
            return getTextAsset(_input_type, _colour) + (action_word ? action_type.toString(_input_type == InputType.KBM || _input_type == InputType.UNKNOWN, _capital_first) + " " : "");
        }
        else
        {
            return (action_word ? action_type.toString(_input_type == InputType.KBM || _input_type == InputType.UNKNOWN, _capital_first) + " " : "") + getTextAsset(_input_type, _colour);
        }
    }

    public string getTextAsset(PlayerInput _input) { return getTextAsset(_input.getInputType()); }
    /// <summary>
    /// UNKNOWN reuses the keyboard sprite and G_UNKNOWN uses controller_fallback; each icon is
    /// wrapped in 125% size tags by sandwichString. Any other InputType throws ArgumentException.
    /// </summary>
    public string getTextAsset(InputType _input)
    {
        switch (_input)
        {
            case InputType.UNKNOWN: return InputsHelper.getInputTextAsset(kbm).sandwichString("<size=125%>", "</size>");
            case InputType.KBM: return InputsHelper.getInputTextAsset(kbm).sandwichString("<size=125%>", "</size>");
            case InputType.G_PS: return InputsHelper.getInputTextAsset(psController).sandwichString("<size=125%>", "</size>");
            case InputType.G_XBOX: return InputsHelper.getInputTextAsset(xboxController).sandwichString("<size=125%>", "</size>");
            case InputType.G_SWITCH: return InputsHelper.getInputTextAsset(switchController).sandwichString("<size=125%>", "</size>");
            case InputType.STEAM_DECK: return InputsHelper.getInputTextAsset(steamdeck).sandwichString("<size=125%>", "</size>");
            case InputType.G_UNKNOWN: return InputsHelper.getInputTextAsset(controller_fallback).sandwichString("<size=125%>", "</size>");
            default: throw new ArgumentException($"No text asset set up for input type {_input}!");
        }
    }

    /// <summary>
    /// Tinted form of the mapping above; _force is passed through so colour-locked indices can
    /// still be tinted on request.
    /// </summary>
    public string getTextAsset(InputType _input, Color _colour, bool _force = false)
    {
        switch (_input)
        {
            case InputType.UNKNOWN: return InputsHelper.getInputTextAsset(kbm, _colour, _force).sandwichString("<size=125%>", "</size>");
            case InputType.KBM: return InputsHelper.getInputTextAsset(kbm, _colour, _force).sandwichString("<size=125%>", "</size>");
            case InputType.G_PS: return InputsHelper.getInputTextAsset(psController, _colour, _force).sandwichString("<size=125%>", "</size>");
            case InputType.G_XBOX: return InputsHelper.getInputTextAsset(xboxController, _colour, _force).sandwichString("<size=125%>", "</size>");
            case InputType.G_SWITCH: return InputsHelper.getInputTextAsset(switchController, _colour, _force).sandwichString("<size=125%>", "</size>");
            case InputType.STEAM_DECK: return InputsHelper.getInputTextAsset(steamdeck, _colour, _force).sandwichString("<size=125%>", "</size>");
            case InputType.G_UNKNOWN: return InputsHelper.getInputTextAsset(controller_fallback, _colour, _force).sandwichString("<size=125%>", "</size>");
            default: throw new ArgumentException($"No text asset set up for input type {_input}!");
        }
    }

}
