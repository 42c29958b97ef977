using System;
using System.Collections.Generic;
using System.Linq;
using AlternateModes;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Leads;
using Lineup;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// Jobs of a whole run, step by step as the game goes from scene to scene: each step continues the saved game
	/// (as the main menu's Continue does), does what that scene's script calls with the choice given on the command
	/// line, and leaves the game saved at the next scene. Between steps the player sees what the game shows.
	/// </summary>
	public static partial class Jobs
	{
		#region [Regions and scenes]

		static Regions parseRunRegion(string _region) => _region.ToLowerInvariant() switch
		{
			"clock" => Regions.OFFICE,
			"casino" => Regions.CASINO,
			"docks" => Regions.DOCKS,
			"syndicate" => Regions.SYNDICATE,
			_ => throw new UsageException($"Unknown region {_region} (clock, casino, docks, syndicate)"),
		};

		static RegionsSO regions => GameHandler.instance.regions_data;

		/// <summary>The saved game, continued as the main menu's Continue does; its scene is where the run stands.</summary>
		static string continueRun()
		{
			Boot.start();
			if (!GameHandler.instance.continueGame()) throw new UsageException("No run saved: start one with `run new REGION`");
			Scenes.settle();
			return GameHandler.instance.current_scene;
		}

		static void expectScene(string _scene, string _wanted, string _step)
		{
			if (_scene != _wanted) throw new UsageException($"The run stands at {_scene}, not {_wanted}: {_step} does not apply (see `run show`)");
		}

		/// <summary>
		/// A scene change that ends this step: the game is saved at the next scene so that the next step continues there
		/// (the game itself saves on most of these moves; where it doesn't, the process ends here as a player quitting).
		/// </summary>
		static void moveOn(string _scene, bool _save = true)
		{
			goTo(_scene, _save);
			Console.WriteLine($"\n[{_scene}]");
		}

		/// <summary>GameHandler.moveToScene, then the frames of the transition until the scene is loaded.</summary>
		static void goTo(string _scene, bool _save = false)
		{
			GameHandler.instance.moveToScene(_scene, _save);
			Scenes.settle();
		}

		#endregion

		#region [Run jobs]

		[Job("run", "new REGION [--unlock] | lead N | play MOVE... | event [N] | lineup SEED [BLAME] | show   a run, step by step (REGION: clock casino docks syndicate)")]
		static void run(string[] _args)
		{
			if (_args.Length == 0) throw new UsageException("run new REGION | lead N | play MOVE... | event [N] | lineup SEED [BLAME] | show");
			int number(int _i) => _args.Length > _i && int.TryParse(_args[_i], out int n) ? n : throw new UsageException($"run {_args[0]} needs a number");
			switch (_args[0])
			{
				case "new": runNew(parseRunRegion(_args.Length > 1 ? _args[1] : ""), _args.Contains("--unlock")); break;
				case "lead": runPickLead(number(1)); break;
				case "play": runPlay(_args.Skip(1).ToList()); break;
				case "event": runEvent(_args.Length > 1 ? number(1) : 0); break;
				case "lineup": runLineup(number(1), _args.Length > 2 ? number(2) : 0); break;
				case "show": runShow(); break;
				default: throw new UsageException($"Unknown run step {_args[0]}");
			}
		}

		[Job("mode", "countdown|bankrupt   an alternate mode run begins (then `run play`, `run event`)")]
		static void mode(string[] _args)
		{
			var type = (_args.Length > 0 ? _args[0] : "").ToLowerInvariant() switch
			{
				"countdown" => AlternateModeTypes.COUNTDOWN,
				"bankrupt" => AlternateModeTypes.BANKRUPT_HERO,
				_ => throw new UsageException("mode countdown|bankrupt"),
			};
			runMode(type);
		}

		/// <summary>
		/// The map's start of a region (MapManager.startRegion, without its tutorial), then the lead selection scene's
		/// Start: three leads from the region's lead progression manager. --unlock gives a locked region its first tier
		/// as the meta data's own unlock does.
		/// </summary>
		public static List<Lead> runNew(Regions _region, bool _unlock = false)
		{
			Boot.start();
			if (_unlock && !GameHandler.MetaData.region_progression.ContainsKey(_region))
			{
				GameHandler.MetaData.region_progression[_region] = new Save.RegionProgressionSaveData(1, 0);
				Save.SaveHandler.instance.saveMetaData();
			}
			if (!GameHandler.MetaData.region_progression.ContainsKey(_region))
				throw new UsageException($"{_region} is not unlocked (run new {_region} --unlock gives it its first tier)");
			Console.WriteLine($"Starting region {_region} (tier {GameHandler.MetaData.getTierOfRegion(_region)})");
			GameHandler.instance.startNewGame(_region);
			goTo(GameHandler.lead_selection_scene, false);
			return leadSelection();
		}

		/// <summary>LeadSelectionManager.Start: the lead choices of the region (or those saved), printed.</summary>
		static List<Lead> leadSelection()
		{
			var state = GameHandler.State;
			var rng = RandomExtensions.freshRandom();
			if (state.current_lead.is_some && state.current_lead.value.is_lead_completed && !state.endCurrentLeadWithClue(rng).is_some)
				Debug.LogError("In lead selection scene, ended lead and did not get back a clue!");
			if (state.available_lead_choices.Count == 0)
			{
				bool should_set_new_leads = GameHandler.MetaData.regionWantsNewSets(state.current_region);
				LeadProgressionManager manager;
				if (state.current_region == Regions.SYNDICATE)
				{
					manager = LeadHelper.getSyndicateProgressionManager(state, regions);
					should_set_new_leads = false;
				}
				else manager = LeadHelper.getLeadProgressionManager(state.current_region, regions);
				GameHandler.MetaData.resetRegionWantsNewSet(state.current_region);
				// the scene shows as many as it has places for (three)
				state.setLeadChoices(manager.createRegionLeads(rng, should_set_new_leads, 3).Take(3).ToList());
				GameHandler.instance.saveGame(false, "");
			}
			Console.WriteLine("\nLead choices:");
			for (int i = 0; i < state.available_lead_choices.Count; i++) Console.WriteLine($"{i + 1}. {describeLead(state.available_lead_choices[i])}");
			return state.available_lead_choices;
		}

		/// <summary>LeadSelectionManager.selectLead, then the game scene's CaseHandler starts the lead's first case.</summary>
		public static CaseSnapshot runPickLead(int _choice)
		{
			expectScene(continueRun(), GameHandler.lead_selection_scene, "run lead");
			var choices = GameHandler.State.available_lead_choices;
			if (_choice < 1 || _choice > choices.Count) throw new UsageException($"Pick a lead from 1 to {choices.Count}");
			GameHandler.State.startLead(choices[_choice - 1]);
			goTo(GameHandler.game_scene, true);
			return startLeadCase();
		}

		/// <summary>The game scene that the game moved to: its CaseHandler begins the lead's next case; the board is printed.</summary>
		static CaseSnapshot startLeadCase()
		{
			var lead = GameHandler.State.current_lead.value;
			Console.WriteLine($"\nLead: {describeLead(lead)}\nCase {lead.current_case + 1}{(lead is DocksLead ? "" : $" of {lead.max_case}")}");
			var snap = Board.play(new List<string>());
			printMode();
			return snap;
		}

		/// <summary>
		/// The saved case, continued in the game scene and played with moves on its board; at its end the end menu's
		/// Continue, and what the scene the game moved to shows.
		/// </summary>
		public static CaseSnapshot runPlay(List<string> _moves)
		{
			expectScene(continueRun(), GameHandler.game_scene, "run play");
			var run_stats = GameHandler.State.run_stats;
			var snap = Board.play(_moves);
			printMode();
			if (!snap.case_over) return snap;
			string scene = GameHandler.instance.current_scene;
			if (scene == GameHandler.summary_scene) { printRunEnd(run_stats); return snap; }
			// (until the scene's own objects save it) the game stands saved at the scene it moved to
			GameHandler.instance.saveGame(false, scene);
			if (scene == GameHandler.events_scene) eventChoices();
			else if (scene == GameHandler.lead_selection_scene) leadSelection();
			else if (scene == GameHandler.lineup_scene) Console.WriteLine("The lineup opens: run lineup SEED [BLAME]");
			else if (scene == GameHandler.lead_stasis_scene) continueFromStasis();
			else if (scene == GameHandler.game_scene) startLeadCase();
			return snap;
		}

		/// <summary>LeadEventManager.Start: the events offered after a case (those saved, else the manager's).</summary>
		static List<LeadEvent> eventChoices()
		{
			var state = GameHandler.State;
			var lead = state.current_lead.value;
			var rng = RandomExtensions.freshRandom();
			List<LeadEvent> events;
			if (state.available_event_choices.Count > 0)
				events = state.available_event_choices.Select(_s => LeadEvent.load(_s, lead, rng)).ToList();
			else
			{
				LeadProgressionManager manager;
				if (state.current_region == Regions.CUSTOM)
				{
					if (!state.custom_progression_manager.is_some) Debug.LogError("No custom progression manager set but in custom region!");
					manager = state.custom_progression_manager.value;
				}
				else if (state.current_region == Regions.SYNDICATE) manager = LeadHelper.getSyndicateProgressionManager(state, regions);
				else manager = LeadHelper.getLeadProgressionManager(state.current_region, regions);
				events = manager.getEventChoices(lead, rng);
				state.available_event_choices = events.Select(_e => _e.toSave()).ToList();
				GameHandler.instance.saveGame(false, "");
			}
			Console.WriteLine("\nLead events offered:");
			for (int i = 0; i < events.Count; i++) Console.WriteLine($"{i + 1}. {events[i].name}: {events[i].description}");
			return events;
		}

		/// <summary>
		/// LeadEventManager.onEventSelected: the picked event's stamps faded and placed (LeadFacade.addStamp, at the
		/// lead's centre), the event applied, then the stasis scene continues to the lead's next case.
		/// </summary>
		public static Lead runEvent(int _choice)
		{
			expectScene(continueRun(), GameHandler.events_scene, "run event");
			var events = eventChoices();
			if (_choice == 0) return GameHandler.State.current_lead.value;
			if (_choice < 1 || _choice > events.Count) throw new UsageException($"Pick an event from 1 to {events.Count}");
			var lead = GameHandler.State.current_lead.value;
			var picked = events[_choice - 1];
			picked.getStampsToFade(lead).ForEach(_s => lead.fadeStamp(_s));
			foreach (var stamp in picked.getStamps(lead)) lead.applyStamp(new StampInfo(stamp, Vector2.zero, 0f));
			lead.applyEvent(picked);
			GameHandler.State.available_event_choices = new List<Save.LeadEventSaveData>();
			Console.WriteLine($"\n> event {_choice}: {picked.name}\nLead now: {describeLead(lead)}");
			moveOn(GameHandler.lead_stasis_scene);
			continueFromStasis();
			return lead;
		}

		/// <summary>LeadStasisManager.continueLead: on to the game scene and the lead's next case.</summary>
		static void continueFromStasis()
		{
			goTo(GameHandler.game_scene, false);
			startLeadCase();
		}

		public static void runShow()
		{
			string scene = continueRun();
			var state = GameHandler.State;
			Console.WriteLine($"Region {state.current_region}, at {scene}{(state.alternate_mode.is_some ? $", mode {state.alternate_mode.value.name}" : "")}");
			if (state.current_lead.is_some) Console.WriteLine($"Lead: {describeLead(state.current_lead.value)}");
			state.lineup_clues.ForEach(_c => Console.WriteLine($"Syndicate clue: {_c.clue_text}"));
			if (scene == GameHandler.lead_selection_scene) leadSelection();
			else if (scene == GameHandler.events_scene) eventChoices();
			else if (scene == GameHandler.game_scene && state.current_case.is_some) { Board.play(new List<string>()); printMode(); }
		}

		/// <summary>AlternativeModesMenu: the mode started in its first region, then its first case.</summary>
		public static void runMode(AlternateModeTypes _type)
		{
			Boot.start();
			var data = AlternateModeData.createData(_type);
			var region = data.getAvailableRegions()[0];
			if (!GameHandler.MetaData.region_progression.ContainsKey(region)) throw new UsageException($"{data.name} needs {region} unlocked (run new {region} --unlock)");
			Console.WriteLine($"{data.name}: {data.description}");
			data.startMode(region, regions, GameHandler.MetaData.getProgressionUnserialized()[region], RandomExtensions.freshRandom());
			Scenes.settle();
			if (GameHandler.instance.current_scene == GameHandler.game_scene) startLeadCase();
			else if (GameHandler.instance.current_scene == GameHandler.lead_stasis_scene) continueFromStasis();
			else if (GameHandler.instance.current_scene == GameHandler.events_scene) { Console.WriteLine($"\n[{GameHandler.events_scene}]"); eventChoices(); }
			else Console.WriteLine($"[{GameHandler.instance.current_scene}]");
		}

		#endregion

		#region [Lineup]

		/// <summary>The lineup as LineupController.Start makes it: the mastermind and the other suspects, by index.</summary>
		public class LineupRound
		{
			public List<LineupSuspectInfo> suspects = new List<LineupSuspectInfo>();
			public int correct_mastermind;
		}

		/// <summary>LineupController.Start without its visuals (its settings: 8 suspects, 2 all wrong, 2 partially true).</summary>
		public static LineupRound createLineup(System.Random _random, List<LineupClue> _clues, int _number_suspects = 8, int _all_wrong_suspects = 2, int _partially_true_suspects = 2)
		{
			var round = new LineupRound();
			var mastermind_info = new LineupSuspectInfo(_random, _clues, LineupSuspectInfo.ClueConformType.CONFORM_ALL);
			round.correct_mastermind = _random.Next(0, _number_suspects);
			List<int> completely_wrong = StaticHelper.addUntil(new List<int>(), 0, _number_suspects, false).remove(round.correct_mastermind)
				.getRandomElementsFromList(_random, Mathf.Min(_all_wrong_suspects, _number_suspects - 1));
			List<int> partially_wrong = StaticHelper.addUntil(new List<int>(), 0, _number_suspects, false)
				.removeAll(_i => _i == round.correct_mastermind || completely_wrong.Contains(_i))
				.getRandomElementsFromList(_random, Mathf.Min(_partially_true_suspects, _number_suspects - 1 - _all_wrong_suspects));
			for (int i = 0; i < _number_suspects; i++)
			{
				if (i == round.correct_mastermind) { round.suspects.Add(mastermind_info); continue; }
				var conform_type = completely_wrong.Contains(i) ? LineupSuspectInfo.ClueConformType.CONFORM_NONE : (partially_wrong.Contains(i) ? LineupSuspectInfo.ClueConformType.RANDOM_NOT_ALL : LineupSuspectInfo.ClueConformType.CONFORM_SOME);
				round.suspects.Add(new LineupSuspectInfo(_random, _clues, conform_type));
			}
			return round;
		}

		static void printLineup(LineupRound _round, List<LineupClue> _clues)
		{
			Console.WriteLine("MASTERMIND CLUES:");
			for (int c = 0; c < _clues.Count; c++) Console.WriteLine($"  {(char)('A' + c)}. {_clues[c].clue_text}");
			Console.WriteLine("Suspects (clue marks: + conforms, - does not):");
			for (int i = 0; i < _round.suspects.Count; i++)
			{
				var s = _round.suspects[i];
				string marks = string.Join(" ", _clues.Select((_c, _n) => $"{(char)('A' + _n)}{(_c.conforms(s) ? "+" : "-")}"));
				Console.WriteLine($"  {i + 1}. {SuspectClueHelper.createName(s)}, {(s.male ? "male" : "female")}, {s.age}, {SuspectClueHelper.getHeightString(s.height_index)}, "
					+ $"{(s.has_hair ? "hair" : "hat")}{(s.has_glasses ? ", glasses" : "")}{(s.has_facial_hair ? ", facial hair" : "")}{(s.has_earing ? ", earring" : "")}   [{marks}]");
			}
		}

		/// <summary>LineupController.onBlame: the right suspect wins the run, another loses it.</summary>
		public static bool blame(LineupRound _round, int _suspect)
		{
			if (_suspect < 1 || _suspect > _round.suspects.Count) throw new UsageException($"Blame a suspect from 1 to {_round.suspects.Count}");
			var run_stats = GameHandler.State.run_stats;
			bool right = _suspect - 1 == _round.correct_mastermind, first_success = false;
			Console.WriteLine($"\n> blame {_suspect}: the mastermind was suspect {_round.correct_mastermind + 1}");
			if (right)
			{
				first_success = GameHandler.MetaData.getProgressionUnserialized()
					.getOrCreate(Regions.SYNDICATE, () => new Save.RegionProgressionSaveData(1, 0)).runs_succeeded < 1;
				GameHandler.instance.finishRunSuccess();
			}
			else GameHandler.instance.runLost();
			printRunEnd(run_stats);
			goTo(first_success ? GameHandler.credits_scene : GameHandler.summary_scene, false);
			Console.WriteLine($"\n[{GameHandler.instance.current_scene}]");
			return right;
		}

		[Job("lineup", "SEED [BLAME]   a Syndicate lineup from three new clues; the suspects with their clue marks; blame one (1-8)")]
		static void lineup(string[] _args)
		{
			if (_args.Length < 1 || !int.TryParse(_args[0], out int seed)) throw new UsageException("lineup SEED [BLAME]");
			Boot.start();
			var rng = new System.Random(seed);
			GameHandler.instance.startNewGame(Regions.SYNDICATE);
			// the clues as GameState.endCurrentLeadWithClue makes them, one per Syndicate lead
			for (int i = 0; i < 3; i++) GameHandler.State.lineup_clues.Add(LineupClue.createClue(GameHandler.State.lineup_clues, rng));
			var round = createLineup(rng, GameHandler.State.lineup_clues);
			printLineup(round, GameHandler.State.lineup_clues);
			if (_args.Length > 1) blame(round, int.Parse(_args[1]));
		}

		/// <summary>The lineup at the end of a Syndicate run: the run's three clues; the suspects drawn from SEED.</summary>
		public static bool? runLineup(int _seed, int _blame)
		{
			expectScene(continueRun(), GameHandler.lineup_scene, "run lineup");
			var round = createLineup(new System.Random(_seed), GameHandler.State.lineup_clues);
			printLineup(round, GameHandler.State.lineup_clues);
			return _blame == 0 ? (bool?)null : blame(round, _blame);
		}

		#endregion

		#region [Printing]

		static string describeLead(Lead _lead)
		{
			var size = _lead.current_board_size;
			string chips = _lead is CasinoLead casino ? $", {casino.chips} chips" : "";
			string clues = _lead.clues.Count == 0 ? "none" : string.Join("; ", _lead.clues.Select(_c => _c.getName()));
			string length = _lead is DocksLead docks ? $"{docks.evil_arrested} of {docks.needed_arrested} evils arrested, reputation {docks.reputation}" : $"{_lead.max_case} cases";
			return $"{_lead.case_type} lead \"{_lead.prime_suspect_set.set_name}\" (prime suspects: {string.Join(", ", _lead.prime_suspect_set.set_roles)}), "
				+ $"{length}, board {size.x}x{size.y}, difficulty {_lead.lead_difficulty.min:0.00}-{_lead.lead_difficulty.max:0.00}{chips}, clues: {clues}";
		}

		static void altMode<T>(Action<T> _call) where T : class
		{
			if (GameHandler.State.alternate_mode.is_some && GameHandler.State.alternate_mode.value is T mode) _call(mode);
		}

		/// <summary>What an alternate mode holds: Countdown's hours left (its saved data), Bankrupt Hero's chips.</summary>
		static void printMode(CaseSnapshot _snap = null)
		{
			if (!GameHandler.State.alternate_mode.is_some) return;
			var mode = GameHandler.State.alternate_mode.value;
			if (mode is CountdownAMD countdown)
			{
				var parts = countdown.toSave().Split(',');
				Console.WriteLine($"Countdown: {parts[0]} hours left (case began at {parts[1]}), {parts[2]} evil arrested");
			}
			else if (GameHandler.State.current_lead.is_some && GameHandler.State.current_lead.value is CasinoLead casino)
				Console.WriteLine($"{mode.name}: {casino.chips} chips");
		}

		/// <summary>What the summary scene shows of the run, and the meta progression the run's end recorded.</summary>
		static void printRunEnd(GameStats.RunStats _stats)
		{
			Console.WriteLine($"\nRUN {(_stats.run_won ? "WON" : "LOST")} ({_stats.run_region}): {_stats.cases_solved_all} of {_stats.cases_attempted_all} cases solved, {_stats.cases_flawless_all} flawless");
			foreach (var lead in _stats.lead_stats)
				Console.WriteLine($"  {lead.case_type} lead: {lead.cases_solved}/{lead.cases_attempted} solved, {(lead.lead_completed ? "completed" : "not completed")}");
			Console.WriteLine($"Recorded runs: {GameHandler.StatsData.run_stats.Count}{(GameHandler.instance.previous_run_tier_up ? ", TIER UP" : "")}");
			foreach (var p in GameHandler.MetaData.getProgressionUnserialized())
				Console.WriteLine($"  {p.Key}: tier {p.Value.tier}, xp {p.Value.xp}, runs {p.Value.runs_succeeded}/{p.Value.runs_attempted} won, streak {p.Value.current_streak}");
			Console.WriteLine($"  custom mode {(GameHandler.MetaData.custom_mode_unlocked ? "unlocked" : "locked")}");
		}

		#endregion
	}
}
