using System;
using System.Collections.Generic;
using System.Linq;
using AlternateModes;
using GaldeRex.Generic;
using Leads;
using Lineup;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RunTests
	{
		static Lineup.LineupClue[] threeClues(System.Random _rng)
		{
			var clues = new List<LineupClue>();
			for (int i = 0; i < 3; i++) clues.Add(LineupClue.createClue(clues, _rng));
			return clues.ToArray();
		}

		/// <summary>The Clock manager offering its events from a weighted list of ours, one at a time, as getEventChoices does.</summary>
		class WeightedOfficeManager : OfficeLeadProgressionManager
		{
			readonly List<(LeadEventBuilderData, int)> m_weights;
			public WeightedOfficeManager(List<(LeadEventBuilderData, int)> _weights) : base(GameHandler.instance.regions_data, 1) { m_weights = _weights; }
			protected override List<LeadEvent> tryGetWantedChoices(Lead _lead, System.Random _rng) => getEventChoicesFromWeightedList(m_weights.ToList(), _lead, _rng, true, 1);
		}

		static OfficeLead officeLead(List<Clue> _clues) =>
			new OfficeLead(new List<Roles>(), new Vector2Int(3, 3), new MinMaxFloat(0.2f, 0.7f), 7, new RoleSetInfoStruct("set", "", new List<Roles>(), default), _clues);

		[Fact]
		public void runNewOffersThreeLeadsOfTheRegion()
		{
			var leads = Jobs.runNew(Regions.OFFICE);
			Assert.Equal(3, leads.Count);
			Assert.All(leads, _l => Assert.Equal(CaseType.CLOCK, _l.case_type));
			Assert.All(leads, _l => Assert.InRange(_l.max_case, 6, 7)); // tier 1 lead length
			Assert.Equal(GameHandler.lead_selection_scene, GameHandler.instance.current_scene);
		}

		[Fact]
		public void aLockedRegionCannotStart()
		{
			Boot.start();
			if (GameHandler.MetaData.region_progression.ContainsKey(Regions.DOCKS)) return;
			Assert.Throws<UsageException>(() => Jobs.runNew(Regions.DOCKS));
		}

		[Fact]
		public void countdownStartsWithItsHoursAndNoProgression()
		{
			Boot.start();
			var countdown = (CountdownAMD)AlternateModeData.createData(AlternateModeTypes.COUNTDOWN);
			Assert.StartsWith("240,240,0", countdown.toSave());
			Assert.Equal(new List<Regions> { Regions.OFFICE }, countdown.getAvailableRegions());
		}

		[Fact]
		public void bankruptHeroVetoesChipGainsAndStartsWithThirtyChips()
		{
			Boot.start();
			var mode = (BankruptHeroALMD)AlternateModeData.createData(AlternateModeTypes.BANKRUPT_HERO);
			var progression = new Save.RegionProgressionSaveData(1, 0);
			var manager = mode.createLeadProgressionManager(Regions.CASINO, GameHandler.instance.regions_data, progression, new System.Random(1));
			Assert.True(manager.custom_settings.is_some);
			Assert.Contains(LeadEventType.CHIPS_GAIN, manager.custom_settings.value.vetoed);
			var lead = (CasinoLead)mode.createLead(manager, GameHandler.instance.regions_data, progression, new System.Random(1));
			Assert.Equal(30, lead.chips);
		}

		[Fact]
		public void lineupBlamingTheMastermindWinsTheRun()
		{
			Boot.start();
			GameHandler.instance.startNewGame(Regions.SYNDICATE);
			var rng = new System.Random(3);
			GameHandler.State.lineup_clues.AddRange(threeClues(rng));
			var round = Jobs.createLineup(rng, GameHandler.State.lineup_clues);
			Assert.Equal(8, round.suspects.Count);
			var stats = GameHandler.State.run_stats;
			Assert.True(Jobs.blame(round, round.correct_mastermind + 1));
			Assert.True(stats.run_won);
		}

		[Fact]
		public void lineupBlamingAnotherLosesTheRun()
		{
			Boot.start();
			GameHandler.instance.startNewGame(Regions.SYNDICATE);
			var rng = new System.Random(4);
			GameHandler.State.lineup_clues.AddRange(threeClues(rng));
			var round = Jobs.createLineup(rng, GameHandler.State.lineup_clues);
			var stats = GameHandler.State.run_stats;
			Assert.False(Jobs.blame(round, (round.correct_mastermind + 1) % 8 + 1));
			Assert.False(stats.run_won);
		}

		[Fact]
		public void theMastermindConformsToEveryClueAndAPartlyRightSuspectNot()
		{
			var rng = new System.Random(1);
			var clues = threeClues(rng).ToList();
			var mastermind = new LineupSuspectInfo(rng, clues, LineupSuspectInfo.ClueConformType.CONFORM_ALL);
			Assert.All(clues, _c => Assert.True(_c.conforms(mastermind)));
			var some = new LineupSuspectInfo(rng, clues, LineupSuspectInfo.ClueConformType.CONFORM_SOME);
			Assert.False(clues.All(_c => _c.conforms(some)));
			Assert.Contains(clues, _c => _c.conforms(some));
		}

		[Fact]
		public void aLeadHoldsNineOrTenCluesInItsClueArrayButNotEleven()
		{
			var nine = Enumerable.Range(0, 9).Select(_i => (Clue)new QuirkClue(true, (CaseQuirks)Enum.GetValues(typeof(CaseQuirks)).GetValue(_i))).ToList();
			var array = officeLead(nine).getClueArray();
			Assert.Equal(Lead.max_clues, array.Length);
			Assert.Equal(9, array.Count(_c => _c.is_some));
			var eleven = nine.Concat(nine.Take(2)).ToList();
			Assert.Throws<ArgumentException>(() => officeLead(eleven));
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
			var leads = Jobs.runNew(Regions.OFFICE);
			var manager = LeadHelper.getLeadProgressionManager(Regions.OFFICE, GameHandler.instance.regions_data);
			manager.addEventVetoe(LeadEventType.PLUS_ONE_CASE, LeadEventType.INVERT_RANDOM_ROLE_CLUE);
			var lead = leads[0];
			for (int i = 0; i < 20; i++)
				Assert.DoesNotContain(manager.getEventChoices(lead, new System.Random(i)), _e => _e.event_type == LeadEventType.PLUS_ONE_CASE || _e.event_type == LeadEventType.INVERT_RANDOM_ROLE_CLUE);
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
			var offered = Enumerable.Range(0, 400).Select(_i => manager.getEventChoices(officeLead(new List<Clue>()), new System.Random(_i)).Single().event_type).ToList();
			int heavy = offered.Count(_t => _t == LeadEventType.PLUS_ONE_CASE), light = offered.Count(_t => _t == LeadEventType.INCREASE_BOARD_SIZE);
			Assert.InRange(heavy, 320, 390); // 9 in 10
			Assert.Equal(400, heavy + light);
		}

		[Fact]
		public void aPickedLeadsFirstCaseIsPlayedToSolvedThenItsEventsAreOffered()
		{
			UnityEngine.Random.InitState(7);
			Jobs.runNew(Regions.OFFICE);
			var snap = Jobs.runPickLead(1);
			Assert.False(snap.case_over);
			var evils = snap.address_occupents.Where(_r => _r.Value.getTrueAlignment() == Alignments.EVIL).Select(_r => _r.Key);
			snap = Jobs.runPlay(evils.SelectMany(_a => new[] { "arrest", _a.ToString() }).ToList());
			Assert.True(snap.case_solved);
			Assert.Equal(GameHandler.events_scene, GameHandler.instance.current_scene);
			Assert.NotEmpty(GameHandler.State.available_event_choices);
		}

		[Fact]
		public void aCountdownModeRunBeginsWithItsFirstCase()
		{
			Jobs.runMode(AlternateModeTypes.COUNTDOWN);
			Assert.Equal(GameHandler.game_scene, GameHandler.instance.current_scene);
			Assert.IsType<CountdownAMD>(GameHandler.State.alternate_mode.value);
			Assert.True(GameHandler.State.current_case.is_some);
			Assert.Equal(0, GameHandler.State.current_lead.value.current_case);
		}
	}
}
