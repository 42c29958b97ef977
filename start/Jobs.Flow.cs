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
