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
			Engine.runUntilIdle();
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
		static void settings(string[] _args)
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
		static void profile(string[] _args)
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

		[Job("new-game", "[REGION [LEVEL]] [MOVE...]   a new run as the main menu starts it (the first is the clock tutorial), its case begun as the game scene begins it, played and saved mid-case")]
		static void newGame(string[] _args)
		{
			Boot.start();
			var args = _args.ToList();
			var case_type = args.Count > 0 && !isMove(args[0]) ? parseRegion(args[0]) : CaseType.CLOCK;
			if (args.Count > 0 && !isMove(args[0])) args.RemoveAt(0);
			int level = args.Count > 0 && int.TryParse(args[0], out int l) ? l : 1;
			if (args.Count > 0 && int.TryParse(args[0], out _)) args.RemoveAt(0);
			var the_case = startTutorialRun(case_type, level);
			var snap = play(the_case, args);
			// CaseHandler.onInteraction: the case as it stands goes into the run's state and the run is saved
			GameHandler.State.current_case = the_case.toSave().maybe();
			Console.WriteLine($"\nSaved: {GameHandler.instance.saveGame(false, "")} in scene {SceneManagement().name}{(snap.case_over ? " (the case is over)" : "")}");
			printFiles();
		}

		static bool isMove(string _arg) => _arg is "investigate" or "arrest" or "ability" or "wait";
		static UnityEngine.SceneManagement.Scene SceneManagement() => UnityEngine.SceneManagement.SceneManager.GetActiveScene();

		/// <summary>
		/// MainMenu.startNewGame for a first run (GameHandler.startNewGame with the region's tutorial), the move to the game
		/// scene, and CaseHandler.Start's tutorial branch: the case made, begun and saved in the run's state.
		/// </summary>
		public static Case startTutorialRun(CaseType _case_type, int _level)
		{
			moveToScene(GameHandler.main_menu_scene);
			GameHandler.instance.startNewGame(StaticHelper.fromType(_case_type), _case_type.maybe());
			GameHandler.State.tutorial_case = (_case_type, _level).maybe();
			moveToScene(GameHandler.game_scene);
			var the_case = TutorialHelper.createTutorialCase(GameHandler.State.tutorial_case.value.Item1, GameHandler.State.tutorial_case.value.Item2, RandomExtensions.freshRandom());
			GameHandler.StatsData.addDiscoveredRolesAndLocations(the_case.getSuspectList(), the_case.getLocations());
			GameHandler.State.onCaseStart(the_case, new ClockCaseReward(0, 0, false));
			return the_case;
		}

		[Job("continue", "[MOVE...]   continues the saved run as the main menu's Continue does, on the saved board and turn, and plays on")]
		static void continueRun(string[] _args)
		{
			Boot.start();
			moveToScene(GameHandler.main_menu_scene);
			Console.WriteLine($"Save file present: {SaveHandler.instance.doesValidGameSaveFileExist()}");
			bool continued = GameHandler.instance.continueGame();
			Engine.runUntilIdle();
			Console.WriteLine($"continueGame: {continued}, scene {SceneManagement().name}");
			if (!continued) return;
			var state = GameHandler.State;
			Console.WriteLine($"Run: region {state.current_region}, tutorial {(state.tutorial_case.is_some ? state.tutorial_case.value.ToString() : "none")}, lead {(state.current_lead.is_some ? state.current_lead.value.case_type.ToString() : "none")}");
			if (!state.current_case.is_some) { Console.WriteLine("No case in the save."); return; }
			// CaseHandler.Start's branch for a saved case
			var the_case = CaseSave.toCase(state.current_case.value, state.current_lead);
			play(the_case, _args.ToList());
			GameHandler.State.current_case = the_case.toSave().maybe();
			Console.WriteLine($"Saved: {GameHandler.instance.saveGame(false, "")}");
		}

		[Job("boot", "   the boot scene wakes; prints the current profile's meta and stats and the save files")]
		static void boot(string[] _args)
		{
			Boot.start();
			Console.WriteLine($"Woke: {string.Join(", ", new MonoBehaviour[] { SettingsHandler.instance, SaveHandler.instance, GameHandler.instance, TransitionHandler.instance, Audio.AudioHandler.instance, Localisation.LocalisationHandler.instance }.Select(m => m.GetType().Name))}");
			Console.WriteLine($"Meta file {(SaveHandler.instance.doesMetaSaveFileExist() ? "loaded" : "absent (fresh meta)")}, stats file {(SaveHandler.instance.doesStatsSaveFileExist() ? "loaded" : "absent (fresh stats)")}, run save {(SaveHandler.instance.doesValidGameSaveFileExist() ? "present" : "absent")}");
			printProfile();
			printFiles();
		}
	}
}
