/*
 * Lets the player step between save profiles and rename the current one from the main menu.
 * Profiles are shown counting from 1, while SaveHandler's save_file_number counts from 0. Stepping
 * changes the settings save number, reads the profile back and clamps it, updates the arrow
 * buttons, and asks the main menu to refresh its save-dependent buttons. Name edits are written
 * into the metadata on every change but only saved when editing ends. An empty name is shown as a
 * numbered placeholder.
 */
using System;
using BraleRo;
using Localisation;
using Save;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MainMenu {
    public class SaveProfileSelection : MonoBehaviour, IAmLocalised {
        private int profile_number = 1;

		[Header("References")]
		[SerializeField] private MainMenu main_menu;
		[SerializeField] private PlayerInput input;
		[SerializeField] private TMP_InputField name_input_text;
		[SerializeField] private Button left_button;
		[SerializeField] private Button right_button;

		void Start() {
			profile_number = SaveHandler.instance.save_file_number + 1;
			onProfileChange();
		}

		public void changeProfile(bool _direction) {
			SettingsHandler.save_number += _direction ? 1 : -1;
			// The shown number is read back from SaveHandler after the settings change and clamped
			// to 1..max_save_files.
			profile_number = Mathf.Clamp(SaveHandler.instance.save_file_number + 1, 1, SaveHandler.max_save_files);

			// On gamepad, reaching either end moves focus to the remaining arrow, because the
			// arrow pointing past the end becomes non-interactable.
			if(InputsHelper.getInputType(input) != InputType.KBM) {
				if(profile_number == 1) 
					right_button.Select();
				else if(profile_number == SaveHandler.max_save_files)
					left_button.Select();
			}
			
			onProfileChange();
			main_menu.checkSaveReliantUI();
		}

		private void onProfileChange() {
			checkName();
			left_button.interactable = profile_number > 1;
			right_button.interactable = profile_number < SaveHandler.max_save_files;
		}

		/// <summary>
		/// This is used by the input field
		/// </summary>
		public void onNameChange(string _name) {
			GameHandler.MetaData.file_name = _name.Trim();
		}
		public void onEndEdit(string _name) {
			onNameChange(_name);
			SaveHandler.instance.saveMetaData();
			checkName();
		}


		public void checkName() {
			if(GameHandler.MetaData.file_name.Length > 0) {
				name_input_text.SetTextWithoutNotify(GameHandler.MetaData.file_name);
			} else {
				// SetTextWithoutNotify does not fire the change callback, so the placeholder is
				// not written into file_name.
				name_input_text.SetTextWithoutNotify(LocalisationHelper.checkTranslationWithData(localisation_asset, loc_save_key, englishSave, profile_number));
			}
		}

		//  ------ LOCALISATION -------
		private string englishSave(string d1) => $"Save {d1}";
		private AssetKey localisation_asset => LocalisationHelper.ui_asset;
		private string loc_save_key => "MM [save]";
	}
}
