using System;
using System.Collections.Generic;
using System.Linq;
using AlternateModes;
using GaldeRex.Generic;
using Leads;
using Lineup;
using Save;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A profile as the game's saves hold it (meta and stats), in place of the one found for the time of a test; the
	/// one found comes back after, with the scene it stood at and no run saved.
	/// </summary>
	sealed class Profile : IDisposable
	{
		readonly GameMetaData m_meta;
		readonly GameStatsData m_stats;
		readonly string m_scene;

		/// <param name="_office_tier">The Clock's tier (a won Clock run gives tier 2, two give 3).</param>
		/// <param name="_played">Whether the intro and the Clock tutorial have been played (a first game plays them).</param>
		/// <param name="_regions">Other regions that the map shows, at their first tier.</param>
		public Profile(int _office_tier = 1, bool _played = true, params Regions[] _regions)
		{
			Boot.start();
			// Kept before anything is deleted or replaced, so Dispose can put it back.
			m_meta = SaveHandler.instance.meta_data;
			m_stats = SaveHandler.instance.stats_data;
			m_scene = GameHandler.instance.current_scene;
			// No run save is left, so nothing continues a run from before the test.
			SaveHandler.instance.deleteSave();
			// Other regions start at their first tier; the Clock's own tier is set on the next
			// line.
			var progression = _regions.ToDictionary(_r => _r, _r => new RegionProgressionSaveData(1, 0));
			progression[Regions.OFFICE] = new RegionProgressionSaveData(_office_tier, 0);
			SaveHandler.instance.meta_data = new GameMetaData(progression)
				{ intro_cutscene_played = _played, custom_mode_unlocked = _office_tier >= GameMetaData.custom_mode_unlock_tier };
			SaveHandler.instance.stats_data = new GameStatsData();
			// Only a played profile has the Clock tutorial finished; otherwise a first run plays
			// it.
			if (_played) GameHandler.StatsData.finishTutorial(Tutorial.Tutorials.OFFICE_MAIN);
			// Written to disk so the jobs, and any new process, read this profile.
			save();
		}

		static void save()
		{
			SaveHandler.instance.saveMetaData();
			SaveHandler.instance.saveGameStats();
		}

		public void Dispose()
		{
			// The test's run save goes before the found meta is restored and saved.
			SaveHandler.instance.deleteSave();
			SaveHandler.instance.meta_data = m_meta;
			SaveHandler.instance.stats_data = m_stats;
			// Writes the found meta and stats back over the test's files.
			save();
			if (GameHandler.instance.current_scene != m_scene) Jobs.moveToScene(m_scene);
		}
	}

	public class RunTests
	{
		/// <summary>
		/// A 3 by 3 Clock lead that is 7 cases long, with no prime suspects.
		/// </summary>
		static OfficeLead officeLead(List<Clue> _clues) =>
			new OfficeLead(new List<Roles>(), new Vector2Int(3, 3), new MinMaxFloat(0.2f, 0.7f), 7, new RoleSetInfoStruct("set", "", new List<Roles>(), default), _clues);

		/// <summary>
		/// Read from the manager's private field, as the scene holds its offered leads.
		/// </summary>
		static List<LeadSelection.LeadSelection> choices =>
			Board.read<List<LeadSelection.LeadSelection>>(Scenes.find<LeadSelection.LeadSelectionManager>(), "choices");

		/// <summary>The exceptions that the engine logs while the step runs.</summary>
		static int exceptionsLogged(Action _step)
		{
			int logged = 0;
			LogCallback count = (_message, _trace, _type) => { if (_type == LogType.Exception) logged++; };
			Application.logMessageReceived += count;
			try { _step(); }
			finally { Application.logMessageReceived -= count; }
			return logged;
		}

		/// <summary>
		/// One "arrest" move for the address of each evil on the board.
		/// </summary>
		static List<string> arrestEvils(CaseSnapshot _snap) =>
			_snap.address_occupents.Where(_r => _r.Value.getTrueAlignment() == Alignments.EVIL).SelectMany(_r => new[] { "arrest", _r.Key.ToString() }).ToList();

		#region [Jobs]

		[Fact]
		public void runNewStartsTheClockFromTheMapAndItsLeadSelectionOffersThreeLeads()
		{
			using var profile = new Profile();
			var output = Console.Out;
			var printed = new System.IO.StringWriter();
			Console.SetOut(printed);
			try { Jobs.runNew(Regions.OFFICE); }
			finally { Console.SetOut(output); }
			// the story clicked through (start -> dialogue -> end), then the lead selection
			Assert.Contains("Another case closed. The rain keeps falling on the office window.", printed.ToString());
			Assert.Equal(GameHandler.lead_selection_scene, GameHandler.instance.current_scene);
			var leads = choices.Select(_c => _c.getLead()).ToList();
			Assert.Equal(3, leads.Count);
			Assert.All(leads, _l => Assert.Equal(CaseType.CLOCK, _l.case_type));
			// Tier 1 leads are 6 or 7 cases long.
			Assert.All(leads, _l => Assert.InRange(_l.max_case, 6, 7)); // tier 1 lead length
			// the scene saved its leads: the main menu's Continue comes back to them
			Assert.Equal(GameHandler.lead_selection_scene, Jobs.continueRun());
			// The same sets after Continue: the leads were loaded from the save, not made anew.
			Assert.Equal(leads.Select(_l => _l.prime_suspect_set.set_name), choices.Select(_c => _c.getLead().prime_suspect_set.set_name));
		}

		[Fact]
		public void aFirstNewGamePlaysTheIntroThenTheClockTutorialAndNoOtherRegion()
		{
			using var profile = new Profile(1, false);
			// Before the intro has been played, only the Clock can be started.
			Assert.Throws<UsageException>(() => Jobs.runNew(Regions.CASINO));
			Jobs.runNew(Regions.OFFICE);
			// The game scene, not the lead selection: the tutorial case is open.
			Assert.Equal(GameHandler.game_scene, GameHandler.instance.current_scene);
			Assert.Equal((CaseType.CLOCK, 1), GameHandler.State.tutorial_case.value);
			Assert.True(GameHandler.MetaData.intro_cutscene_played);
		}

		[Fact]
		public void aPickedLeadsCaseSolvedOffersEventsAndThePickedOneGoesOnToTheNextCase()
		{
			using var profile = new Profile();
			// Seeds Unity's random, so the leads and board are the same on every run.
			UnityEngine.Random.InitState(7);
			Jobs.runNew(Regions.OFFICE);
			Jobs.runPickLead(1);
			var snap = Board.snapshot;
			Assert.False(snap.case_over);
			Assert.True(Jobs.runPlay(arrestEvils(snap)).case_solved);
			Assert.Equal(GameHandler.events_scene, GameHandler.instance.current_scene);
			var offered = Board.read<LeadEvent>(Board.read<List<LeadEventFacade>>(Scenes.find<LeadEventManager>(), "event_facades")[0], "lead_event");
			// The lead's stamps plus those of the first offered event; runEvent counts from 1, so
			// 1 picks that event.
			int stamps = GameHandler.State.current_lead.value.stamps.Count + offered.getStamps(GameHandler.State.current_lead.value).Count;
			// the stamp follows the player's pointer: nothing logged on the way
			Assert.Equal(0, exceptionsLogged(() => Jobs.runEvent(1)));
			// its stamps are on the lead, the stasis scene went on, and the game scene holds the lead's second case
			var lead = GameHandler.State.current_lead.value;
			Assert.Equal(stamps, lead.stamps.Count);
			Assert.Equal(GameHandler.game_scene, GameHandler.instance.current_scene);
			Assert.Equal(1, lead.current_case);
			// The event choices are cleared once one is picked.
			Assert.Empty(GameHandler.State.available_event_choices);
		}

		[Fact]
		public void aNewProfilesMapRefusesTheCasinosQuickCaseTheDocksTutorialCustomLeadsAndModes()
		{
			using var profile = new Profile();
			Assert.Contains("undiscovered", Assert.Throws<UsageException>(() => Jobs.startQuickCase(Regions.CASINO, new Dictionary<string, string>())).Message);
			Assert.Contains("undiscovered", Assert.Throws<UsageException>(() => Jobs.startTutorial(CaseType.DOCKS, 1)).Message);
			Assert.Contains("undiscovered", Assert.Throws<UsageException>(() => Jobs.customLeadJob(new[] { "length", "4", "save", "Refused" })).Message);
			Assert.Contains("undiscovered", Assert.Throws<UsageException>(() => Jobs.runMode(AlternateModeTypes.COUNTDOWN)).Message);
		}

		[Fact]
		public void atClockTier2ATier1RunIsStartedOnTheMapAndCountsNoRunYet()
		{
			using var profile = new Profile(2);
			// the slider goes up to the Clock's tier; the dropdown lists the difficulties
			Assert.Throws<UsageException>(() => Jobs.runNew(Regions.OFFICE, new Dictionary<string, string> { ["tier"] = "3" }));
			Assert.Throws<UsageException>(() => Jobs.runNew(Regions.OFFICE, new Dictionary<string, string> { ["difficulty"] = "hard" }));
			Jobs.runNew(Regions.OFFICE, new Dictionary<string, string> { ["tier"] = "1", ["difficulty"] = "easy" });
			Assert.Equal(GameHandler.lead_selection_scene, GameHandler.instance.current_scene);
			Assert.Equal(GameMetaData.Difficulty.EASY, GameHandler.MetaData.difficulty);
			var clock = GameHandler.MetaData.region_progression[Regions.OFFICE];
			// The tier reached stays 2 while 1 is in use; no attempt is counted until the run
			// ends.
			Assert.Equal((2, 1, 0), (clock.tier, clock.using_tier, clock.runs_attempted));
		}

		[Fact]
		public void withTheClockAtTier2EachModeOfTheClockBeginsAndTheOthersAreRefused()
		{
			using var profile = new Profile(2);
			// Each mode starts a new run from the scene the previous mode left.
			foreach (var type in Enum.GetValues<AlternateModeTypes>())
			{
				// Bankrupt Hero is the Casino's, Hide and Seek the Docks'
				if (type == AlternateModeTypes.BANKRUPT_HERO || type == AlternateModeTypes.HIDE_AND_SEEK)
				{
					Assert.Throws<UsageException>(() => Jobs.runMode(type));
					continue;
				}
				Jobs.runMode(type, Regions.OFFICE);
				Assert.Equal(type, GameHandler.State.alternate_mode.value.mode_type);
				// A mode can begin at the board or at its events.
				Assert.Contains(GameHandler.instance.current_scene, new[] { GameHandler.game_scene, GameHandler.events_scene });
			}
		}

		[Fact]
		public void theCasinoOpensOnTheMapOnceTheClockReachesTier3()
		{
			using var profile = new Profile(2);
			Assert.Throws<UsageException>(() => Jobs.runNew(Regions.CASINO));
			// a second won Clock run: the meta data's own unlock opens the Casino
			GameHandler.MetaData.onRunEnd(new GameStats.RunStats(Regions.OFFICE) { run_won = true });
			// Otherwise a first Casino run would begin with its tutorial, as a first Clock run
			// does.
			GameHandler.StatsData.finishTutorial(Tutorial.Tutorials.CASINO_MAIN);
			Jobs.runNew(Regions.CASINO);
			Assert.Equal(GameHandler.lead_selection_scene, GameHandler.instance.current_scene);
			Assert.All(choices, _c => Assert.Equal(CaseType.CASINO, _c.getLead().case_type));
		}

		/// <summary>
		/// A Syndicate run begun on the map of a profile that has opened it, at its third lead: the Clock's and the Casino's
		/// clues found (as those leads end with them), a Docks lead picked, whose last case is on the board (the lead needs
		/// this case's evils), saved as the game saves it. Returns the moves that solve it: the boat to each evil and its
		/// arrest, back to the docks, finish.
		/// </summary>
		static List<string> syndicateLastCase()
		{
			// Tiers that reach the Syndicate; saved to disk so that the map reads them.
			foreach (var (region, tier) in new[] { (Regions.CASINO, 3), (Regions.DOCKS, 3), (Regions.SYNDICATE, 1) })
				GameHandler.MetaData.region_progression[region] = new RegionProgressionSaveData(tier, 0);
			SaveHandler.instance.saveMetaData();
			UnityEngine.Random.InitState(7);
			Jobs.startRegion(Regions.SYNDICATE);
			var rng = new System.Random(5);
			// The Syndicate needs the Clock's and the Casino's clues. Their own seed keeps them
			// the same on every run.
			for (int i = 0; i < 2; i++) GameHandler.State.lineup_clues.Add(LineupClue.createClue(GameHandler.State.lineup_clues, rng));
			// Saved before the pick, so the clues are part of the run as the game saves it.
			GameHandler.instance.saveGame();
			Jobs.runPickLead(1);
			var evils = Board.snapshot.address_occupents.Where(_r => _r.Value.getTrueAlignment() == Alignments.EVIL).ToList();
			((DocksLead)GameHandler.State.current_lead.value).setNeededEvilArrested(evils.Count);
			// Saved again, since the needed count has changed after the pick.
			GameHandler.instance.saveGame();
			var docks = Board.snapshot.board.getLocationsInPlay()[LocationTypes.DOCKS].getBoardPosition();
			return evils.SelectMany(_r => new[] { "boat", _r.Value.getBoardPosition().x.ToString(), _r.Value.getBoardPosition().y.ToString(), "arrest", _r.Key.ToString() })
				.Concat(new[] { "boat", docks.x.ToString(), docks.y.ToString(), "finish" }).ToList();
		}

		/// <summary>Standard input of one line, typed when the step reads it (once the lineup shows); then its end.</summary>
		sealed class Typing : System.IO.TextReader
		{
			Func<string> m_line;
			public Typing(Func<string> _line) { m_line = _line; }
			/// <summary>
			/// Gives its line once, then null, which is the end of input.
			/// </summary>
			public override string ReadLine() { var line = m_line?.Invoke(); m_line = null; return line; }
		}

		/// <summary>A step run with the player's line typed on standard input; the scene the game stands at after it.</summary>
		static string typed(Func<string> _line, Action _step)
		{
			var input = Console.In;
			Console.SetIn(new Typing(_line));
			try { _step(); }
			finally { Console.SetIn(input); }
			return GameHandler.instance.current_scene;
		}

		/// <summary>
		/// The field counts from 0, while blame counts suspects from 1.
		/// </summary>
		static int mastermind => Board.read<int>(Scenes.find<LineupController>(), "correct_mastermind") + 1;

		[Fact]
		public void aSyndicateRunsLastCasePlayedGoesOnToTheLineupWhereTheMastermindBlamedWinsTheRun()
		{
			using var profile = new Profile(6);
			var moves = syndicateLastCase();
			// a first win plays the credits, started and skipped, then the summary
			Assert.Equal(GameHandler.summary_scene, typed(() => $"blame {mastermind}", () => Jobs.runPlay(moves)));
			Assert.True(GameHandler.StatsData.previous_run.value.run_won);
			Assert.Equal(1, GameHandler.MetaData.getProgressionUnserialized()[Regions.SYNDICATE].runs_succeeded);
		}

		[Fact]
		public void atTheLineupAMoveThatIsntOneIsRefusedTheInputsEndLeavesItAndAnotherSuspectBlamedLosesTheRun()
		{
			using var profile = new Profile(6);
			var moves = syndicateLastCase();
			// 9 is past the eighth suspect.
			Assert.Throws<UsageException>(() => typed(() => "blame 9", () => Jobs.runPlay(moves)));
			// "convict" is not a lineup move.
			Assert.Throws<UsageException>(() => typed(() => "convict", Jobs.lineupMoves));
			// the input's end: the lineup stands (the game keeps no save of it)
			Assert.Equal(GameHandler.lineup_scene, typed(() => null, Jobs.lineupMoves));
			// The next suspect, never the mastermind: 3 gives 4, and 8 wraps to 1.
			Assert.Equal(0, exceptionsLogged(() => typed(() => $"blame {mastermind % 8 + 1}", Jobs.lineupMoves)));
			// the summary of the run as the game recorded it
			Assert.Equal(GameHandler.summary_scene, GameHandler.instance.current_scene);
			Assert.False(GameHandler.StatsData.previous_run.value.run_won);
			Assert.Equal(CaseType.DOCKS, GameHandler.StatsData.previous_run.value.lead_stats.Single().case_type);
		}

		#endregion

		#region [Rules]

		[Fact]
		public void theMastermindConformsToEveryClueAndAPartlyRightSuspectNot()
		{
			var rng = new System.Random(1);
			var clues = new List<LineupClue>();
			// Each clue is made knowing the ones before it.
			for (int i = 0; i < 3; i++) clues.Add(LineupClue.createClue(clues, rng));
			var mastermind = new LineupSuspectInfo(rng, clues, LineupSuspectInfo.ClueConformType.CONFORM_ALL);
			Assert.All(clues, _c => Assert.True(_c.conforms(mastermind)));
			var some = new LineupSuspectInfo(rng, clues, LineupSuspectInfo.ClueConformType.CONFORM_SOME);
			// Conforming to some clues means failing at least one of them...
			Assert.False(clues.All(_c => _c.conforms(some)));
			// ...and matching at least one.
			Assert.Contains(clues, _c => _c.conforms(some));
		}

		[Fact]
		public void aDecoyMatchesNoAgeClueEvenAtItsBoundsAndTheGenderClueForcedWrongLeavesNoBeard()
		{
			var age = new AgeLineupClue("35,3,30"); // 30 to 40
			// A hundred seeds, so that the draws reach the age range's bounds.
			for (int seed = 0; seed < 100; seed++)
				Assert.False(age.conforms(new LineupSuspectInfo(new System.Random(seed), new List<LineupClue> { age }, LineupSuspectInfo.ClueConformType.CONFORM_NONE)));
			var male = new SimpleLineupClue($"{(int)ClueElementTypes.GENDER},t,0");
			// A suspect made to match both clues has facial hair.
			var suspect = new LineupSuspectInfo(new System.Random(1), new List<LineupClue> { new SimpleLineupClue($"{(int)ClueElementTypes.FACIAL_HAIR},t,0"), male }, LineupSuspectInfo.ClueConformType.CONFORM_ALL);
			// Forcing the gender wrong must also take the beard away.
			male.forceError(suspect, new System.Random(1));
			Assert.False(suspect.male);
			Assert.False(suspect.has_facial_hair);
		}

		[Fact]
		public void anAppliedEventChangesTheLead()
		{
			Boot.start();
			var lead = officeLead(new List<Clue>());
			var plus_one = new PlusOneCaseEvent(new System.Random(1), lead, true);
			lead.applyEvent(plus_one);
			Assert.Equal(8, lead.max_case);
		}

		[Fact]
		public void aVetoedEventIsNeverOffered()
		{
			Boot.start();
			var manager = LeadHelper.getLeadProgressionManager(Regions.OFFICE, GameHandler.instance.regions_data);
			manager.addEventVetoe(LeadEventType.PLUS_ONE_CASE, LeadEventType.INVERT_RANDOM_ROLE_CLUE);
			var lead = manager.createRegionLeads(new System.Random(1), false, 1)[0];
			// Twenty seeds, and no vetoed event appears in any of them.
			for (int i = 0; i < 20; i++)
				Assert.DoesNotContain(manager.getEventChoices(lead, new System.Random(i)), _e => _e.event_type == LeadEventType.PLUS_ONE_CASE || _e.event_type == LeadEventType.INVERT_RANDOM_ROLE_CLUE);
		}

		[Fact]
		public void anOfferedEventKeepsTheStampsItAddsThroughItsSave()
		{
			Boot.start();
			var lead = LeadHelper.getLeadProgressionManager(Regions.OFFICE, GameHandler.instance.regions_data).createRegionLeads(new System.Random(1), false, 1)[0];
			var fill_out = new FillOutWithRandomRolesEvent(new System.Random(1), lead, new List<LeadEvent>());
			// A round trip through JsonUtility, as a saved event is read back.
			var loaded = LeadEvent.load(JsonUtility.FromJson<LeadEventSaveData>(JsonUtility.ToJson(fill_out.toSave())), lead, new System.Random(2));
			Assert.NotEmpty(fill_out.getStamps(lead));
			Assert.Equal(fill_out.getStamps(lead).Count, loaded.getStamps(lead).Count);
		}

		[Fact]
		public void anEventIsOfferedOnlyWhereItCanApply()
		{
			Boot.start();
			var invert = new WeightedOfficeManager(new List<(LeadEventBuilderData, int)> { (new LeadEventBuilderData(LeadEventType.INVERT_RANDOM_ROLE_CLUE), 100) });
			// Inverting needs a role clue that it can turn around: the Priest in play is offered.
			Assert.Contains(invert.afterTheFirstCase(officeLead(new List<Clue> { new RoleClue(false, Roles.PRIEST, ClueTypes.ROLE_IN_PLAY) }), new System.Random(1)), _e => _e.event_type == LeadEventType.INVERT_RANDOM_ROLE_CLUE);
			// The Romantic not in play gives nothing to invert.
			Assert.DoesNotContain(invert.afterTheFirstCase(officeLead(new List<Clue> { new RoleClue(false, Roles.ROMANTIC, ClueTypes.ROLE_NOT_IN_PLAY) }), new System.Random(1)), _e => _e.event_type == LeadEventType.INVERT_RANDOM_ROLE_CLUE);
			var docks = new DocksLead(new List<Roles>(), new Vector2Int(3, 3), new MinMaxFloat(0.2f, 0.7f), 20, new RoleSetInfoStruct("set", "", new List<Roles>(), default));
			Assert.True(ReputationGainEvent.tryCreateEvent(new System.Random(1), docks, 1).is_some); // 5 + 1
			Assert.False(ReputationGainEvent.tryCreateEvent(new System.Random(1), docks, 2).is_some); // past 6
		}

		/// <summary>The Clock manager offering its events from a weighted list of ours, one at a time, as getEventChoices does.</summary>
		class WeightedOfficeManager : OfficeLeadProgressionManager
		{
			readonly List<(LeadEventBuilderData, int)> m_weights;
			public WeightedOfficeManager(List<(LeadEventBuilderData, int)> _weights) : base(GameHandler.instance.regions_data, 1) { m_weights = _weights; }
			/// <summary>
			/// A new list on each call: whatever the helper does to the list it gets, m_weights
			/// stays as built.
			/// </summary>
			protected override List<LeadEvent> tryGetWantedChoices(Lead _lead, System.Random _rng) => getEventChoicesFromWeightedList(m_weights.ToList(), _lead, _rng, true, 1);
			/// <summary>The choices after a lead's first case, when its clues no longer start it.</summary>
			public List<LeadEvent> afterTheFirstCase(Lead _lead, System.Random _rng) => tryGetWantedChoices(_lead, _rng);
		}

		[Fact]
		public void anEventOfHigherWeightIsOfferedMoreOftenAndWeightZeroNever()
		{
			Boot.start();
			var manager = new WeightedOfficeManager(new List<(LeadEventBuilderData, int)>
			{
				(new LeadEventBuilderData(LeadEventType.PLUS_ONE_CASE), 900),
				(new LeadEventBuilderData(LeadEventType.INCREASE_BOARD_SIZE), 100),
				(new LeadEventBuilderData(LeadEventType.REMOVE_RANDOM_CLUE), 0),
			});
			// Single: one choice at a time, and each seed gives one draw.
			var offered = Enumerable.Range(0, 400).Select(_i => manager.getEventChoices(officeLead(new List<Clue>()), new System.Random(_i)).Single().event_type).ToList();
			int heavy = offered.Count(_t => _t == LeadEventType.PLUS_ONE_CASE), light = offered.Count(_t => _t == LeadEventType.INCREASE_BOARD_SIZE);
			Assert.InRange(heavy, 320, 390); // 9 in 10
			// Every draw is one of the two: weight 0 is never offered.
			Assert.Equal(400, heavy + light);
		}

		[Fact]
		public void bankruptHeroVetoesChipGainsAndStartsWithThirtyChips()
		{
			Boot.start();
			var mode = (BankruptHeroALMD)AlternateModeData.createData(AlternateModeTypes.BANKRUPT_HERO);
			var progression = new RegionProgressionSaveData(1, 0);
			var manager = mode.createLeadProgressionManager(Regions.CASINO, GameHandler.instance.regions_data, progression, new System.Random(1));
			Assert.True(manager.custom_settings.is_some);
			// Chip gains are vetoed for the whole mode.
			Assert.Contains(LeadEventType.CHIPS_GAIN, manager.custom_settings.value.vetoed);
			var lead = (CasinoLead)mode.createLead(manager, GameHandler.instance.regions_data, progression, new System.Random(1));
			// The mode's lead starts with 30 chips.
			Assert.Equal(30, lead.chips);
		}

		#endregion
	}
}
