/*
 * Saves the CustomLeadPreset given to setSaving as a JSON file in the custom leads folder, under a
 * name the user types. Opening the menu rereads the existing preset file names and fills the name
 * field with the prime suspect set's name. setName checks each name and enables the save button
 * only for valid names. trySave reads that button state and asks for confirmation when the name is
 * already taken; otherwise it saves at once. forceSave closes the menu on success and shows a
 * localised error on failure.
 */
using GaldeRex;
using GaldeRex.Extensions.Collections;
using GaldeRex.Save;
using GaldeRex.Save.Json;
using GaldeRex.UI;
using Localisation;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;
using BraleRo;

namespace MainMenu
{
    public class SaveCustomMenu : MenuBase, IAmLocalised
    {
        [Header("References")]
        [SerializeField]
        private TMP_InputField name_field;
        [SerializeField]
        private TMP_Text result_text;
        [SerializeField]
        private Button save_button;
        [SerializeField]
        private ConfirmationMenu override_menu;



        /// <summary>
        /// LoadCustomMenu reads these same values, so changing either one changes where both menus
        /// save and look for presets.
        /// </summary>
        public static string custom_leads_folder = "/CustomLeads/";
        public static string custom_lead_save_ext = ".lead";

        /// <summary>
        /// trySave compares these entries with save_name plus the extension, so they must be in
        /// that same form to detect an overwrite.
        /// </summary>
        private List<string> exisiting_presets = new List<string>();

        public string save_name { get; private set; } = "";
        public CustomLeadPreset to_save { get; private set; }


        public void setSaving(CustomLeadPreset _preset)
        {
            this.to_save = _preset;
        }

        protected override void onMenuOpening()
        {
            base.onMenuOpening();

            this.exisiting_presets = FileHandler.getFilesInDirectory(custom_leads_folder, custom_lead_save_ext, false, true).ToList();

            // Setting the text without notify does not trigger setName, so it is called directly
            // on the next step to check the name and update the button.
            this.name_field.SetTextWithoutNotify(to_save.prime_suspects.set_name);

            this.setName(to_save.prime_suspects.set_name);
        }

        public void setName(string _save_name)
        {
            this.save_name = _save_name;
            // The button's interactable state also serves as the validity flag that trySave
            // checks.
            this.save_button.interactable = seemsValid(save_name);
            if(this.save_button.interactable)
            {
                result_text.text = "";
            }
            else
            {
                result_text.text = LocalisationHelper.checkTranslation(this.localisation_asset, this.loc_invalid_file_name_key, this.englishInvalidFileName);
            }
        }



        #region Localisation

        private string englishInvalidFileName()
        {
            return "Invalid file name.";
        }


        #endregion

        /// <summary>
        /// A valid name has at least two characters and contains no slash, backslash, dot or other
        /// character the platform forbids in file names. For example, "a" and "my.lead" fail, while
        /// "Heist" passes. Rejecting dots means the saved file is always the name plus exactly one
        /// ".lead".
        /// </summary>
        private bool seemsValid(string _name)
        {
            if (_name.Length < 2) { return false; }
            if (_name.Contains('/')) { return false; }
            if (_name.Contains('.')) { return false; }
            if (_name.Contains('\\')) { return false; }
            var invalid_chars = Path.GetInvalidFileNameChars();
            if (_name.Any(_c => invalid_chars.Contains(_c))) { return false; }
            return true;
        }

        public void trySave()
        {
            // A name that failed seemsValid never reaches the save step, even if trySave is called
            // directly.
            if (!save_button.interactable)
            {
                return;
            }

            if(exisiting_presets.Contains(save_name + custom_lead_save_ext))
            {
                // Confirming runs forceSave; cancelling does nothing and leaves the menu open.
                this.openConfirmationMenu(this.override_menu, this.overrideConfirmationText(), this.forceSave, ()=> { });
                return;
            }

            forceSave();
        }

        private string overrideConfirmationText()
        {
            return LocalisationHelper.checkTranslation(this.localisation_asset, this.loc_override_confirmation_key, this.englishOverrideConfirmation);
        }

        #region Localisation

        private string englishOverrideConfirmation()
        {
            return "Are you sure you wish to override this preset?";
        }


        #endregion


        private void forceSave()
        {
            // The save's boolean result decides whether the menu closes or stays open with an
            // error.
            if (JsonSaveHandler.SaveData<CustomLeadPreset>(to_save, save_name + custom_lead_save_ext, custom_leads_folder, true))
            {
                this.closeMenu();
            }
            else
            {
                this.result_text.text = LocalisationHelper.checkTranslation(this.localisation_asset, this.loc_saving_failed_key, this.englishFailedToSave);
            }
        }

        #region Localisation

        private string englishFailedToSave()
        {
            return "Preset failed to save.";
        }


        private AssetKey localisation_asset { get => LocalisationHelper.misc_asset; }

        private string loc_override_confirmation_key { get => "CustomLeadMenu [override]"; }

        private string loc_saving_failed_key { get => "CustomLeadMenu [save_fail]"; }

        private string loc_invalid_file_name_key { get => "CustomLeadMenu [invalid_name]"; }
        #endregion
    }
}
