/*
 * Lists input shortcuts for keyboard and mouse, or for the last controller type used, in two text
 * columns. Each column is built from an inspector list of ShortcutType. Every entry has a bold
 * localised title, with an English fallback, followed by the binding text looked up in
 * shortcuts_data for that input type. setupPage chooses the initial view from the player's current
 * input and links the close button to the keyboard button. The close button is also stored so both
 * destroy overrides can clear its up-navigation.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Localisation;
using static GaldeRex.Extensions.String.StringExtensions;
using static GaldeRex.Extensions.Unity.UnityExtensions;
using BraleRo;

namespace Codex
{
    public class CodexRoleShortcuts : CodexPage, IAmLocalised
    {
        /// <summary>
        /// getLocKey builds keys from the member names, so renaming a member changes its
        /// localisation key. Explicit values start new blocks at 100 and 200.
        /// </summary>
        public enum ShortcutType
        { 
            INVESTIGATE,
            ARREST,
            TOOL_COLOUR,
            BOAT_LEVER_TOGGLE,
            LOCK_KEYWORD_HOVER,
            ROTATE_STAMP,
            PAUSE,
            CROSS_OUT_SUSPECT,
            PEN_TOGGLE = 100,
            ERASER_TOGGLE,
            TICK_SUSPECT = 200,
            SELECT_SUSPECT,
            PLACE_PIN,
            INSPECT_KEYWORDS,
            CONNECT_PINS,
        }

        private JiggleButton close_button;

        private PlayerInput player_input;
        [SerializeField] private InputShortcutsSO shortcuts_data;
        [Header("References")]
        [SerializeField] private TMP_Text title_text;
        [SerializeField] private TMP_Text short_cut_text;
        [SerializeField] private TMP_Text short_cut_text_2;
        [SerializeField] private Button keyboard_button;
        [SerializeField] private Button controller_button;
        [Header("Settings")]
        [SerializeField] private List<ShortcutType> kbm_shortcuts;
        [SerializeField] private List<ShortcutType> kbm_shortcuts_p2;
        [SerializeField] private List<ShortcutType> controller_shortcuts;
        [SerializeField] private List<ShortcutType> controller_shortcuts_p2;

        /// <summary>
        /// Used for controller bindings; it defaults to G_XBOX until setupPage sees a non-keyboard
        /// input.
        /// </summary>
        private InputType last_controller_input = InputType.G_XBOX;

        /// <summary>
        /// Only the controller path selects the close button, giving controller users an initial
        /// focus.
        /// </summary>
        public void setupPage(JiggleButton _close_button, PlayerInput _player_input)
        {
            player_input = _player_input;

            InputType input_type = player_input.getInputType();

            close_button = _close_button;

            close_button.setNavigationDown(keyboard_button);
            keyboard_button.setNavigationUp(close_button);

            if (input_type == InputType.KBM)
                setKeyboardCGOn();
            else
            {
                last_controller_input = input_type;
                setControllerCGOn();
                close_button.Select();
            }
        }

        /// <summary>
        /// Each shortcut adds two lines: its bold title and then its binding, each ending in a
        /// newline. Example: two entries produce four lines. An empty list returns "". Controller
        /// lists use last_controller_input, not a live query.
        /// </summary>
        private string getText(List<ShortcutType> shortcuts, bool _kbm)
        {
            InputType input_type = _kbm ? InputType.KBM : last_controller_input;
            string text = "";
            for (int i = 0; i < shortcuts.Count; i++)
                text += $"{Localisation.LocalisationHelper.checkTranslation(localisation_asset, getLocKey(shortcuts[i]), () => englishTitle(shortcuts[i]), false).bold()}\n{shortcuts_data[shortcuts[i], input_type, true]}\n";

            return text;
        }

        /// <summary>
        /// Fallback titles used when checkTranslation finds no translation; any value not listed
        /// yields "".
        /// </summary>
        private string englishTitle(ShortcutType _shortcut)
        {
            switch (_shortcut)
            {
                case ShortcutType.INVESTIGATE:
                    return "Investigate/Interact";
                case ShortcutType.ARREST:
                    return "Arrest";
                case ShortcutType.TOOL_COLOUR:
                    return "Change Tool Colour";
                case ShortcutType.BOAT_LEVER_TOGGLE:
                    return "Toggle Boat Lever";
                case ShortcutType.LOCK_KEYWORD_HOVER:
                    return "Lock Keywords Hover";
                case ShortcutType.ROTATE_STAMP:
                    return "Rotate Stamps";
                case ShortcutType.PAUSE:
                    return "Pause";
                case ShortcutType.CROSS_OUT_SUSPECT:
                    return "Cross Out Suspect";
                case ShortcutType.PEN_TOGGLE:
                    return "Toggle Pen";
                case ShortcutType.ERASER_TOGGLE:
                    return "Toggle Rubber";
                case ShortcutType.TICK_SUSPECT:
                    return "Tick Suspect";
                case ShortcutType.SELECT_SUSPECT:
                    return "Select Suspect";
                case ShortcutType.PLACE_PIN:
                    return "Place Pin";
                case ShortcutType.INSPECT_KEYWORDS:
                    return "Inspect Keywords";
                case ShortcutType.CONNECT_PINS:
                    return "Connect Pins";
            }

            return "";
        }

        private AssetKey localisation_asset => LocalisationHelper.ui_asset;

        private string loc_kbm_title_key => "KBM";
        private string loc_controller_title_key => "Controller";

        /// <summary>
        /// Both columns and the title are rebuilt together, with spacing set before the text is
        /// assigned.
        /// </summary>
        public void setKeyboardCGOn()
        {
            title_text.text = Localisation.LocalisationHelper.checkTranslation(localisation_asset, loc_kbm_title_key, () => englishKBM(), false);
            checkSpacing();
            short_cut_text.text = getText(kbm_shortcuts, true);
            short_cut_text_2.text = getText(kbm_shortcuts_p2, true);
        }

        public void setControllerCGOn()
        {
            title_text.text = LocalisationHelper.checkTranslation(localisation_asset, loc_controller_title_key, () => englishController(), false);
            checkSpacing();
            short_cut_text.text = getText(controller_shortcuts, false);
            short_cut_text_2.text = getText(controller_shortcuts_p2, false);
        }

        /// <summary>
        /// Traditional Chinese gets -5 line spacing and every other language 0. Both branches
        /// assign both texts, so switching languages restores the default.
        /// </summary>
        private void checkSpacing()
        {
            if(BraleRoHandler.instance.current_language == Languages.CHINESE_TRADITIONAL)
            {
                short_cut_text.lineSpacing = -5;
                short_cut_text_2.lineSpacing = -5;
            }
            else
            { 
                short_cut_text.lineSpacing = 0;
                short_cut_text_2.lineSpacing = 0;
            }
        }
        
        private string englishKBM() => "Keyboard And Mouse";
        private string englishController() => "Controller";

        /// <summary>
        /// Example: PAUSE gives the key "PAUSE [sc_name]".
        /// </summary>
        private string getLocKey(ShortcutType _type) => $"{_type} [sc_name]";

        public override void immidiateDestroy()
        {
            close_button.clearUpSelectable();
            base.immidiateDestroy();
        }

        public override void fadeOutAndDestroy()
        {
            close_button.clearUpSelectable();
            base.fadeOutAndDestroy();
        }
    }
}
