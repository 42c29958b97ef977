/*
 * Shows an instruction line in a menu, optionally followed by a smaller hint that names the select
 * and cancel inputs. The hint is looked up through a localisation key filled with data, and
 * englishTooltip builds it when no translation applies. The input labels are read from the
 * PlayerInput given to setUpReferences.
 */
using BraleRo;
using Localisation;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using GaldeRex.Menus;


namespace Visual
{
    public class GameInstructionsManager : MenuController, IAmLocalised
    {
        [SpaceAttribute]
        [HeaderAttribute("Instructions")]
        [SerializeField]
        private TMP_Text instruction_text = null;

        [SerializeField]
        private InputAssetPerType select_input = default;

        [SerializeField]
        private InputAssetPerType cancel_input = default;

        private PlayerInput player_input;

        public void setUpReferences(PlayerInput _input)
        {
            player_input = _input;
        }

        public void setInstructions(string _instruction)
        {
            // The hint is appended only when tooltips are enabled, on a new line at 90% size, and
            // the menu is then opened.
            instruction_text.text = _instruction + (SettingsHandler.display_tooltips ? "\n<size=90%>" + getTooltipText() + "</size>" : "");

            openMenu();
        }

        private string getTooltipText()
        {
            // The input labels are read through player_input, so setUpReferences should be called
            // first.
            return LocalisationHelper.checkTranslationWithData(localisation_asset, loc_tooltip_key, englishTooltip, select_input.getText(player_input, true), cancel_input.getText(player_input, true), true);
        }

        private string englishTooltip(string _data_1, string _data_2)
        {
            return _data_1 + " to select role. " + _data_2 + " to cancel.";
        }

        private static string loc_tooltip_key { get { return "AbilityInstructionManager [tooltip]"; } }
        private static AssetKey localisation_asset { get { return LocalisationHelper.ui_asset; } }
    }
}
