using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The case jobs of the start: a case in the game scene, played by clicks on its board.</summary>
	public class CaseJobTests
	{
		public CaseJobTests() => Boot.start();

		static List<string> moves(string _moves) => _moves.Split(' ').ToList();

		[Fact]
		public void clockTutorialPlaysToSolvedWithTimePassingForEachAction()
		{
			Jobs.startTutorial(CaseType.CLOCK, 5);
			// investigate the Vigilante (2 h), he kills #4 the Mobster (no time), arrest #1 the Critic (1 h)
			var snap = Board.play(moves("investigate 5 ability 5 4 arrest 1"), false);
			Assert.True(snap.address_occupents[4].getIsDead());
			Assert.Equal(3, ((ClockCase)Board.current_case).getTrueHoursPassed());
			Assert.True(snap.case_solved);
		}

		[Fact]
		public void theBoardRefusesAnUninvestigatedAbilityAndASecondArrest()
		{
			Jobs.startTutorial(CaseType.CLOCK, 5);
			// the click on a closed door knocks: no target is asked for, nobody dies
			var snap = Board.play(moves("ability 5 1"), false);
			Assert.DoesNotContain(snap.address_occupents.Values, r => r.getIsDead());
			Jobs.startTutorial(CaseType.CLOCK, 3);
			snap = Board.play(moves("arrest 1 arrest 1"), false);
			Assert.Equal(3, ((ClockCaseSnapshot)snap).clock_payload.reputation);
		}

		[Fact]
		public void aSolvedTutorialCaseGoesOnToTheNextLevel()
		{
			Jobs.startTutorial(CaseType.CLOCK, 5);
			Board.play(moves("investigate 5 ability 5 4 arrest 1"));
			Assert.Equal((CaseType.CLOCK, 6), GameHandler.State.tutorial_case.value);
			Assert.Equal(GameHandler.game_scene, GameHandler.instance.current_scene);
		}

		[Fact]
		public void savedCaseLoadsWhereItStoodAndPlaysOn()
		{
			Jobs.startTutorial(CaseType.CLOCK, 5);
			var before = Board.play(moves("investigate 5"), false);
			string board = before.debugPrintExtra(Board.current_case.quirk_markers);
			Jobs.saveCase("test-clock-5");
			Jobs.loadCase("test-clock-5");
			Assert.Equal(board, Board.snapshot.debugPrintExtra(Board.current_case.quirk_markers));
			Assert.True(Board.play(moves("ability 5 4 arrest 1"), false).case_solved);
		}
	}

	/// <summary>The rules the case jobs rest on: winning and losing, clues, time, harmless mistakes.</summary>
	public class CaseRuleTests
	{
		public CaseRuleTests() => Boot.start();

		[Fact]
		public void docksBoatSpendsFuelByDistanceAndTheCaseEndsOnFinish()
		{
			var the_case = TutorialHelper.createDockTutorialCase(1, new System.Random(1));
			the_case.begin();
			the_case.moveBoat(new Vector2Int(2, 2));
			var snap = the_case.arrestAddress(1);
			// from the docks at (0,0) to (2,2): 1 + 4 squares of the 12 fuel
			Assert.Equal(7, the_case.boat.fuel);
			Assert.True(snap.address_occupents[1].getIsArrested());
			Assert.False(snap.case_over); // the Docks end when the player finishes
			Assert.True(the_case.finishCase().case_solved);
		}

		[Fact]
		public void casinoInvestigationSpendsChipsAndTheHotShotReplacesACard()
		{
			var the_case = (CasinoCase)TutorialHelper.createTutorialCase(CaseType.CASINO, 2, new System.Random(1));
			the_case.begin();
			the_case.investigateAddress(1);
			Assert.Equal(80 - the_case.investigation_cost, the_case.chips);
			var (left, chips) = (the_case.left_card, the_case.chips);
			the_case.useSpecialAbility(7, new List<AbilityData> { new CasinoCardAbilityData(left) });
			Assert.NotSame(left, the_case.left_card);
			Assert.True(the_case.chips > chips); // a truthful Hot Shot wins chips by the card's value
			the_case.arrestAddress(4);
			Assert.True(the_case.arrestAddress(8).case_solved);
		}

		[Fact]
		public void backAlleysItemIsUsedAndSwapped()
		{
			var the_case = (BackAlleysCase)Jobs.generateCase(CaseType.BACK_ALLEYS, 0.5f,
				new List<BackAlleysItemType> { BackAlleysItemType.LIGHTER, BackAlleysItemType.THREE_SHOT_REVOLVER });
			the_case.begin();
			// the Lighter lifts the obscurity from the role it is used on
			var snap = the_case.itemAbility(new Vector2Int(0, 0), new List<AbilityData> { new AddressAbilityData(1) });
			Assert.False(snap.address_occupents[1].getIsObscured());
			the_case.swapItems(new Vector2Int(0, 0), new Vector2Int(1, 0));
			Assert.Equal(BackAlleysItemType.THREE_SHOT_REVOLVER, the_case.pouch.item_slot_1.item.value.type);
		}

		[Fact]
		public void generatedCaseOfEachRegionHoldsItsRatioAndSuspects()
		{
			UnityEngine.Random.InitState(1);
			foreach (var type in new[] { CaseType.CLOCK, CaseType.DOCKS, CaseType.CASINO, CaseType.BACK_ALLEYS })
			{
				var the_case = Jobs.generateCase(type, 0.5f);
				Assert.Equal(type, the_case.case_type);
				var snap = the_case.pregameSnap();
				var roles = snap.address_occupents.Values.ToList();
				Assert.Contains(roles, r => r.getTrueAlignment() == Alignments.EVIL);
				Assert.Equal(roles.Count, snap.classification_ratio.Values.Sum());
				Assert.True(roles.Count <= the_case.board_size.x * the_case.board_size.y);
				Assert.All(roles, r => Assert.Contains(r.role, type.getRoleList(false, true)));
				// the roles' positioning constraints hold on the board, as the game's own validator checks them
				Assert.Empty(CaseCreation.BoardPositioningFactory.validateBoard(type, snap.board, snap, the_case.board_size));
				Assert.False(snap.case_over);
			}
		}

		[Fact]
		public void theSameSeedGivesTheSameGeneratedBoard()
		{
			string board(CaseType _type, int _seed)
			{
				UnityEngine.Random.InitState(_seed);
				var the_case = Jobs.generateCase(_type, 0.5f);
				return the_case.pregameSnap().debugPrintExtra(the_case.quirk_markers);
			}
			foreach (var type in new[] { CaseType.CLOCK, CaseType.DOCKS, CaseType.CASINO, CaseType.BACK_ALLEYS })
				Assert.Equal(board(type, 7), board(type, 7));
			Assert.NotEqual(board(CaseType.CLOCK, 7), board(CaseType.CLOCK, 8));
		}

		[Fact]
		public void clockCaseIsLostAtZeroReputationByArrestingInnocents()
		{
			var the_case = TutorialHelper.createTutorialCase(CaseType.CLOCK, 3, new System.Random(1));
			the_case.begin();
			the_case.arrestAddress(1);
			var snap = the_case.arrestAddress(2);
			Assert.False(snap.case_over); // 5 - 2 - 2
			snap = the_case.arrestAddress(3);
			Assert.True(snap.case_lost);
			Assert.False(snap.case_solved);
		}

		[Fact]
		public void casinoCaseIsLostWithoutChipsAndBackAlleysWithoutHealth()
		{
			var casino = (CasinoCase)TutorialHelper.createTutorialCase(CaseType.CASINO, 1, new System.Random(1));
			casino.begin();
			casino.arrestAddress(2);
			var snap = casino.arrestAddress(3); // two innocents: 80 - 30 - 30
			Assert.False(snap.case_over);
			casino.spendChips(casino.chips);
			Assert.True(casino.investigateAddress(1).case_lost);

			var alleys = (BackAlleysCase)Jobs.generateCase(CaseType.BACK_ALLEYS, 0.5f);
			alleys.begin();
			alleys.setHealthExternally(0);
			Assert.True(alleys.DEBUGsilentSnapshot().case_lost);
		}

		[Fact]
		public void docksCaseFinishedWithAnEscapedTraitorIsLost()
		{
			var the_case = TutorialHelper.createDockTutorialCase(4, new System.Random(1));
			the_case.begin();
			var snap = the_case.finishCase();
			Assert.Equal(0, the_case.reputation);
			Assert.True(snap.case_lost);
			Assert.False(snap.case_solved);
		}

		[Fact]
		public void goodRoleTellsTheTruthAndADisguisedEvilLies()
		{
			var the_case = TutorialHelper.createTutorialCase(CaseType.CLOCK, 2, new System.Random(1));
			the_case.begin();
			var snap = the_case.investigateAddress(1);
			var priest = snap.address_occupents[1];
			Assert.Equal(Roles.PRIEST, priest.getVisualRole().role);
			Assert.False(priest.getVisualRole().has_bad_info);
			snap = the_case.investigateAddress(2);
			var mobster = snap.address_occupents[2];
			// the evil Mobster shows a Priest that lies: one of the Priest's false clues, not the true one
			Assert.Equal(Roles.MOBSTER, mobster.role);
			Assert.Equal(Alignments.EVIL, mobster.getTrueAlignment());
			Assert.Equal(Roles.PRIEST, mobster.getVisualRole().role);
			Assert.True(mobster.getVisualRole().has_bad_info);
			Assert.NotEqual(priest.getVisualRole().getInfoString(snap), mobster.getVisualRole().getInfoString(snap));
		}

		[Fact]
		public void hitmanKillsAnUninvestigatedRoleEveryFourHours()
		{
			var rng = new System.Random(1);
			var the_case = new ClockCase(new Vector2Int(3, 3), 5, new List<Roles> { Roles.PRIEST, Roles.MAILMAN, Roles.REPORTER, Roles.HITMAN },
				new List<RoleData>
				{
					CaseHelper.createRole(Roles.PRIEST, 1, new Vector2Int(0, 0), rng),
					CaseHelper.createRole(Roles.MAILMAN, 2, new Vector2Int(2, 0), rng),
					CaseHelper.createRole(Roles.REPORTER, 3, new Vector2Int(0, 2), rng),
					CaseHelper.createRole(Roles.HITMAN, 4, new Vector2Int(2, 2), rng),
				},
				new List<LocationData> { new CrimeScene(rng, new Vector2Int(1, 1)) }, new Maybe<int>());
			the_case.begin();
			int dead(CaseSnapshot _s) => _s.address_occupents.Values.Count(r => r.getIsDead());
			var snap = the_case.waitTime(3);
			Assert.Equal(0, dead(snap));
			snap = the_case.waitTime(1);
			Assert.Equal(1, dead(snap));
			snap = the_case.arrestAddress(4); // hour 5: an arrested Hitman kills no more
			snap = the_case.waitTime(4);
			Assert.Equal(1, dead(snap));
			Assert.True(snap.case_solved);
		}

		[Fact]
		public void aDocksCaseLoadedFromItsSaveKeepsTheSailboatAndMechanicFuelDiscounts()
		{
			DocksCase loaded(DocksCase _case) => (DocksCase)Save.CaseSave.toCase(_case.toSave(), new Maybe<Leads.Lead>());
			UnityEngine.Random.InitState(1);
			var sailboat = new DocksCase(5, 16, 0.5f, new List<CaseQuirks> { CaseQuirks.SAILBOAT }, new List<Roles>());
			var far = new Vector2Int(sailboat.boat.position.x < 2 ? 3 : 0, sailboat.boat.position.y < 2 ? 3 : 0);
			int distance = CaseHelper.cardinalDistance(sailboat.boat.position, far);
			Assert.Equal(distance, sailboat.boat.fuelCostToPosition(far)); // 1 + distance, 1 less on a sailboat
			Assert.Equal(distance, loaded(sailboat).boat.fuelCostToPosition(far));

			var rng = new System.Random(1);
			var mechanic = new DocksCase(new Vector2Int(3, 3), 5, 12, new List<Roles> { Roles.MECHANIC, Roles.SCOUNDREL },
				new List<RoleData> { CaseHelper.createRole(Roles.MECHANIC, 1, new Vector2Int(2, 0), rng), CaseHelper.createRole(Roles.SCOUNDREL, 2, new Vector2Int(2, 2), rng) },
				new List<LocationData> { new Docks(rng, new Vector2Int(0, 0)) }, new Maybe<int>());
			mechanic.begin();
			Assert.Equal(2, loaded(mechanic).boat.fuelCostToPosition(new Vector2Int(2, 0))); // 1 + 2 steps, 1 less onto the Mechanic
		}

		[Fact]
		public void mistakesTheCaseChecksChangeNothing()
		{
			// Docks: a role can only be arrested from the boat
			var docks = TutorialHelper.createDockTutorialCase(1, new System.Random(1));
			docks.begin();
			Assert.False(docks.arrestAddress(1).address_occupents[1].getIsArrested());
			// a location that is not on the board, a kill at an address nobody holds
			var clock = (ClockCase)TutorialHelper.createTutorialCase(CaseType.CLOCK, 1, new System.Random(1));
			clock.begin();
			clock.useLocationAbility(LocationTypes.DOCKS, new List<AbilityData>());
			var snap = clock.killAddress(9, new Maybe<RoleData>());
			Assert.DoesNotContain(snap.address_occupents.Values, r => r.getIsDead());
			Assert.Equal(0, clock.getTrueHoursPassed());
			// a Back Alleys item slot with no item
			var alleys = (BackAlleysCase)Jobs.generateCase(CaseType.BACK_ALLEYS, 0.5f);
			alleys.begin();
			Assert.Equal(BackAlleysCase.default_max_health, ((BackAlleysCaseSnapshot)alleys.itemAbility(new Vector2Int(1, 1), new List<AbilityData>())).back_alleys_payload.current_health);
		}
	}
}
