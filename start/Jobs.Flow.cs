using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Localisation;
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
			Scenes.settle();
		}

		#endregion

		#region [Printing]

		public static string userFolder => Path.Combine(Application.persistentDataPath, SteamHandler.getUser64BitID());

		public static void printProfile()
		{
			var save = SaveHandler.instance;
			var meta = save.meta_data;
			Console.WriteLine($"Profile {save.save_file_number + 1} (save file number {save.save_file_number}), name \"{meta.file_name}\"");
			Console.WriteLine($"Meta: difficulty {meta.difficulty}, intro played {meta.intro_cutscene_played}, custom mode unlocked {meta.custom_mode_unlocked}, summed tiers {meta.getSummedTiers()}");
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
			if (!Directory.Exists(userFolder)) { Console.WriteLine("  (none)"); return; }
			foreach (var file in Directory.GetFiles(userFolder, "*", SearchOption.AllDirectories).OrderBy(f => f))
				Console.WriteLine($"  {Path.GetRelativePath(userFolder, file)} ({new FileInfo(file).Length} bytes)");
		}

		#endregion

		[Job("settings", "[NAME VALUE...]   sets settings as the settings menu does (master, music, atmo, sfx 0-1; language NAME; profile 1-5; tooltips 0/1), then prints every setting")]
		public static void settingsJob(string[] _args)
		{
			if (_args.Length % 2 != 0) throw new UsageException("settings [NAME VALUE...]");
			Boot.start();
			for (int i = 0; i < _args.Length; i += 2)
			{
				string value = _args[i + 1];
				float volume() => float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
				switch (_args[i])
				{
					case "master": SettingsHandler.master_volume = volume(); break;
					case "music": SettingsHandler.music_volume = volume(); break;
					case "atmo": SettingsHandler.atmo_volume = volume(); break;
					case "sfx": SettingsHandler.sfx_volume = volume(); break;
					case "language":
						// SettingsMenu.setLanguage, once confirmed: the setting, the new language, the main menu again
						SettingsHandler.language = Enum.Parse<Localisation.LocalisationHelper.LanguageSettings>(value, true);
						BraleRo.BraleRoHandler.instance.setNewLanguage(SettingsHandler.language.toLanguage());
						moveToScene(GameHandler.main_menu_scene);
						break;
					case "profile": SettingsHandler.save_number = int.Parse(value) - 1; break;
					case "tooltips": SettingsHandler.display_tooltips = value == "1"; break;
					default: throw new UsageException($"Unknown setting {_args[i]} (master, music, atmo, sfx, language, profile, tooltips)");
				}
				if (_args[i] is "master" or "music" or "atmo" or "sfx") Audio.AudioHandler.instance.changeVolumes();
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

		[Job("profile", "[N] [name NAME]   switches to save profile N as the profile arrows do, renames it as its name field does; prints its meta and stats")]
		public static void profileJob(string[] _args)
		{
			Boot.start();
			for (int i = 0; i < _args.Length; i++)
			{
				if (_args[i] == "name" && i + 1 < _args.Length)
				{
					// SaveProfileSelection.onEndEdit
					GameHandler.MetaData.file_name = _args[++i].Trim();
					SaveHandler.instance.saveMetaData();
				}
				else if (int.TryParse(_args[i], out int number))
				{
					// SaveProfileSelection.changeProfile: the setting switches the SaveHandler's file number
					SettingsHandler.save_number = number - 1;
					Console.WriteLine($"Switched to profile {Mathf.Clamp(SaveHandler.instance.save_file_number + 1, 1, SaveHandler.max_save_files)}");
				}
				else throw new UsageException("profile [N] [name NAME]");
			}
			printProfile();
			printFiles();
		}

		[Job("new-game", "[REGION] [MOVE...]   a new game as the main menu's New Game starts it (a first game plays the intro and the Clock tutorial, else the map starts REGION, clock if none, and the lead selection's first lead is picked), its case played; the game saves as it goes")]
		public static void newGameJob(string[] _args)
		{
			var args = _args.ToList();
			var region = args.Count > 0 && !isMove(args[0]) ? parseRunRegion(args[0]) : Regions.OFFICE;
			if (args.Count > 0 && !isMove(args[0])) args.RemoveAt(0);
			startFirstLead(region);
			Board.play(args);
			printFiles();
		}

		static bool isMove(string _arg) => _arg is "investigate" or "arrest" or "ability";
		static UnityEngine.SceneManagement.Scene SceneManagement() => UnityEngine.SceneManagement.SceneManager.GetActiveScene();

		/// <summary>The map's start of a region; after the story, clicked through, the lead selection's first lead clicked: the game scene begins its case.</summary>
		static void startFirstLead(Regions _region)
		{
			startRegion(_region);
			if (GameHandler.instance.current_scene == GameHandler.transition_scene)
			{
				Console.WriteLine($"\n[{GameHandler.transition_scene}]");
				clickThroughStory();
			}
			if (GameHandler.instance.current_scene != GameHandler.lead_selection_scene) return;
			var choices = Board.read<List<LeadSelection.LeadSelection>>(Scenes.find<LeadSelection.LeadSelectionManager>(), "choices");
			Console.WriteLine($"Lead picked: {describeLead(choices[0].getLead())}");
			choices[0].selectLead();
			Scenes.settle();
		}

		[Job("continue", "[MOVE...]   continues the saved run as the main menu's Continue does, in the scene it was saved at, and plays on")]
		public static void continueJob(string[] _args)
		{
			var menu = openMainMenu();
			bool shown = Board.read<UnityEngine.UI.Button>(menu, "continue_button").gameObject.activeSelf;
			Console.WriteLine($"Continue button: {(shown ? "shown" : "hidden (no run saved)")}");
			if (!shown) return;
			menu.continueGame();
			Scenes.settle();
			Console.WriteLine($"Scene {GameHandler.instance.current_scene}");
			var state = GameHandler.State;
			Console.WriteLine($"Run: region {state.current_region}, tutorial {(state.tutorial_case.is_some ? state.tutorial_case.value.ToString() : "none")}, lead {(state.current_lead.is_some ? state.current_lead.value.case_type.ToString() : "none")}");
			if (GameHandler.instance.current_scene == GameHandler.game_scene) Board.play(_args.ToList());
		}

		/// <summary>
		/// A menu of a scene, made as the scene holds it: its serialized fields from Data/ or blank and its references
		/// filled, and so are those of the menus it opens that are named (<paramref name="_parts"/>: "save_menu",
		/// "save_menu.override_menu"); these stand beside it in the scene. The menus that the job doesn't open stay asleep.
		/// </summary>
		public static T sceneMenu<T>(params string[] _parts) where T : MonoBehaviour
		{
			var go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			var menu = go.AddComponent<T>();
			Boot.data.applyTo(menu);
			var woken = new List<GameObject> { go };
			fillPart(menu, _parts, "", woken);
			woken.ForEach(p => p.SetActive(true));
			Scenes.settle();
			return menu;
		}

		static void fillPart(MonoBehaviour _part, string[] _parts, string _path, List<GameObject> _woken)
		{
			DataLoader.createSerializedDefaults(_part);
			Boot.fillReferences(_part, new List<Component>());
			fillObjects(_part);
			for (var t = _part.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var field in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
					if (field.GetValue(_part) is GaldeRex.Menus.BasicMenuController menu && menu.transform.parent == _part.transform)
					{
						menu.gameObject.SetActive(false);
						menu.transform.SetParent(null, false);
						if (!_parts.Contains(_path + field.Name)) continue;
						fillPart(menu, _parts, _path + field.Name + ".", _woken);
						_woken.Add(menu.gameObject);
					}
					// a part of its own (a prefab it copies, a section): its references too
					else if (field.GetValue(_part) is MonoBehaviour own && own.transform.parent == _part.transform && !(own is GaldeRex.Menus.BasicMenuController))
					{
						own.gameObject.AddComponent<RectTransform>(); // a part of a menu is a UI object
						DataLoader.createSerializedDefaults(own);
						Boot.fillReferences(own, new List<Component>());
					}
		}

		/// <summary>A scene object's reference to a part of its hierarchy (a section to show or hide), made as a blank child.</summary>
		static void fillObjects(MonoBehaviour _target)
		{
			for (var t = _target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
					if (f.FieldType == typeof(GameObject) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && f.GetValue(_target) == null)
					{
						var child = new GameObject(f.Name);
						child.transform.SetParent(_target.transform, false);
						f.SetValue(_target, child);
					}
		}

		[Job("custom-lead", "[REGION] [length N] [board N] [difficulty MIN MAX] [suspects I] [save NAME]   (sliders start at length 5, board 5, difficulty 25-75) builds a custom lead as the custom lead menu does, saves it as a preset, lists and loads the presets, and starts it")]
		public static void customLeadJob(string[] _args)
		{
			Boot.start();
			moveToScene(GameHandler.main_menu_scene);
			var menu = sceneMenu<MainMenu.CustomLeadMenu>("save_menu", "save_menu.override_menu", "load_menu");
			// the sliders as the scene holds them: their ranges and first values, and wired to the menu
			UnityEngine.UI.Slider slider(string _name, float _min, float _max, float _value, Action<float> _on_change)
			{
				var s = (UnityEngine.UI.Slider)typeof(MainMenu.CustomLeadMenu).GetField(_name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(menu);
				s.wholeNumbers = true;
				s.minValue = _min;
				s.maxValue = _max;
				s.SetValueWithoutNotify(_value);
				s.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<float>(_on_change));
				return s;
			}
			var length = slider("lead_length_slider", 2, 15, 5, menu.onLeadLengthSlider);
			var board = slider("board_size_slider", 3, 5, 5, menu.onBoardSizeChange);
			var difficulty_min = slider("difficulty_slider_min", 0, 100, 25, menu.onDifficultyMinChange);
			var difficulty_max = slider("difficulty_slider_max", 0, 100, 75, menu.onDifficultyMaxChange);
			// CustomLeadMenu.onMenuOpening
			menu.setUpDefault();
			string preset_name = "Custom lead";
			for (int i = 0; i < _args.Length; i++)
			{
				float number() => float.Parse(_args[++i], System.Globalization.CultureInfo.InvariantCulture);
				switch (_args[i])
				{
					case "length": length.value = number(); break;
					case "board": board.value = number(); break;
					case "difficulty": difficulty_min.value = number(); difficulty_max.value = number(); break;
					case "suspects": menu.onPrimeSuspectChange((int)number()); break;
					case "save": preset_name = _args[++i]; break;
					default:
						var region = StaticHelper.fromType(parseRegion(_args[i]));
						var regions = (List<Regions>)typeof(MainMenu.CustomLeadMenu).GetField("available_regions", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(menu);
						if (!regions.Contains(region)) throw new UsageException($"{region} is not unlocked in this profile (unlocked: {string.Join(", ", regions)})");
						menu.onRegionChange(regions.IndexOf(region));
						break;
				}
			}
			// Save preset: the save menu gets the preset, the name typed in, Save pressed
			menu.savePreset();
			var save_menu = UnityEngine.Object.FindObjectOfType<MainMenu.SaveCustomMenu>(true);
			save_menu.setName(preset_name);
			save_menu.trySave();
			// a preset of that name is there: the override is confirmed
			var confirmation = UnityEngine.Object.FindObjectOfType<ConfirmationMenu>();
			if (confirmation != null && confirmation.is_open) confirmation.comfirm();
			Scenes.settle();
			var preset = save_menu.to_save;
			Console.WriteLine($"Preset \"{preset_name}\": {preset.region}, {preset.lead_length} cases, board {preset.board_size.x}x{preset.board_size.y}, difficulty {preset.difficulty.min:0.##}-{preset.difficulty.max:0.##}, prime suspects {preset.prime_suspects.set_name} [{string.Join(", ", preset.prime_suspects.set_roles)}], {preset.available_roles.Count} roles, stamps {preset.override_settings}");
			// Load preset: the list of preset files, the one of that name pressed
			menu.loadPreset();
			Scenes.settle();
			var load_menu = UnityEngine.Object.FindObjectOfType<MainMenu.LoadCustomMenu>(true);
			var list = (RectTransform)typeof(MainMenu.LoadCustomMenu).GetField("custom_lead_parents", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(load_menu);
			var elements = list.GetComponentsInChildren<MainMenu.LoadCustomElement>(true).ToList();
			var names = elements.Select(e => ((TMPro.TMP_Text)typeof(MainMenu.LoadCustomElement).GetField("name_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(e)).text).ToList();
			Console.WriteLine($"Presets in {Application.persistentDataPath}{MainMenu.SaveCustomMenu.custom_leads_folder}: {string.Join(", ", names)}");
			elements[names.IndexOf(preset_name)].onClick();
			Scenes.settle();
			// Play
			menu.playLead();
			Scenes.settle();
			var lead = GameHandler.State.current_lead.value;
			Console.WriteLine($"Started: region {GameHandler.State.current_region}, lead {lead.case_type}, {lead.max_case} cases, board {lead.current_board_size.x}x{lead.current_board_size.y}, difficulty {lead.lead_difficulty.min:0.##}-{lead.lead_difficulty.max:0.##}, prime suspects [{string.Join(", ", lead.prime_suspect_set.set_roles)}], scene {SceneManagement().name}");
		}

		[Job("stats", "[REGION] [MOVE...]   a run from the main menu: the map starts REGION (clock if none), the lead selection's first lead is picked and its first case played; a lost case ends the run (its end menu, then the summary's Leave), else the pause menu abandons it; prints the combined stats as the stats menu reads them")]
		public static void statsJob(string[] _args)
		{
			var args = _args.ToList();
			var region = args.Count > 0 && !isMove(args[0]) ? parseRunRegion(args[0]) : Regions.OFFICE;
			if (args.Count > 0 && !isMove(args[0])) args.RemoveAt(0);
			startFirstLead(region);
			var snap = Board.play(args, false);
			if (snap.case_over && !snap.case_solved)
			{
				// the end menu's Exit, then the summary's Leave
				Scenes.settle();
				Scenes.find<Visual.CaseEndVisualManager>().onContinue();
				Scenes.settle();
				if (GameHandler.instance.current_scene == GameHandler.summary_scene) { Scenes.find<Summary.SummarySceneManager>().onLeave(); Scenes.settle(); }
			}
			else
			{
				// the pause menu's Abandon Run, confirmed
				var pause = Scenes.find<PauseMenu>();
				pause.checkAbandonRun();
				Scenes.settle();
				Console.WriteLine($"The run is abandoned: {Board.read<TMPro.TMP_Text>(Board.read<ConfirmationMenu>(pause, "confirmation_menu"), "confirmation_text").text} > yes");
				Board.read<ConfirmationMenu>(pause, "confirmation_menu").comfirm();
				Scenes.settle();
			}
			printStats();
			printProfile();
		}

		/// <summary>What StatsMenu shows from the main menu: the combined stats of every run, globally and by region.</summary>
		public static void printStats()
		{
			var combined = GameHandler.instance.current_scene == GameHandler.main_menu_scene ? GameHandler.StatsData.Combined : GameHandler.State.run_stats;
			Console.WriteLine($"\nStats ({GameHandler.StatsData.run_stats.Count} runs): {combined.lead_stats.Count} leads, {combined.cases_attempted_all} cases attempted, {combined.cases_solved_all} solved, {combined.cases_flawless_all} flawless, play time {combined.play_time:0.#} s");
			string counts<T>(Dictionary<T, int> _counts) => string.Join(", ", _counts.Select(c => $"{c.Key} {c.Value}"));
			void section(string _name, GameStats.CaseStats _stats) =>
				Console.WriteLine($"  {_name}: investigated [{counts(_stats.investigated)}], arrested [{counts(_stats.arrested)}] by alignment [{counts(_stats.arrested_align)}], died [{counts(_stats.died)}], abilities [{counts(_stats.ability_used)}]");
			section("Global", combined.combined_stats);
			foreach (var type in combined.lead_stats.Select(l => l.case_type).Distinct())
				section($"{type} ({combined.getCasesSolved(type)}/{combined.getCasesAttempted(type)} solved)", combined.getCaseStats(type));
		}

		[Job("boot", "   the boot scene wakes; prints the current profile's meta and stats and the save files")]
		public static void bootJob(string[] _args)
		{
			Boot.start();
			Console.WriteLine($"Woke: {string.Join(", ", new MonoBehaviour[] { SettingsHandler.instance, SaveHandler.instance, GameHandler.instance, TransitionHandler.instance, Audio.AudioHandler.instance, Localisation.LocalisationHandler.instance }.Select(m => m.GetType().Name))}");
			Console.WriteLine($"Meta file {(SaveHandler.instance.doesMetaSaveFileExist() ? "loaded" : "absent (fresh meta)")}, stats file {(SaveHandler.instance.doesStatsSaveFileExist() ? "loaded" : "absent (fresh stats)")}, run save {(SaveHandler.instance.doesValidGameSaveFileExist() ? "present" : "absent")}");
			Console.WriteLine($"State: {(GameHandler.State.current_lead.is_some ? "a run is loaded" : "fresh, no lead")}");
			printProfile();
			printFiles();
		}
	}
}
