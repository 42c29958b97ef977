/*
 * Runs the game's flow jobs from the command line by calling the methods the scene scripts'
 * buttons call, letting the scenes settle after each call and printing what the menus and save
 * handler then hold. The jobs boot the game, move to the scene they need, find or make its menu
 * objects and read their private fields through Board.read. The settings and profile jobs check
 * every argument against the menus' own limits (slider ranges, dropdown options, profile count)
 * before any control is touched, so a bad value throws a UsageException and changes nothing.
 * printProfile, printFiles and printSettings report the current SaveHandler, SettingsHandler and
 * the user's data folder at the end of several jobs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// Jobs of the game's flow: boot, saves and continue, settings, save profiles, stats and custom leads, each through
	/// the calls the scene scripts make (MainMenu, CaseHandler, SaveProfileSelection, StatsMenu, CustomLeadMenu).
	/// </summary>
	public static partial class Jobs
	{
		#region [Scenes]

		/// <summary>A scene move as the game makes it (GameHandler, TransitionHandler, AsyncSceneLoader), run until it ended.</summary>
		public static void moveToScene(string _scene)
		{
			GameHandler.instance.moveToScene(_scene);
			// Settling lets callers find the new scene's objects as soon as this returns.
			Scenes.settle();
		}

		#endregion

		#region [Printing]

		/// <summary>
		/// The per-user data folder is named by the Steam 64-bit user id under the persistent data
		/// path; printFiles lists everything below it.
		/// </summary>
		public static string userFolder => Path.Combine(Application.persistentDataPath, SteamHandler.getUser64BitID());

		public static void printProfile()
		{
			var save = SaveHandler.instance;
			var meta = save.meta_data;
			// save_file_number counts from zero, while the player's profiles count from one: file
			// number 0 prints as Profile 1, matching the 1 to max_save_files range the profile job
			// takes.
			Console.WriteLine($"Profile {save.save_file_number + 1} (save file number {save.save_file_number}), name \"{meta.file_name}\"");
			Console.WriteLine($"Meta: difficulty {meta.difficulty}, intro played {meta.intro_cutscene_played}, custom mode unlocked {meta.custom_mode_unlocked}, summed tiers {meta.getSummedTiers()}");
			// Regions are ordered by key so the progression lines come out in the same order on
			// every run.
			foreach (var (region, progress) in meta.getProgressionUnserialized().OrderBy(p => p.Key))
				Console.WriteLine($"  {region}: tier {progress.tier} (using {progress.using_tier}), xp {progress.xp}, runs {progress.runs_succeeded}/{progress.runs_attempted} won, streak {progress.current_streak}");
			Console.WriteLine($"  unlocked: {string.Join(", ", Enum.GetValues<Regions>().Where(meta.regionUnlocked))}");
			var stats = save.stats_data;
			Console.WriteLine($"Stats: {stats.run_stats.Count} runs ({stats.run_stats.Count(r => r.run_won)} won), {stats.roles_discovered.Count} roles and {stats.location_discovered.Count} locations discovered, "
				+ $"{stats.played_case_quirks.Count} quirks played, tutorials [{string.Join(", ", stats.tutorials_played)}], prime suspects won [{string.Join(", ", stats.prime_suspects_won)}]");
		}

		public static void printFiles()
		{
			Console.WriteLine($"Files under {userFolder}:");
			// A missing folder prints "(none)" instead of letting Directory.GetFiles throw.
			if (!Directory.Exists(userFolder)) { Console.WriteLine("  (none)"); return; }
			// Files in subfolders are included, sorted by full path, each shown relative to the
			// user folder with its size in bytes.
			foreach (var file in Directory.GetFiles(userFolder, "*", SearchOption.AllDirectories).OrderBy(f => f))
				Console.WriteLine($"  {Path.GetRelativePath(userFolder, file)} ({new FileInfo(file).Length} bytes)");
		}

		#endregion

		/// <summary>The settings menu as the main menu opens it, its controls as the scene holds them (Data/Scenes).</summary>
		public static SettingsMenu openSettingsMenu()
		{
			// Scenes.make returns the made objects and the first is the menu; it settles once
			// before openMenu and once after, so the opening has finished before its controls are
			// read.
			var menu = (SettingsMenu)Scenes.make(typeof(SettingsMenu))[0];
			Scenes.settle();
			menu.openMenu();
			Scenes.settle();
			return menu;
		}

		/// <summary>
		/// A setting as the menu's control takes it, checked against the control (a slider's range, a dropdown's options)
		/// before anything is set; returns the player's change: the slider moved or the option picked (a new language
		/// confirmed: the game restarts at the main menu, so the change is made on the settings menu open then).
		/// </summary>
		static Action settingChange(SettingsMenu _menu, string _name, string _value)
		{
			// Looks up the settings menu when a change is applied, not when it is checked: after a
			// confirmed language change restarts at the main menu, later changes land on the
			// settings menu open then, or on a freshly made one.
			SettingsMenu open() => Scenes.find<SettingsMenu>() ?? openSettingsMenu();
			switch (_name)
			{
				case "master" or "music" or "atmo" or "sfx":
					var slider = Board.read<UnityEngine.UI.Slider>(_menu, _name + "_volume");
					// The invariant culture makes "0.5" parse on any system locale, while "0,5" is
					// refused.
					if (!float.TryParse(_value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float volume))
						throw new UsageException($"The {_name} slider takes a number, not {_value}");
					// The value is checked against the slider's own range here, before the
					// returned change ever runs.
					if (volume < slider.minValue || volume > slider.maxValue) throw new UsageException($"The {_name} slider goes from {slider.minValue} to {slider.maxValue}, not {_value}");
					// The slider is read again from the menu open at apply time, not from the one
					// checked above.
					return () => Board.read<UnityEngine.UI.Slider>(open(), _name + "_volume").value = volume;
				case "language" or "tooltips":
					// The tooltips dropdown sits in the field show_tooltips; language keeps its
					// own name.
					string field = _name == "language" ? "language" : "show_tooltips";
					var options = Board.read<TMPro.TMP_Dropdown>(_menu, field).options.Select(_o => _o.text).ToList();
					// Language is matched by its listed text ignoring case, so "english" finds
					// "English"; tooltips takes an option index, so "1" with two options gives 1
					// and "2" gives -1, which is refused below.
					int option = _name == "language" ? options.FindIndex(_o => string.Equals(_o, _value, StringComparison.OrdinalIgnoreCase))
						: int.TryParse(_value, out int o) && o >= 0 && o < options.Count ? o : -1;
					if (option < 0) throw new UsageException($"The {_name} dropdown lists {string.Join(", ", _name == "language" ? options : options.Select((_o, _i) => $"{_i} ({_o})"))}, not {_value}");
					return () =>
					{
						var menu = open();
						Board.read<TMPro.TMP_Dropdown>(menu, field).value = option;
						Scenes.settle();
						// Picking an option can open the confirmation menu (a new language); it is
						// confirmed only when it opened, and settling lets the restart run.
						var confirmation = Board.read<ConfirmationMenu>(menu, "confirmation_menu");
						if (confirmation.is_open) confirmation.comfirm();
						Scenes.settle();
					};
				default: throw new UsageException($"Unknown setting {_name} (master, music, atmo, sfx, language, tooltips)");
			}
		}

		[Job("settings", "[NAME VALUE...]   the settings menu's controls set as a player sets them (master, music, atmo, sfx 0-1; language as its dropdown lists it; tooltips 0/1), then every setting printed; a value the menu can't take changes nothing")]
		public static void settingsJob(string[] _args)
		{
			// Settings come as NAME VALUE pairs, so an odd count is refused before booting.
			if (_args.Length % 2 != 0) throw new UsageException("settings [NAME VALUE...]");
			Boot.start();
			if (_args.Length > 0)
			{
				moveToScene(GameHandler.main_menu_scene);
				var menu = openSettingsMenu();
				// ToList runs every settingChange, and with it every check, before the first
				// change is applied, so one bad pair stops all of them.
				var changes = Enumerable.Range(0, _args.Length / 2).Select(_i => settingChange(menu, _args[2 * _i], _args[2 * _i + 1])).ToList();
				// Changes are applied in argument order; a later one may act on a settings menu
				// reopened after a language change.
				changes.ForEach(_change => _change());
			}
			printSettings();
		}

		public static void printSettings()
		{
			foreach (var setting in Enum.GetValues<SettingsHandler.Settings>())
				Console.WriteLine($"{setting} = {SettingsHandler.instance.getSetting(setting)} (default {SettingsHandler.getDefault(setting)})");
			Console.WriteLine($"Language: {SettingsHandler.language} (in use: {BraleRo.BraleRoHandler.instance.current_language})");
			Console.WriteLine($"Kept in {Path.Combine(Application.persistentDataPath, PlayerPrefs.FILE_NAME)}");
		}

		[Job("profile", "[N] [name NAME]   the main menu's save profile selection: its arrows clicked to profile N (1-5), its name field typed in; prints the profile's meta and stats")]
		public static void profileJob(string[] _args)
		{
			Boot.start();
			// what the player asks, checked before a click: profiles 1 to SaveHandler.max_save_files, a name after "name"
			var steps = new List<(int? profile, string name)>();
			// "name" consumes the next argument as the name; a trailing "name" has no value, fails
			// the number parse and is refused.
			for (int i = 0; i < _args.Length; i++)
				if (_args[i] == "name" && i + 1 < _args.Length) steps.Add((null, _args[++i]));
				else if (int.TryParse(_args[i], out int number) && number >= 1 && number <= SaveHandler.max_save_files) steps.Add((number, null));
				else throw new UsageException($"profile [N] [name NAME]: the profiles are 1 to {SaveHandler.max_save_files}, not {_args[i]}");
			moveToScene(GameHandler.main_menu_scene);
			var menu = (MainMenu.SaveProfileSelection)Scenes.make(typeof(MainMenu.SaveProfileSelection))[0];
			var name_field = Board.read<TMPro.TMP_InputField>(menu, "name_input_text");
			// Hooks the name field's changes to the menu's onNameChange, so setting the text below
			// reaches the menu.
			name_field.onValueChanged.AddListener(menu.onNameChange);
			Scenes.settle();
			foreach (var (profile, name) in steps)
			{
				if (name != null)
				{
					// typed in, then the field left (its end edit)
					name_field.text = name;
					// Setting the text fires onNameChange through the listener; onEndEdit then
					// plays the field being left.
					menu.onEndEdit(name_field.text);
				}
				// the arrow toward the profile, clicked while it is open
				else for (int at = Board.read<int>(menu, "profile_number"); at != profile; at = Board.read<int>(menu, "profile_number"))
				{
					// The right arrow moves toward a higher profile, the left toward a lower one:
					// from profile 1 to 3 the right arrow is clicked twice, profile_number being
					// read again after each click.
					var arrow = Board.read<UnityEngine.UI.Button>(menu, at < profile ? "right_button" : "left_button");
					// A shut arrow throws rather than looping forever on a profile it can't reach.
					if (!arrow.interactable) throw new UsageException($"The profile arrows stop at profile {at}");
					menu.changeProfile(at < profile);
				}
				// A line is printed after each step, so a name change shows under the profile it
				// went to.
				Console.WriteLine($"Profile {Board.read<int>(menu, "profile_number")}: \"{name_field.text}\"");
			}
			Scenes.settle();
			printProfile();
			printFiles();
		}

		[Job("new-game", "[REGION] [MOVE...]   a new game as the main menu's New Game starts it (a first game plays the intro and the Clock tutorial, else the map starts REGION, clock if none, and the lead selection's first lead is picked), its case played; the game saves as it goes")]
		public static void newGameJob(string[] _args)
		{
			var args = _args.ToList();
			// The region argument is removed from the list, so what is left goes to Board.play as
			// moves.
			var region = takeRegion(args);
			startFirstLead(region);
			Board.play(args);
			printFiles();
		}

		/// <summary>The region that leads the arguments, taken from them (clock if they begin with a move).</summary>
		static Regions takeRegion(List<string> _args)
		{
			// With no arguments, or a move first, the list is left whole and Regions.OFFICE is
			// used.
			if (_args.Count == 0 || Board.isMove(_args[0])) return Regions.OFFICE;
			var region = parseRegion(_args[0]);
			_args.RemoveAt(0);
			return region;
		}
		static UnityEngine.SceneManagement.Scene SceneManagement() => UnityEngine.SceneManagement.SceneManager.GetActiveScene();

		/// <summary>The map's start of a region; after the story, clicked through, the lead selection's first lead clicked: the game scene begins its case.</summary>
		static void startFirstLead(Regions _region)
		{
			startRegion(_region);
			// Starting a region can land in the transition scene, whose story is clicked through
			// before the lead selection.
			if (GameHandler.instance.current_scene == GameHandler.transition_scene)
			{
				Console.WriteLine($"\n[{GameHandler.transition_scene}]");
				clickThroughStory();
			}
			// If the start ends anywhere but the lead selection, no lead is picked and the scene
			// is left as it stands.
			if (GameHandler.instance.current_scene != GameHandler.lead_selection_scene) return;
			var choices = Board.read<List<LeadSelection.LeadSelection>>(Scenes.find<LeadSelection.LeadSelectionManager>(), "choices");
			Console.WriteLine($"Lead picked: {describeLead(choices[0].getLead())}");
			// The first of the offered choices is always the one selected; settling lets the game
			// scene begin its case.
			choices[0].selectLead();
			Scenes.settle();
		}

		[Job("continue", "[MOVE...]   continues the saved run as the main menu's Continue does, in the scene it was saved at, and plays on")]
		public static void continueJob(string[] _args)
		{
			var menu = openMainMenu();
			// The Continue button being inactive is how the main menu shows that no run is saved.
			if (!Board.read<UnityEngine.UI.Button>(menu, "continue_button").gameObject.activeSelf)
				throw new UsageException("No run saved (the main menu shows no Continue): start one with `new-game`");
			Console.WriteLine("Continue button: shown");
			menu.continueGame();
			Scenes.settle();
			Console.WriteLine($"Scene {GameHandler.instance.current_scene}");
			var state = GameHandler.State;
			// Tutorial and lead are Maybe values, printed as "none" when empty.
			Console.WriteLine($"Run: region {state.current_region}, tutorial {(state.tutorial_case.is_some ? state.tutorial_case.value.ToString() : "none")}, lead {(state.current_lead.is_some ? state.current_lead.value.case_type.ToString() : "none")}");
			// Moves are played only when the run resumed in the game scene; any other scene is
			// just reported.
			if (GameHandler.instance.current_scene == GameHandler.game_scene) Board.play(_args.ToList());
		}

		[Job("custom-lead", "[REGION] [length N] [board N] [difficulty MIN MAX] [suspects I] [save NAME]   (sliders start at length 5, board 5, difficulty 25-75) builds a custom lead in the custom lead menu that the map's Custom polaroid opens (once the Clock reaches tier 2), saves it as a preset, lists and loads the presets, and starts it")]
		public static void customLeadJob(string[] _args)
		{
			// the map's Custom polaroid opens the custom lead menu (its opening sets up the default lead)
			customPolaroid("custom leads").onCustomLeads();
			Scenes.settle();
			var menu = Scenes.find<MainMenu.CustomLeadMenu>();
			// the sliders and dropdowns as the scene holds them (Data/Scenes)
			var length = Board.read<UnityEngine.UI.Slider>(menu, "lead_length_slider");
			var board = Board.read<UnityEngine.UI.Slider>(menu, "board_size_slider");
			var difficulty_min = Board.read<UnityEngine.UI.Slider>(menu, "difficulty_slider_min");
			var difficulty_max = Board.read<UnityEngine.UI.Slider>(menu, "difficulty_slider_max");
			var suspects = Board.read<TMPro.TMP_Dropdown>(menu, "prime_suspects_dropdown");
			string preset_name = "Custom lead";
			for (int i = 0; i < _args.Length; i++)
			{
				// next advances the loop's own index, so a keyword's value is consumed and not
				// read again as a keyword; at the end of the arguments the error names the keyword
				// that lacked one.
				string next() => ++i < _args.Length ? _args[i] : throw new UsageException($"A value is missing after {_args[i - 1]}");
				// Numbers parse with the invariant culture, as the settings sliders do.
				float number() => next() is var text && float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float n) ? n
					: throw new UsageException($"Not a number: {text}");
				// the slider moved to the value, within its own range
				void slide(UnityEngine.UI.Slider _slider, string _name)
				{
					float value = number();
					if (value < _slider.minValue || value > _slider.maxValue) throw new UsageException($"The {_name} slider goes from {_slider.minValue} to {_slider.maxValue}, not {value}");
					_slider.value = value;
				}
				switch (_args[i])
				{
					case "length": slide(length, "length"); break;
					case "board": slide(board, "board"); break;
					// difficulty takes two numbers, min then max, each checked against its own
					// slider.
					case "difficulty": slide(difficulty_min, "difficulty"); slide(difficulty_max, "difficulty"); break;
					case "suspects":
						// The cast truncates, so "1.7" picks option 1; the range check then uses
						// the dropdown's option count.
						int set = (int)number();
						if (set < 0 || set >= suspects.options.Count) throw new UsageException($"suspects {set}: the dropdown offers 0-{suspects.options.Count - 1} ({string.Join(", ", suspects.options.Select(o => o.text))})");
						suspects.value = set;
						break;
					case "save": preset_name = next(); break;
					default:
						// Any other word is taken as a region; its position in available_regions
						// is used as the region dropdown's index.
						var region = parseRegion(_args[i]);
						var regions = Board.read<List<Regions>>(menu, "available_regions");
						if (!regions.Contains(region)) throw new UsageException($"{region} is not unlocked in this profile (unlocked: {string.Join(", ", regions)})");
						Board.read<TMPro.TMP_Dropdown>(menu, "region_dropdown").value = regions.IndexOf(region);
						break;
				}
			}
			// Save preset: the save menu gets the preset, the name typed in, Save pressed
			menu.savePreset();
			Scenes.settle();
			var save_menu = Scenes.find<MainMenu.SaveCustomMenu>();
			save_menu.setName(preset_name);
			// the save button stays shut for a name the menu refuses; its text says why
			if (!Board.read<UnityEngine.UI.Button>(save_menu, "save_button").interactable)
				throw new UsageException($"save \"{preset_name}\": {Board.read<TMPro.TMP_Text>(save_menu, "result_text").text}");
			save_menu.trySave();
			Scenes.settle();
			// a preset of that name is there: the override is confirmed, once its menu has opened
			var confirmation = Board.read<ConfirmationMenu>(save_menu, "override_menu");
			// The override menu opens only when a preset of that name already exists; otherwise
			// trySave needs no confirmation.
			if (confirmation.is_open)
			{
				Console.WriteLine($"\"{Board.read<TMPro.TMP_Text>(confirmation, "confirmation_text").text}\" Yes.");
				confirmation.comfirm();
				Scenes.settle();
			}
			// to_save holds the preset as the save menu built it from the custom lead menu's
			// controls.
			var preset = save_menu.to_save;
			Console.WriteLine($"Preset \"{preset_name}\": {preset.region}, {preset.lead_length} cases, board {preset.board_size.x}x{preset.board_size.y}, difficulty {preset.difficulty.min:0.##}-{preset.difficulty.max:0.##}, prime suspects {preset.prime_suspects.set_name} [{string.Join(", ", preset.prime_suspects.set_roles)}], {preset.available_roles.Count} roles, stamps {preset.override_settings}");
			// Load preset: the list of preset files, the one of that name pressed
			menu.loadPreset();
			Scenes.settle();
			var load_menu = Scenes.find<MainMenu.LoadCustomMenu>();
			var elements = Board.read<RectTransform>(load_menu, "custom_lead_parents").GetComponentsInChildren<MainMenu.LoadCustomElement>(true).ToList();
			var names = elements.Select(e => Board.read<TMPro.TMP_Text>(e, "name_text").text).ToList();
			Console.WriteLine($"Presets in {Application.persistentDataPath}{MainMenu.SaveCustomMenu.custom_leads_folder}: {string.Join(", ", names)}");
			// The preset is found by the name shown on each load element, the same name it was
			// saved under above.
			elements[names.IndexOf(preset_name)].onClick();
			Scenes.settle();
			// Play
			menu.playLead();
			Scenes.settle();
			var lead = GameHandler.State.current_lead.value;
			Console.WriteLine($"Started: region {GameHandler.State.current_region}, lead {lead.case_type}, {lead.max_case} cases, board {lead.current_board_size.x}x{lead.current_board_size.y}, difficulty {lead.lead_difficulty.min:0.##}-{lead.lead_difficulty.max:0.##}, prime suspects [{string.Join(", ", lead.prime_suspect_set.set_roles)}], scene {SceneManagement().name}");
		}

		[Job("stats", "   the main menu's Stats button (on once a stats file exists): what the stats menu shows, globally, then each region's section that its arrows reach")]
		public static void statsJob(string[] _args)
		{
			if (_args.Length > 0) throw new UsageException("stats");
			var main = openMainMenu();
			if (!Board.read<UnityEngine.UI.Button>(main, "stats_button").interactable)
				throw new UsageException("The main menu's Stats button is off: no stats file yet (play a run first)");
			var menu = Scenes.find<StatsMenu>();
			main.openNewMenu(menu);
			Scenes.settle();
			// the arrows go round the sections: the global one, then each region's that the runs played
			do
			{
				Console.WriteLine($"\n[{Board.read<TMPro.TMP_Text>(menu, "region_name").text}]");
				var shown = new List<StatsRegionSection> { Board.read<GlobalStatsSection>(menu, "global_section"), Board.read<GenericStatsSection>(menu, "generic_section"), Board.read<ProgressionStatsSection>(menu, "progression_section") };
				// Region sections that are open or opening go in after the global section and
				// before the generic and progression ones, so the printout follows the menu's
				// layout.
				shown.InsertRange(1, Board.read<GaldeRex.Serializable.SerializableDictionary<CaseType, StatsRegionSection>>(menu, "stats_sections").Select(_s => _s.Value).Where(_s => _s.is_open || _s.current_state == GaldeRex.Menus.MenuState.OPENING));
				// Rich text tags are stripped and line breaks flattened, so each text prints on
				// one line; empty texts are skipped.
				foreach (var text in shown.SelectMany(_s => _s.GetComponentsInChildren<TMPro.TMP_Text>(true)).Where(_t => _t.text != ""))
					Console.WriteLine(System.Text.RegularExpressions.Regex.Replace(text.text, "<[^>]*>", "").Replace("\n", " ").Trim());
				// Moving forward goes round the sections; the loop stops when current_region wraps
				// back to 0, so each section prints once, the global one first.
				menu.moveSection(true);
				Scenes.settle();
			}
			while (Board.read<int>(menu, "current_region") != 0);
		}

		[Job("credits", "   the main menu's Credits: what the credits scene shows")]
		public static void creditsJob(string[] _args)
		{
			if (_args.Length > 0) throw new UsageException("credits");
			openMainMenu().openCredits();
			Scenes.settle();
			printCredits();
		}

		/// <summary>The credits scene's credit blocks, each a text.</summary>
		static void printCredits()
		{
			foreach (var block in Scenes.find<Credits.CreditsManager>().GetComponentsInChildren<CreditBlock>(true))
				Console.WriteLine(System.Text.RegularExpressions.Regex.Replace(Board.read<TMPro.TMP_Text>(block, "block_text").text.Replace(" <indent=35%>", ", "), "<[^>]*>", "") + "\n");
		}

		[Job("boot", "   the boot scene wakes; prints the objects that stand after its wake, the current profile's meta and stats and the save files")]
		public static void bootJob(string[] _args)
		{
			Boot.start();
			// what stands after the boot scene's wake, as the engine finds it
			Console.WriteLine($"Woke: {string.Join(", ", UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Select(m => m.GetType().Name))}");
			// The meta and stats files are loaded when present and start fresh when absent; the
			// run save is only checked for.
			Console.WriteLine($"Meta file {(SaveHandler.instance.doesMetaSaveFileExist() ? "loaded" : "absent (fresh meta)")}, stats file {(SaveHandler.instance.doesStatsSaveFileExist() ? "loaded" : "absent (fresh stats)")}, run save {(SaveHandler.instance.doesValidGameSaveFileExist() ? "present" : "absent")}");
			Console.WriteLine($"State: {(GameHandler.State.current_lead.is_some ? "a run is loaded" : "fresh, no lead")}");
			printProfile();
			printFiles();
		}
	}
}
