/*
 * Drives the game through its jobs, in this process and in child processes, and checks what the
 * saves, settings, profiles, custom lead presets and region progression keep. Persistence is
 * tested by writing with one job and reading with a new process that is pointed at the same data
 * folder through an environment variable. The class constructor boots the game and records the
 * scene, and Dispose deletes the run save and goes back to that scene. The Rules region calls
 * GameMetaData and a private version mapper directly, without any process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using GaldeRex.Save.Json;
using Leads;
using Save;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so the constructor and Dispose wrap every test.
	/// </summary>
	public class FlowTests : IDisposable
	{
		/// <summary>
		/// The scene at construction, restored by Dispose.
		/// </summary>
		readonly string m_scene;

		/// <summary>The tests share the game's singletons: each leaves no run save and the scene it found.</summary>
		public FlowTests()
		{
			Boot.start();
			m_scene = GameHandler.instance.current_scene;
		}

		public void Dispose()
		{
			SaveHandler.instance.deleteSave();
			// The scene is changed only when a test left it elsewhere.
			if (GameHandler.instance.current_scene != m_scene) Jobs.moveToScene(m_scene);
		}

		/// <summary>Runs the start in a new process on the same data folder, and returns what it printed.</summary>
		static string newProcess(params string[] _args) => newProcessIn(Application.persistentDataPath, _args);

		/// <summary>
		/// Starts dotnet on the Start assembly with the given arguments, with the data path
		/// variable set to the folder. A nonzero exit code fails the test, with both outputs as the
		/// message.
		/// </summary>
		static string newProcessIn(string _folder, params string[] _args)
		{
			var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
			info.ArgumentList.Add(typeof(Start.Program).Assembly.Location);
			foreach (var a in _args) info.ArgumentList.Add(a);
			info.Environment[Application.DATA_PATH_VARIABLE] = _folder;
			using var process = Process.Start(info);
			// Standard error is read asynchronously while standard output is read to its end, so
			// that neither pipe can fill and stall the child.
			var error = process.StandardError.ReadToEndAsync();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Assert.True(process.ExitCode == 0, output + error.Result);
			return output;
		}

		/// <summary>
		/// The run save lives in the user folder under this file name.
		/// </summary>
		static string runSavePath => Path.Combine(Jobs.userFolder, "Dupery.save");

		#region [Jobs]

		[Fact]
		public void bootLoadsTheProfilesMeta()
		{
			Boot.start();
			string name = GameHandler.MetaData.file_name;
			GameHandler.MetaData.file_name = "Boot test";
			SaveHandler.instance.saveMetaData();
			// The name is restored in memory only; the child reads the file, so it must still
			// print "Boot test".
			GameHandler.MetaData.file_name = name;
			string output = newProcess("boot");
			Assert.Contains("Profile 1 (save file number 0), name \"Boot test\"", output);
			Assert.Contains("Meta file loaded", output);
			// Writes the restored name back over the test's file.
			SaveHandler.instance.saveMetaData();
		}

		[Fact]
		public void aFirstGamesTutorialCaseSolvedIsSavedAndContinuedAtTheNextLevelInANewProcess()
		{
			// Clock tier 1 with the intro and tutorial unplayed, as in a first game.
			using var profile = new Profile(1, false);
			// New Game plays the intro, then the Clock tutorial: the Scoundrel at #2 arrested solves its first case
			Jobs.newGameJob(new[] { "arrest", "2" });
			// After its first case, the tutorial stands at case 2 of the Clock.
			Assert.Equal((CaseType.CLOCK, 2), GameHandler.State.tutorial_case.value);
			string output = newProcess("continue");
			Assert.Contains("Continue button: shown", output);
			Assert.Contains("Scene GameScene", output);
			Assert.Contains("tutorial (CLOCK, 2)", output);
		}

		[Fact]
		public void aStepThatEndsWithACaseOpenLeavesTheGameAsThePlayerDoesSoTheStatsOfEachStepAreKept()
		{
			// a new profile: New Game opens the Clock tutorial's first case (the Priest's), the next step plays it and stops at the second
			var folder = Path.Combine(Path.GetTempPath(), "leave-" + Guid.NewGuid().ToString("N"));
			// A new temporary folder gives each child a profile with no saves; the two steps run
			// in separate processes.
			newProcessIn(folder, "run", "new", "clock");
			newProcessIn(folder, "run", "play", "arrest", "2");
			// The stats save sits in a folder named after the user id.
			var stats = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(folder, SteamHandler.getUser64BitID(), "Stats.save")));
			Assert.Contains((int)Roles.PRIEST, stats["data"]["roles_discovered"].Values<int>());
		}

		[Fact]
		public void aMissingOrBrokenSaveDoesNotContinue()
		{
			Boot.start();
			Jobs.moveToScene(GameHandler.main_menu_scene);
			SaveHandler.instance.deleteSave();
			Assert.False(GameHandler.instance.continueGame());
			// the main menu shows no Continue: the job is refused
			Assert.Throws<UsageException>(() => Jobs.continueJob(new string[0]));
			// deleteSave may have left no folder to write into.
			Directory.CreateDirectory(Jobs.userFolder);
			// The JSON is cut off in the middle of an object, so it can't parse; continueGame must
			// still answer false.
			File.WriteAllText(runSavePath, "{\"version\":\"1.0.0\",\"data\":{\"reload_scene\":\"GameScene\",\"region\":");
			SaveHandler.instance.reset();
			Assert.False(GameHandler.instance.continueGame());
			SaveHandler.instance.deleteSave();
		}

		[Fact]
		public void aSettingSetInTheMenuIsReadBackByANewProcess()
		{
			Boot.start();
			// Kept so the value can be restored after the child has read the saved one.
			float volume = SettingsHandler.music_volume;
			Jobs.settingsJob(new[] { "music", "0.35" });
			string output = newProcess("settings");
			SettingsHandler.music_volume = volume;
			// 0.35 is printed as the percentage 35.
			Assert.Contains("MUSIC_VOLUME = 35 (default 90)", output);
		}

		[Fact]
		public void aValueTheSettingsMenuCannotTakeChangesNothing()
		{
			Boot.start();
			float volume = SettingsHandler.master_volume;
			// A command with one refused pair changes nothing: the valid master 0.2 is not applied
			// either.
			Assert.Throws<UsageException>(() => Jobs.settingsJob(new[] { "master", "0.2", "language", "klingon" }));
			// 7 is outside the volume slider's range.
			Assert.Throws<UsageException>(() => Jobs.settingsJob(new[] { "master", "7" }));
			Assert.Equal(volume, SettingsHandler.master_volume);
		}

		[Fact]
		public void aLanguageWithoutItsTextsFallsBackToEnglishNowAndAtTheNextBoot()
		{
			Boot.start();
			var language = SettingsHandler.language;
			// The language setting is restored even if an assert fails.
			try
			{
				Jobs.settingsJob(new[] { "language", "french" });
				Assert.Equal(Localisation.LocalisationHelper.LanguageSettings.FRENCH, SettingsHandler.language);
				// French is kept as the setting, but the text language in use stays English.
				Assert.Equal(BraleRo.Languages.ENGLISH, (BraleRo.Languages)BraleRo.BraleRoHandler.instance.current_language);
				Assert.Contains("Language: FRENCH (in use: ENGLISH)", newProcess("settings"));
			}
			finally { SettingsHandler.language = language; }
		}

		[Fact]
		public void aSecondProfileHasItsOwnMetaAndKeepsItsName()
		{
			Boot.start();
			// Profile 2 is index 1, and the name is trimmed of its spaces.
			Jobs.profileJob(new[] { "2", "name", " Second " });
			Assert.Equal(1, SaveHandler.instance.save_file_number);
			Assert.Equal("Second", GameHandler.MetaData.file_name);
			Jobs.profileJob(new[] { "1" });
			Assert.Equal(0, SaveHandler.instance.save_file_number);
			Assert.NotEqual("Second", GameHandler.MetaData.file_name);
			Jobs.profileJob(new[] { "2" });
			Assert.Equal("Second", GameHandler.MetaData.file_name);
			// Each profile after the first has its own meta file, named by its index.
			Assert.True(File.Exists(Path.Combine(Jobs.userFolder, "Meta_1.save")));
			// Leaves profile 1 selected for the tests after this one.
			Jobs.profileJob(new[] { "1" });
		}

		[Fact]
		public void aProfileTheArrowsDoNotReachIsRefused()
		{
			Boot.start();
			// The whole command is refused, so not even profile 2 is selected.
			Assert.Throws<UsageException>(() => Jobs.profileJob(new[] { "2", "6" }));
			Assert.Equal(0, SaveHandler.instance.save_file_number);
		}

		[Fact]
		public void anAbandonedRunAddsItsStatsAndARunAttemptWhichTheStatsMenuShowsBesideTheCredits()
		{
			using var profile = new Profile();
			// Captures what a job writes to the console, and puts the console back even when the
			// job throws.
			string printed(Action _job)
			{
				var output = new StringWriter();
				var console = Console.Out;
				Console.SetOut(output);
				try { _job(); }
				finally { Console.SetOut(console); }
				return output.ToString();
			}
			// no stats file: the main menu's Stats button is off
			File.Delete(Path.Combine(Jobs.userFolder, "Stats.save"));
			// With no stats file, the stats job is refused.
			Assert.Throws<UsageException>(() => Jobs.statsJob(new string[0]));
			Jobs.runNew(Regions.OFFICE);
			Jobs.runPickLead(1);
			// Abandoning counts a run attempt and records one lost run with the Clock lead that
			// was picked.
			Jobs.runAbandon();
			Assert.Equal(GameHandler.main_menu_scene, GameHandler.instance.current_scene);
			Assert.Equal(1, GameHandler.MetaData.region_progression[Regions.OFFICE].runs_attempted);
			var last = GameHandler.StatsData.run_stats.Single();
			Assert.False(last.run_won);
			Assert.Equal(CaseType.CLOCK, last.lead_stats.Single().case_type);
			Assert.Contains("Runs Played: 1\nRuns Won: 0", printed(() => Jobs.statsJob(new string[0])));
			Assert.Contains("Nora Whitfield, Lead Artist", printed(() => Jobs.creditsJob(new string[0])));
		}

		[Fact]
		public void aCustomLeadIsSavedAsAPresetLoadedAndStarted()
		{
			// Clock tier 2, so Profile opens custom mode; at tier 1 the custom lead job is
			// refused.
			using var profile = new Profile(2);
			// The preset is saved and then started, so both the file and the running lead are
			// checked.
			Jobs.customLeadJob(new[] { "length", "3", "board", "4", "save", "Flow test" });
			var preset = JsonSaveHandler.LoadData<MainMenu.CustomLeadPreset>("CustomLeads/Flow test.lead");
			Assert.True(preset.is_some);
			Assert.Equal(3, preset.value.lead_length);
			// One board value gives a square board.
			Assert.Equal(new Vector2Int(4, 4), preset.value.board_size);
			var lead = GameHandler.State.current_lead.value;
			Assert.Equal(Regions.CUSTOM, GameHandler.State.current_region);
			Assert.Equal(3, lead.max_case);
			Assert.Equal(new Vector2Int(4, 4), lead.current_board_size);
			Assert.Equal(preset.value.prime_suspects.set_roles, lead.prime_suspect_set.set_roles);
			Jobs.moveToScene(GameHandler.main_menu_scene);
		}

		[Fact]
		public void aPresetSavedUnderItsNameAgainIsOverwrittenOnceConfirmedAndStartsAmongOthers()
		{
			using var profile = new Profile(2);
			// The third save reuses the first name and overwrites it; the preset saved between
			// them is left alone.
			Jobs.customLeadJob(new[] { "length", "3", "save", "Overwritten" });
			Jobs.customLeadJob(new[] { "length", "9", "save", "Other preset" });
			Jobs.customLeadJob(new[] { "length", "6", "board", "3", "save", "Overwritten" });
			Assert.Equal(6, JsonSaveHandler.LoadData<MainMenu.CustomLeadPreset>("CustomLeads/Overwritten.lead").value.lead_length);
			// The lead started is the one saved last.
			Assert.Equal(6, GameHandler.State.current_lead.value.max_case);
			Assert.Equal(new Vector2Int(3, 3), GameHandler.State.current_lead.value.current_board_size);
			Jobs.moveToScene(GameHandler.main_menu_scene);
		}

		[Fact]
		public void aPresetNameASliderValueOrPrimeSuspectsThatTheMenuRefusesIsAUsageError()
		{
			using var profile = new Profile(2);
			// Each value the menu would refuse is a usage error, with the menu's own message where
			// it has one.
			Assert.Contains("Invalid file name.", Assert.Throws<UsageException>(() => Jobs.customLeadJob(new[] { "save", "a.b" })).Message);
			Assert.Contains("goes from 2 to 15", Assert.Throws<UsageException>(() => Jobs.customLeadJob(new[] { "length", "16" })).Message);
			Assert.Throws<UsageException>(() => Jobs.customLeadJob(new[] { "suspects", "99" }));
		}

		#endregion

		#region [Rules]

		/// <summary>
		/// Calls the private static getSaveVersionType through reflection; if that method is
		/// renamed, Invoke is made on null and throws.
		/// </summary>
		static SaveHandler.SaveDataVersions versionType(string _version) =>
			(SaveHandler.SaveDataVersions)typeof(SaveHandler).GetMethod("getSaveVersionType", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { _version });

		/// <summary>
		/// Versions group into formats by range: 0.9.35 and later are NEWEST, 0.7.0 to 0.9.34 are
		/// V0_9_34, 0.6.9 is V0_6_0, 0.0.1 is V0_2_51, and 0.0.0 or an empty string is INVALID.
		/// </summary>
		[Theory]
		[InlineData("1.0.0", SaveHandler.SaveDataVersions.NEWEST)]
		[InlineData("0.9.35", SaveHandler.SaveDataVersions.NEWEST)]
		[InlineData("0.9.34", SaveHandler.SaveDataVersions.V0_9_34)]
		[InlineData("0.7.0", SaveHandler.SaveDataVersions.V0_9_34)]
		[InlineData("0.6.9", SaveHandler.SaveDataVersions.V0_6_0)]
		[InlineData("0.4.23", SaveHandler.SaveDataVersions.V0_4_23)]
		[InlineData("0.3.12", SaveHandler.SaveDataVersions.V0_3_12)]
		[InlineData("0.0.1", SaveHandler.SaveDataVersions.V0_2_51)]
		[InlineData("0.0.0", SaveHandler.SaveDataVersions.INVALID)]
		[InlineData("", SaveHandler.SaveDataVersions.INVALID)]
		public void saveVersionsMapToTheirSaveFormat(string _version, SaveHandler.SaveDataVersions _expected) => Assert.Equal(_expected, versionType(_version));

		[Fact]
		public void aV0_9_34SaveLoadsItsSingleLeadAsTheRunsLead()
		{
			Boot.start();
			var state = new GameState(Regions.OFFICE, new Maybe<CaseType>());
			// One Office lead with a max_case of 5, so the loaded lead can be recognised.
			state.startLead(new OfficeLead(new List<Roles> { Roles.PRIEST }, new Vector2Int(3, 3), new MinMaxFloat(0.2f, 0.7f), 5, new RoleSetInfoStruct("set", "", new List<Roles>(), default)));
			Assert.True(JsonSaveHandler.SaveData(new SaveData_v0_9_34("GameScene", state), "Dupery.save", SteamHandler.getUser64BitID() + "/", true));
			// Rewriting the version to 0.9.20, which lies between 0.7.0 and 0.9.34, makes the
			// loader read the file in the V0_9_34 format.
			File.WriteAllText(runSavePath, File.ReadAllText(runSavePath).Replace($"\"version\":\"{Application.version}\"", "\"version\":\"0.9.20\""));
			var save = new SaveHandler.GameSave(0);
			Assert.IsType<SaveData_v0_9_34>(save.save_data.value);
			var loaded = save.save_data.value.toGameState();
			Assert.True(loaded.in_lead);
			Assert.Equal(5, loaded.current_lead.value.max_case);
			Assert.Equal(Regions.OFFICE, loaded.current_region);
			SaveHandler.instance.deleteSave();
		}

		/// <summary>
		/// A run stats record of one region, won or lost.
		/// </summary>
		static GameStats.RunStats run(Regions _region, bool _won) => new GameStats.RunStats(_region) { run_won = _won };

		[Fact]
		public void aWonRunGivesXpAndATierUpToTierFive()
		{
			var meta = new GameMetaData();
			// From tier 1, a win raises the tier to 2 with no xp left over and returns true, and
			// the streak becomes 1.
			Assert.True(meta.onRunEnd(run(Regions.OFFICE, true)));
			Assert.Equal(2, meta.region_progression[Regions.OFFICE].tier);
			Assert.Equal(0, meta.region_progression[Regions.OFFICE].xp);
			Assert.True(meta.regionWantsNewSets(Regions.OFFICE));
			Assert.Equal(1, meta.region_progression[Regions.OFFICE].current_streak);
		}

		[Fact]
		public void aboveTierFiveAWonRunGivesHalfATier()
		{
			var meta = new GameMetaData(new Dictionary<Regions, RegionProgressionSaveData> { { Regions.OFFICE, new RegionProgressionSaveData(6, 0) } });
			// At tier 6, a win gives 50 xp and returns false; a second win makes 100, which is
			// tier 7.
			Assert.False(meta.onRunEnd(run(Regions.OFFICE, true)));
			Assert.Equal(50, meta.region_progression[Regions.OFFICE].xp);
			Assert.True(meta.onRunEnd(run(Regions.OFFICE, true)));
			Assert.Equal(7, meta.region_progression[Regions.OFFICE].tier);
		}

		[Fact]
		public void aLostRunOrALowerChosenTierGivesNoXp()
		{
			var meta = new GameMetaData(new Dictionary<Regions, RegionProgressionSaveData> { { Regions.OFFICE, new RegionProgressionSaveData(3, 0) } });
			meta.region_progression[Regions.OFFICE].current_streak = 2;
			// A loss resets the streak from 2 to 0.
			Assert.False(meta.onRunEnd(run(Regions.OFFICE, false)));
			Assert.Equal(0, meta.region_progression[Regions.OFFICE].current_streak);
			// At chosen tier 2 below tier 3, a win counts as an attempt and a success, but leaves
			// tier 3 with 0 xp.
			meta.setTierOfRegion(Regions.OFFICE, 2);
			Assert.False(meta.onRunEnd(run(Regions.OFFICE, true)));
			Assert.Equal((3, 0, 2, 1), (meta.region_progression[Regions.OFFICE].tier, meta.region_progression[Regions.OFFICE].xp, meta.region_progression[Regions.OFFICE].runs_attempted, meta.region_progression[Regions.OFFICE].runs_succeeded));
		}

		[Fact]
		public void theMaxTierGivesNoMoreXp()
		{
			var meta = new GameMetaData(new Dictionary<Regions, RegionProgressionSaveData> { { Regions.OFFICE, new RegionProgressionSaveData(RegionProgressionSaveData.max_tier, 0) } });
			Assert.False(meta.onRunEnd(run(Regions.OFFICE, true)));
			Assert.Equal((RegionProgressionSaveData.max_tier, 0), (meta.region_progression[Regions.OFFICE].tier, meta.region_progression[Regions.OFFICE].xp));
		}

		[Fact]
		public void customAndLockedRegionsCountNoRun()
		{
			var meta = new GameMetaData();
			// Custom runs and runs in the still locked Docks add no attempt and unlock nothing.
			Assert.False(meta.onRunEnd(run(Regions.CUSTOM, true)));
			Assert.False(meta.onRunEnd(run(Regions.DOCKS, true)));
			Assert.Equal(0, meta.region_progression[Regions.OFFICE].runs_attempted);
			Assert.False(meta.regionUnlocked(Regions.DOCKS));
		}

		[Fact]
		public void tiersUnlockCustomModeCasinoDocksThenTheSyndicate()
		{
			var meta = new GameMetaData(new Dictionary<Regions, RegionProgressionSaveData> { { Regions.OFFICE, new RegionProgressionSaveData(2, 0) } });
			// A win takes the Clock from 2 to 3, which opens custom mode and the Casino.
			meta.onRunEnd(run(Regions.OFFICE, true));
			Assert.True(meta.custom_mode_unlocked);
			Assert.True(meta.regionUnlocked(Regions.CASINO));
			Assert.False(meta.regionUnlocked(Regions.DOCKS));
			meta.region_progression[Regions.CASINO].tier = 2;
			meta.onRunEnd(run(Regions.CASINO, true));
			Assert.True(meta.regionUnlocked(Regions.DOCKS));
			Assert.False(meta.regionUnlocked(Regions.SYNDICATE));
			// the Syndicate: Docks at tier 2 and the three regions' tiers summing to 12
			meta.region_progression[Regions.OFFICE].tier = 7;
			// Docks goes from 1 to 2, so the tiers sum to 7 + 3 + 2 = 12.
			meta.onRunEnd(run(Regions.DOCKS, true));
			Assert.Equal(2, meta.region_progression[Regions.DOCKS].tier);
			Assert.True(meta.regionUnlocked(Regions.SYNDICATE));
		}

		#endregion
	}
}
