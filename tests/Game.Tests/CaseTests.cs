/*
 * Drives cases of the game through two layers and checks what they report. CaseJobTests start
 * cases through Jobs and feed move strings to Board.play, then read the returned snapshot,
 * Board.current_case or the scene. CaseRuleTests build cases directly, from tutorial helpers or
 * constructors given placed roles, and call their methods to check winning, losing, clues, time,
 * fuel, chips and saves. xUnit makes a new instance of a test class for each test, so each
 * CaseJobTests test gets its own Profile and disposes it, and each CaseRuleTests test runs
 * Boot.start first. Many checks rest on a seeded System.Random or UnityEngine.Random.InitState, so
 * the same seed gives the same case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The case jobs of the start: a case in the game scene, played by clicks on its board.</summary>
	public class CaseJobTests : IDisposable
	{
		// a profile after a won Clock run whose map shows the Casino and the Docks too: their polaroids replay their tutorials
		readonly Profile m_profile = new Profile(2, true, Regions.CASINO, Regions.DOCKS);

		/// <summary>
		/// xUnit calls this after every test, ending the profile that the field initializer made
		/// for that test alone.
		/// </summary>
		public void Dispose() => m_profile.Dispose();

		/// <summary>
		/// Splits on single spaces, so "investigate 5 ability 5 4" becomes five tokens, which
		/// Board.play reads in order as verbs and their numeric arguments.
		/// </summary>
		static List<string> moves(string _moves) => _moves.Split(' ').ToList();

		[Fact]
		public void clockTutorialPlaysToSolvedWithTimePassingForEachAction()
		{
			Jobs.startTutorial(CaseType.CLOCK, 5);
			// investigate the Vigilante (2 h), he kills #4 the Mobster (no time), arrest #1 the Critic (1 h)
			var snap = Board.play(moves("investigate 5 ability 5 4 arrest 1"), false);
			Assert.True(snap.address_occupents[4].getIsDead());
			// The cast is needed because Board.current_case is read through its base type, and
			// only a Clock case has hours.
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
			// Restarting the tutorial gives a fresh case, so the second check does not see the
			// first one's knock.
			Jobs.startTutorial(CaseType.CLOCK, 3);
			snap = Board.play(moves("arrest 1 arrest 1"), false);
			// In the rule test below, reputation starts at 5 and an innocent arrest costs 2, so 3
			// means that only one arrest counted; two counted arrests would leave 1.
			Assert.Equal(3, ((ClockCaseSnapshot)snap).clock_payload.reputation);
		}

		[Fact]
		public void aSolvedTutorialCaseGoesOnToTheNextLevel()
		{
			Jobs.startTutorial(CaseType.CLOCK, 5);
			// This call leaves out the second argument that the other calls pass as false, and the
			// checks below look at what follows the solved case.
			Board.play(moves("investigate 5 ability 5 4 arrest 1"));
			// The tutorial case is held as a (type, level) pair, so solving Clock level 5 moves it
			// to level 6 while the game scene stays current.
			Assert.Equal((CaseType.CLOCK, 6), GameHandler.State.tutorial_case.value);
			Assert.Equal(GameHandler.game_scene, GameHandler.instance.current_scene);
		}

		[Fact]
		public void savedCaseLoadsWhereItStoodAndPlaysOn()
		{
			Jobs.startTutorial(CaseType.CLOCK, 5);
			var before = Board.play(moves("investigate 5"), false);
			// The printed board with its quirk markers serves as a fingerprint, to be compared
			// after the save and load.
			string board = before.debugPrintExtra(Board.current_case.quirk_markers);
			// Saving and loading under the same name must give back a case that prints the same
			// and still accepts the rest of the moves that solved it in the first test.
			Jobs.saveCase("test-clock-5");
			Jobs.loadCase("test-clock-5");
			Assert.Equal(board, Board.snapshot.debugPrintExtra(Board.current_case.quirk_markers));
			Assert.True(Board.play(moves("ability 5 4 arrest 1"), false).case_solved);
		}
		[Fact]
		public void theTutorialsDialogueIsClickedThroughBeforeTheMoves()
		{
			Jobs.startTutorial(CaseType.CLOCK, 1);
			// Console output is captured so that the order in which dialogue and moves were
			// printed can be checked.
			var output = new System.IO.StringWriter();
			var console = System.Console.Out;
			System.Console.SetOut(output);
			try { Board.play(moves("investigate 1"), false); }
			finally { System.Console.SetOut(console); }
			string printed = output.ToString();
			int first = printed.IndexOf("Tutorial: Welcome to the precinct, detective."), second = printed.IndexOf("Tutorial: Once you know who the evil one is, arrest them.");
			// IndexOf gives -1 when the text is missing, so first >= 0 checks that the welcome was
			// printed, and the two comparisons place both dialogue lines before the echoed move.
			Assert.True(first >= 0 && second > first && printed.IndexOf("> investigate 1") > second);
			Assert.True(Board.snapshot.address_occupents[1].getIsInvestigated());
		}

		[Fact]
		public void docksBoatIsSailedByTheLeverAndTheCaseEndsOnFinishAtTheDocks()
		{
			Jobs.startTutorial(CaseType.DOCKS, 1);
			// (0,0) to (2,2): 1 + 4 of the 12 fuel; the first finish is refused away from the docks
			var snap = Board.play(moves("boat 2 2 arrest 1 finish"), false);
			// 12 - (1 + 4) = 7, so the arrest and the refused finish spent no fuel.
			Assert.Equal(7, ((DocksCase)Board.current_case).boat.fuel);
			Assert.True(snap.address_occupents[1].getIsArrested());
			// The finish was refused away from the docks, so the case is still open even though #1
			// is arrested.
			Assert.False(snap.case_over);
			// Sailing back to (0, 0) puts the boat at the docks, where finishing solves the case.
			Assert.True(Board.play(moves("boat 0 0 finish"), false).case_solved);
		}

		[Fact]
		public void casinoHotShotsCardIsPickedOnTheTableAndReplaced()
		{
			Jobs.startTutorial(CaseType.CASINO, 2);
			var the_case = (CasinoCase)Board.current_case;
			Board.play(moves("investigate 7"), false);
			// An investigation costs chips from the 80 the case starts with.
			Assert.True(the_case.chips < 80);
			// The card and the chip count are kept so the special ability's effect can be measured
			// against them.
			var (left, chips) = (the_case.left_card, the_case.chips);
			Board.play(moves("special 7 left"), false);
			// NotSame compares references, so the left card must be a new object, not the old one
			// changed in place.
			Assert.NotSame(left, the_case.left_card);
			Assert.True(the_case.chips > chips); // a truthful Hot Shot wins chips by the card's value
			Assert.True(Board.play(moves("arrest 4 arrest 8"), false).case_solved);
		}

		[Fact]
		public void aQuickCaseFromTheClocksPolaroidIsTheClocksAndEndsWithOneMoreOrExit()
		{
			string quick()
			{
				// The seed is passed in as a string, so the two calls below make the same case.
				Jobs.startQuickCase(Regions.OFFICE, new Dictionary<string, string> { ["seed"] = "3" });
				return Board.snapshot.debugPrintExtra(Board.current_case.quirk_markers);
			}
			// the seed, drawn from before the polaroid's click, makes the same case
			Assert.Equal(quick(), quick());
			Assert.True(Scenes.find<CaseHandler>().is_quick_case);
			Assert.IsType<ClockCase>(Board.current_case);
			// SelectMany yields an "arrest" and an address for each evil role, so the one call
			// arrests all of them in address order.
			var evils = Board.snapshot.address_occupents.Where(_r => _r.Value.getTrueAlignment() == Alignments.EVIL).SelectMany(_r => new[] { "arrest", _r.Key.ToString() });
			Assert.True(Board.play(evils.ToList(), false).case_solved);
			Scenes.settle();
			// The exit button is read by field name from the case end visuals and must be active
			// once the quick case is solved.
			Assert.True(Board.read<UnityEngine.UI.Button>(Scenes.find<Visual.CaseEndVisualManager>(), "exit_button").gameObject.activeSelf);
		}

		[Fact]
		public void backAlleysItemIsClickedOnARoleAndDraggedOntoAnotherSlot()
		{
			// Fixing Unity's random state makes generateCase build the same Back Alleys case each
			// run, so the seed settles which role is obscured.
			UnityEngine.Random.InitState(42);
			Jobs.playGenerated(Jobs.generateCase(CaseType.BACK_ALLEYS, 0.5f, new List<BackAlleysItemType> { BackAlleysItemType.LIGHTER, BackAlleysItemType.THREE_SHOT_REVOLVER }));
			// First throws if no role is obscured, so the test relies on this seed's case having
			// one.
			int obscured = Board.snapshot.address_occupents.First(_r => _r.Value.getIsObscured()).Key;
			// the Lighter lifts the obscurity of an investigated role
			var snap = (BackAlleysCaseSnapshot)Board.play(moves($"investigate {obscured} item 0 0 {obscured} swap 0 0 1 0"), false);
			Assert.False(snap.address_occupents[obscured].getIsObscured());
			// After the swap the pouch holds the revolver in its first slot and the Lighter in its
			// second.
			Assert.Equal(BackAlleysItemType.THREE_SHOT_REVOLVER, snap.back_alleys_payload.pouch.item_slot_1.item.value.type);
			Assert.Equal(BackAlleysItemType.LIGHTER, snap.back_alleys_payload.pouch.item_slot_2.item.value.type);
		}
	}

	/// <summary>The rules the case jobs rest on: winning and losing, clues, time, harmless mistakes.</summary>
	public class CaseRuleTests
	{
		/// <summary>
		/// Runs before every rule test, since xUnit builds this class anew for each one.
		/// </summary>
		public CaseRuleTests() => Boot.start();

		[Fact]
		public void aQuickOrGeneratedCaseOfEachRegionHoldsItsRatioAndSuspects()
		{
			var regions = GameHandler.instance.regions_data;
			// The Office, Casino and Docks managers each make a quick case with Random(1), and a
			// generated Back Alleys case is appended, so all four regions are checked.
			var cases = new List<Leads.LeadProgressionManager> { new Leads.OfficeLeadProgressionManager(regions, 1), new Leads.CasinoLeadProgressionManager(regions, 1), new Leads.DocksLeadProgressionManager(regions, 1) }
				.Select(_m => _m.createQuickCase(new System.Random(1))).Append(Jobs.generateCase(CaseType.BACK_ALLEYS, 0.5f));
			foreach (var the_case in cases)
			{
				var type = the_case.case_type;
				var snap = the_case.pregameSnap();
				var roles = snap.address_occupents.Values.ToList();
				Assert.Contains(roles, r => r.getTrueAlignment() == Alignments.EVIL);
				// Each classification's count in the ratio adds up to the number of roles placed,
				// with none left over.
				Assert.Equal(roles.Count, snap.classification_ratio.Values.Sum());
				// There can be no more roles than cells on the board.
				Assert.True(roles.Count <= the_case.board_size.x * the_case.board_size.y);
				Assert.All(roles, r => Assert.Contains(r.role, type.getRoleList(false, true)));
				// the roles' positioning constraints hold on the board, as the game's own validator checks them
				Assert.Empty(CaseCreation.BoardPositioningFactory.validateBoard(type, snap.board, snap, the_case.board_size));
				// The pregame snapshot must not already be won or lost.
				Assert.False(snap.case_over);
			}
		}

		[Fact]
		public void clockCaseIsLostAtZeroReputationByArrestingInnocents()
		{
			var the_case = TutorialHelper.createTutorialCase(CaseType.CLOCK, 3, new System.Random(1));
			the_case.begin();
			the_case.arrestAddress(1);
			var snap = the_case.arrestAddress(2);
			// Reputation now stands at 1.
			Assert.False(snap.case_over); // 5 - 2 - 2
			snap = the_case.arrestAddress(3);
			// The third innocent arrest takes 2 more from the remaining 1, and the case is lost.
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
			// Spending every chip brings the count to zero, and the next action's snapshot shows
			// the loss.
			casino.spendChips(casino.chips);
			Assert.True(casino.investigateAddress(1).case_lost);

			var alleys = (BackAlleysCase)Jobs.generateCase(CaseType.BACK_ALLEYS, 0.5f);
			alleys.begin();
			// Health is set to zero from outside, and the silent snapshot must show the loss
			// without a further action.
			alleys.setHealthExternally(0);
			Assert.True(alleys.DEBUGsilentSnapshot().case_lost);
		}

		[Fact]
		public void docksCaseFinishedWithAnEscapedTraitorIsLost()
		{
			var the_case = TutorialHelper.createDockTutorialCase(4, new System.Random(1));
			the_case.begin();
			// Finishing at once, before the traitor is caught, takes reputation to 0 and loses the
			// case.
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
			// In Clock level 2, #1 is a true Priest.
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
			// The disguise shows the same role but a different clue, so the two info strings must
			// differ.
			Assert.NotEqual(priest.getVisualRole().getInfoString(snap), mobster.getVisualRole().getInfoString(snap));
		}

		[Fact]
		public void submarinerCountsTheHiddenEvilRoles()
		{
			var rng = new System.Random(1);
			// The case is 3 by 3, with 12 fuel, the Submariner at #1 and the Scoundrel at #2.
			var the_case = new DocksCase(new Vector2Int(3, 3), 5, 12, new List<Roles> { Roles.SUBMARINE, Roles.SCOUNDREL },
				new List<RoleData> { CaseHelper.createRole(Roles.SUBMARINE, 1, new Vector2Int(2, 0), rng), CaseHelper.createRole(Roles.SCOUNDREL, 2, new Vector2Int(2, 2), rng) },
				new List<LocationData> { new Docks(rng, new Vector2Int(0, 0)) }, new Maybe<int>());
			var snap = the_case.begin();
			snap.address_occupents[2].setHidden(true);
			// With the Scoundrel hidden, the Submariner's clue opens with the count 1.
			Assert.StartsWith("1 ", snap.address_occupents[1].getVisualRole().generateInfoString(snap));
		}

		[Fact]
		public void everyRoleThatAClueForcesIsPutInPlayEvenPastItsClassesShare()
		{
			// The ratio allows only one innocent, yet two roles are forced.
			var ratio = new Dictionary<RoleClassifications, int> { { RoleClassifications.INNOCENT, 1 }, { RoleClassifications.MEDDLER, 0 }, { RoleClassifications.UNDERLING, 0 }, { RoleClassifications.TRAITOR, 0 } };
			var forced = new List<Roles> { Roles.PRIEST, Roles.MAILMAN };
			var factory = new CaseCreation.InPlayListFactory(new List<Roles> { Roles.PRIEST, Roles.MAILMAN, Roles.REPORTER }, new List<Quirks.CaseQuirkData>(), ratio, forced, 0.5f, new List<LocationTypes>(), 9, new System.Random(1), CaseHelper.createEmptyRole, _ => { });
			// a board that cannot hold them all fails, to be made again; none is left out
			Assert.True(factory.result.is_a || forced.All(factory.result.maybe_b.value.in_play_roles.Contains));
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
			// The first kill comes at hour 4, not at hour 3.
			Assert.Equal(1, dead(snap));
			snap = the_case.arrestAddress(4); // hour 5: an arrested Hitman kills no more
			// The arrest takes the time to hour 5, and waiting 4 more to hour 9 brings no second
			// kill, since the Hitman is arrested.
			snap = the_case.waitTime(4);
			Assert.Equal(1, dead(snap));
			// With the Hitman arrested, the case counts as solved.
			Assert.True(snap.case_solved);
		}

		[Fact]
		public void aDocksCaseLoadedFromItsSaveKeepsTheSailboatAndMechanicFuelDiscountsAndTheHelmsmansCost()
		{
			// Round-trips a case through its save with no lead, so each fuel rule must survive the
			// reload.
			DocksCase loaded(DocksCase _case) => (DocksCase)Save.CaseSave.toCase(_case.toSave(), new Maybe<Leads.Lead>());
			UnityEngine.Random.InitState(1);
			var sailboat = new DocksCase(5, 16, 0.5f, new List<CaseQuirks> { CaseQuirks.SAILBOAT }, new List<Roles>());
			// Picks the corner farther away on each axis: a boat at (1, 0) gets far = (3, 3).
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

			var helmsman = new DocksCase(new Vector2Int(3, 3), 5, 12, new List<Roles> { Roles.INCOMPETENT_HELMSMAN, Roles.SCOUNDREL },
				new List<RoleData> { CaseHelper.createRole(Roles.INCOMPETENT_HELMSMAN, 1, new Vector2Int(2, 0), rng), CaseHelper.createRole(Roles.SCOUNDREL, 2, new Vector2Int(2, 2), rng) },
				new List<LocationData> { new Docks(rng, new Vector2Int(0, 0)) }, new Maybe<int>());
			helmsman.begin();
			// The Helmsman's extra cost is checked on the loaded copy, so it must survive the
			// save.
			var played_on = loaded(helmsman);
			played_on.moveBoat(new Vector2Int(1, 0));
			Assert.Equal(12 - 3, played_on.boat.fuel); // 1 + 1 step, 1 more while the Helmsman is alive and free
		}

		/// <summary>
		/// Lays the roles out row by row on a 3-wide grid, from address 1: the fifth role gets
		/// address 5 at (4 % 3, 4 / 3) = (1, 1).
		/// </summary>
		static List<RoleData> placed(System.Random _rng, params Roles[] _roles) => _roles.Select((_r, _i) => CaseHelper.createRole(_r, _i + 1, new Vector2Int(_i % 3, _i / 3), _rng)).ToList();

		[Fact]
		public void aTaciturnInvestigatedLetsTwoMoreHoursPass()
		{
			var rng = new System.Random(1);
			var the_case = new ClockCase(new Vector2Int(3, 3), 5, new List<Roles> { Roles.PRIEST, Roles.TACITURN }, placed(rng, Roles.PRIEST, Roles.TACITURN),
				new List<LocationData> { new CrimeScene(rng, new Vector2Int(2, 2)) }, new Maybe<int>());
			the_case.begin();
			the_case.investigateAddress(1);
			int one = the_case.getTrueHoursPassed();
			the_case.investigateAddress(2); // an investigation's hours and 2 more
			// The second investigation must take the first one's hours plus 2; if an investigation
			// costs 2 hours, one is 2 and the total must be 6.
			Assert.Equal(one + 2, the_case.getTrueHoursPassed() - one);
		}

		[Fact]
		public void theCostumeMakerDisguisesOnlyInnocentsAndATaintedHipsterStaysGood()
		{
			// Eight seeds are tried because the Costume Maker's targets come from the random
			// generator.
			for (int seed = 1; seed <= 8; seed++)
			{
				var rng = new System.Random(seed);
				// the Costume Maker in the middle: cardinally a Priest and three others, diagonally a Mailman, a Reporter and two others
				var board = placed(rng, Roles.REPORTER, Roles.MOBSTER, Roles.MAILMAN, Roles.CRITIC, Roles.COSTUME_MAKER, Roles.PRIEST, Roles.SCOUNDREL, Roles.BARISTA, Roles.HITMAN);
				// A Therapist is added to the in-play list but is not placed on the board.
				var maker = new ClockCase(new Vector2Int(3, 3), 5, board.Select(_r => _r.role).Append(Roles.THERAPIST).ToList(), board, new List<LocationData>(), new Maybe<int>());
				// Targets are addresses counted from 1, so board[_a - 1] is the role at that
				// address.
				Assert.All(((CostumeMaker)maker.begin().address_occupents[5]).targets, _a => Assert.True(board[_a - 1].role.isInnocent()));
			}
			var rng_h = new System.Random(1);
			var hipster = placed(rng_h, Roles.PRIEST, Roles.MAILMAN, Roles.REPORTER, Roles.HIPSTER);
			hipster[3].setTainted(true);
			var the_case = new ClockCase(new Vector2Int(3, 3), 5, hipster.Select(_r => _r.role).ToList(), hipster, new List<LocationData>(), new Maybe<int>());
			// The Hipster at #4 is marked tainted, yet its true alignment stays good.
			Assert.Equal(Alignments.GOOD, the_case.begin().address_occupents[4].getTrueAlignment());
		}

		[Fact]
		public void aCasinoAbilitySpendsTheChipsThatItsDescriptionShows()
		{
			var rng = new System.Random(1);
			var roles = new[] { Roles.WAITER, Roles.CARDIOLOGIST, Roles.RECEPTIONIST, Roles.PSYCHIC, Roles.MOBSTER };
			var the_case = new CasinoCase(new Vector2Int(3, 3), 80, 2f, new Maybe<(CasinoCard, CasinoCard)>(), roles.ToList(), placed(rng, roles),
				new List<LocationData> { new CrimeScene(rng, new Vector2Int(2, 2)) }, new Maybe<int>());
			var snap = the_case.begin();
			// Each call wraps whatever card is on the left at that moment, so a card replaced by
			// an earlier ability is the one used.
			AbilityData card() => new CasinoCardAbilityData(the_case.left_card);
			// The ability inputs are keyed by address: the Waiter and Cardiologist take a card,
			// the Receptionist a suspected Mobster, and the Psychic a card and addresses 1 and 5.
			var uses = new Dictionary<int, Func<List<AbilityData>>> { [1] = () => new() { card() }, [2] = () => new() { card() },
				[3] = () => new() { new SuspectAbilityData(Roles.MOBSTER) }, [4] = () => new() { card(), new AddressAbilityData(1), new AddressAbilityData(5) } };
			foreach (var use in uses)
			{
				// Reads the number after "Cost: " from the role's case description as the snapshot
				// before this use shows it.
				int shown = int.Parse(System.Text.RegularExpressions.Regex.Match(snap.address_occupents[use.Key].getCaseDescription(snap), @"Cost: (\d+)").Groups[1].Value);
				int chips = the_case.chips;
				snap = the_case.useSpecialAbility(use.Key, use.Value());
				// The chips actually spent must equal the cost that was shown.
				Assert.Equal(shown, chips - the_case.chips);
			}
		}

		[Fact]
		public void aCasinoRolesAnswerAndWhomItTaintedAreKeptThroughASave()
		{
			var rng = new System.Random(1);
			var roles = new[] { Roles.BARISTA, Roles.CARD_PSYCHIC, Roles.PRIEST, Roles.VIP, Roles.REPORTER };
			// Two fixed clubs, a 3 and a 5, are given as the cards so the answers do not depend on
			// a draw.
			var cards = (new CasinoCard(new CasinoCardInfo(3, CasinoCardInfo.Suit.CLUBS)), new CasinoCard(new CasinoCardInfo(5, CasinoCardInfo.Suit.CLUBS))).maybe();
			var the_case = new CasinoCase(new Vector2Int(3, 3), 80, 1f, cards, roles.ToList(), placed(rng, roles), new List<LocationData> { new CrimeScene(rng, new Vector2Int(2, 2)) }, new Maybe<int>());
			the_case.begin();
			// The Barista at #1 is used on #5, and the Card Psychic at #2 on #3.
			the_case.useAbility(1, new List<int> { 5 });
			var snap = the_case.useAbility(2, new List<int> { 3 });
			// The saved case is rebuilt and begun from its save, and its snapshot is compared with
			// the one taken before saving.
			var after = Save.CaseSave.toCase(the_case.toSave(), new Maybe<Leads.Lead>()).beginFromSave();
			foreach (int address in new[] { 1, 2 })
				Assert.Equal(snap.address_occupents[address].getVisualRole().getInfoString(snap), after.address_occupents[address].getVisualRole().getInfoString(after));
			// After the load, the VIP's truth string at #4 still names #3 and matches the string
			// from before the save.
			Assert.Contains("#3", after.address_occupents[4].getTruthString());
			Assert.Equal(snap.address_occupents[4].getTruthString(), after.address_occupents[4].getTruthString());
		}

		[Fact]
		public void mistakesTheCaseChecksChangeNothing()
		{
			// Docks: a role can only be arrested from the boat
			var docks = TutorialHelper.createDockTutorialCase(1, new System.Random(1));
			docks.begin();
			// Arresting away from the boat leaves #1 free.
			Assert.False(docks.arrestAddress(1).address_occupents[1].getIsArrested());
			// a location that is not on the board, a kill at an address nobody holds
			var clock = (ClockCase)TutorialHelper.createTutorialCase(CaseType.CLOCK, 1, new System.Random(1));
			clock.begin();
			clock.useLocationAbility(LocationTypes.DOCKS, new List<AbilityData>());
			// Address 9 holds nobody in this tutorial, so the kill finds no one.
			var snap = clock.killAddress(9, new Maybe<RoleData>());
			Assert.DoesNotContain(snap.address_occupents.Values, r => r.getIsDead());
			// Zero hours show that neither refused action spent any time.
			Assert.Equal(0, clock.getTrueHoursPassed());
			// a Back Alleys item slot with no item
			var alleys = (BackAlleysCase)Jobs.generateCase(CaseType.BACK_ALLEYS, 0.5f);
			alleys.begin();
			// Using the empty slot at (1, 1) leaves health at its default maximum.
			Assert.Equal(BackAlleysCase.default_max_health, ((BackAlleysCaseSnapshot)alleys.itemAbility(new Vector2Int(1, 1), new List<AbilityData>())).back_alleys_payload.current_health);
		}
	}
}
