/*
 * Drives the main menu screen. On start it shows or hides the buttons that need a save, starts the
 * rain ambience and menu music, and picks the community icon for the current language. Starting a
 * new game over an existing save goes through a confirmation that abandons the run and deletes the
 * save. It then calls startNewGame again so the no-save branch runs, which either plays the intro
 * cutscene for a first-time player or opens the region map. Quitting also goes through the shared
 * confirmation menu. checkSaveReliantUI is public so the profile selector can refresh these
 * buttons after the active save changes.
 */
using System;
using Audio;
using GaldeRex;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Numbers;
using GaldeRex.Extensions.Unity;
using GaldeRex.Maybe;
using GaldeRex.Menus;
using BraleRo;
using Localisation;
using Save;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MainMenu {
    public class MainMenu : MenuBase, IAmLocalised {
		// ------ REFERENCES ------
		[SerializeField] private RegionsSO regions_data;

		[Header("References")]
		[SerializeField] private RectTransform title_rect;
        [SerializeField] private VerticalLayoutGroup buttons_vert_layout;
        [SerializeField] private Button continue_button;
        [SerializeField] private Button stats_button;
        [SerializeField] private ConfirmationMenu confirmation_menu;
        [SerializeField] private MultiConfirmationMenu multi_confirmation_menu;
        [SerializeField] private Button new_game_button;
		[SerializeField] private MapManager map;

		[Header("Special Localisation Settings")]
		[SerializeField] private Image community_button_image;
		[SerializeField] private Sprite discord_icon;
		[SerializeField] private Sprite qq_icon;

        /// <summary>
        /// Default target for gamepad focus: Continue when it is shown, otherwise New Game.
        /// </summary>
        protected override Selectable select_device_change => continue_button.gameObject.activeSelf ? continue_button : new_game_button;

        private void Start() {
			checkSaveReliantUI();
			AudioHandler.Atmo.stopAllAtmoAndStart(Atmo.RAIN, 1f);
			AudioHandler.Music.playMusic(Music.A_MT);

			community_button_image.sprite = BraleRoHandler.instance.current_language == LanguageKey.CHINA ? qq_icon : discord_icon;
			community_button_image.sizeToFit();

			// A button is only pre-selected on gamepad; with mouse and keyboard nothing starts
			// highlighted.
			if (StaticHelper.isUsingGamepad(input)) select_device_change.Select();
		}

		/// <summary>
		/// Turns off the buttons that require a save file if there isn't one
		/// </summary>
		public void checkSaveReliantUI() {
			// Continue depends on a valid game save and stats on a stats save. The map is also
			// told, so it can refresh for the current save.
			bool save_file_exists = SaveHandler.instance.doesValidGameSaveFileExist();
            checkButtonLayout(save_file_exists);
			stats_button.interactable = SaveHandler.instance.doesStatsSaveFileExist();
			map.saveFileChanged();
		}
        private void checkButtonLayout(bool _save_file_exists) {
            // Without Continue there is one button fewer, so the spacing widens from 65 to 100.
            buttons_vert_layout.spacing = _save_file_exists ? 65 : 100;
			continue_button.gameObject.SetActive(_save_file_exists);
			continue_button.interactable = _save_file_exists;
		}

		public void continueGame() {
			GameHandler.instance.continueGame();
		}

		public void startNewGame() {
			if(SaveHandler.instance.doesGameSaveFileExist()) {
				// On confirm, the save is deleted before the recursive call, so
				// doesGameSaveFileExist is then false and the call does not return to this
				// confirmation. Refocus is turned off on confirm because a new screen follows, and
				// turned on when cancelling so focus returns to the menu.
				openConfirmationMenu(confirmation_menu, Localisation.LocalisationHelper.checkTranslation(localisation_asset, loc_conf_overwrite_key, englishConfirmOverwrite), () => {
					GameHandler.instance.abandonRun();
					SaveHandler.instance.deleteSave();
					should_refocus_on_confirmation_close = false;
                    checkButtonLayout(false);
                    confirmation_menu.closeMenu();
					startNewGame();
				}, () => {
					should_refocus_on_confirmation_close = true;
					confirmation_menu.closeMenu();
				});
			} else {
				// First-time players, who have neither played the office tutorial nor seen the
				// intro cutscene, get a new office run with a clock case and go straight to the
				// intro cutscene. Everyone else picks a region through the map.
				if(!GameHandler.StatsData.tutorials_played.Contains(Tutorial.Tutorials.OFFICE_MAIN) && !GameHandler.MetaData.intro_cutscene_played) {
					GameHandler.instance.startNewGame(Regions.OFFICE, CaseType.CLOCK.maybe());
					GameHandler.instance.moveToSceneWhenPossible("IntroCutscene", false);
				} else {
					map.setUpAndOpen(this);
				}
			}
		}

		public void checkQuitGame() {
			openConfirmationMenu(confirmation_menu, Localisation.LocalisationHelper.checkTranslation(localisation_asset, loc_conf_quit_key, englishConfirmQuit), quitGame, confirmation_menu.closeMenu);
		}

		public void openUrl(string _url) {
			StaticHelper.openUrl(_url);
		}

		public void openCommunityLink() {
			// The link follows the same language check as the icon chosen in Start.
			if(BraleRoHandler.instance.current_language == LanguageKey.CHINA)
				StaticHelper.openUrl("https://qm.qq.com/q/examplegroup");
			else
				StaticHelper.openUrl("https://discord.gg/exampleinvite");
		}

		public void openCredits() {
			GameHandler.instance.playCreditsFromMainMenu();
		}


		// Just used for the demo now
		private void startDemoRegion(Regions _region) {
			GameHandler.instance.moveToScene("LevelTransitionScene");
		}

		// Just used for the demo now
		private void replayTutorial() {
			// The run is flagged as a tutorial replay after it is created and before the game
			// scene loads.
			GameHandler.instance.startNewGame(Regions.DEMO, CaseType.CLOCK.maybe());
			GameHandler.State.setIsTutorialReplay();
			GameHandler.instance.moveToScene("GameScene");
		}

		//  ------ LOCALISATION -------
		private string englishConfirmQuit() => "Are you sure you wish to quit?";
		private string englishConfirmOverwrite() => "Starting a new game will abandon your current run, are you sure you wish to proceed?";
		private string englishConfirmTitle() => "Select Difficulty";
		private string englishConfirmStandard() => "Standard";
		private string englishConfirmQuirk(string _data) => $"Challenge {_data}";
		private string englishConfirmTutorial() => "Replay Tutorial";

		/// <summary>
		/// Dialog text is looked up in the UI localisation asset under these keys, with the English
		/// methods above as fallbacks.
		/// </summary>
		private AssetKey localisation_asset => LocalisationHelper.ui_asset;
		private string loc_conf_quit_key => "MainMenu [quit]";
		private string loc_conf_overwrite_key => "MainMenu [overwrite]";
		private string loc_conf_title_key => "MultiConfirm [title]";
		private string loc_conf_standard_key => "MultiConfirm [standard]";
		private string loc_conf_quirk_key => "MultiConfirm [quirk]";
		private string loc_conf_tuto_key => "MultiConfirm [tuto]";
	}
}
