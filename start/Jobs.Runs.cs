using System;
using System.Collections.Generic;
using System.Linq;
using AlternateModes;
using Leads;
using Lineup;
using TMPro;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// Jobs of a whole run, step by step as the game goes from scene to scene: each step opens the main menu and
	/// continues the saved run with its Continue button, clicks what the player clicks on the scene's objects, and
	/// prints what the scene that the game moved to shows. The scenes save the run as they go, as in the game.
	/// </summary>
	public static partial class Jobs
	{
		#region [Main menu and map]

		static string scene => GameHandler.instance.current_scene;

		/// <summary>The game opens at its main menu.</summary>
		public static MainMenu.MainMenu openMainMenu()
		{
			Boot.start();
			moveToScene(GameHandler.main_menu_scene);
			return Scenes.find<MainMenu.MainMenu>();
		}

		/// <summary>
		/// The main menu's Continue button (shown when a run is saved): the run goes on at the scene it was saved at; a
		/// scene that the run passes through by its one button (the story) is clicked through, unless <paramref name="_pass"/> is false.
		/// </summary>
		public static string continueRun(bool _pass = true)
		{
			var menu = openMainMenu();
			if (!Board.read<UnityEngine.UI.Button>(menu, "continue_button").gameObject.activeSelf)
				throw new UsageException("No run saved (the main menu shows no Continue): start one with `run new REGION`");
			menu.continueGame();
			Scenes.settle();
			if (_pass && scene == GameHandler.transition_scene) showScene();
			return scene;
		}

		static void expectScene(string _wanted, string _step)
		{
			if (scene != _wanted) throw new UsageException($"The run stands at {scene}, not {_wanted}: {_step} does not apply (see `run show`)");
		}

		/// <summary>
		/// The main menu's New Game. Over a saved run it asks first; the answer is yes (the run is abandoned and the main
		/// menu opens again, where New Game is clicked again). A first game plays the intro; else the map opens.
		/// </summary>
		static void clickNewGame()
		{
			for (int click = 0; click < 2; click++)
			{
				var menu = Scenes.find<MainMenu.MainMenu>();
				menu.startNewGame();
				Scenes.settle();
				var confirmation = Board.read<ConfirmationMenu>(menu, "confirmation_menu");
				if (!confirmation.is_open) return;
				Console.WriteLine($"{Board.read<TMP_Text>(confirmation, "confirmation_text").text} > yes");
				confirmation.comfirm();
				Scenes.settle();
			}
		}

		/// <summary>The intro that a first game plays, skipped as the player holds its skip button; the game goes on to the Clock tutorial.</summary>
		static void skipIntro()
		{
			Scenes.find<IntroCutsceneManager>().startSkip();
			Scenes.settle();
		}

		/// <summary>The main menu's New Game: the map opens (over a saved run, once its abandon is confirmed); a first game plays the intro and the Clock tutorial instead (null).</summary>
		static MapManager openMap()
		{
			openMainMenu();
			clickNewGame();
			return scene == GameHandler.main_menu_scene ? Scenes.find<MapManager>() : null;
		}

		/// <summary>The map, for what is on it; a first game, which has no map yet, is refused.</summary>
		static MapManager mapFor(string _what) =>
			openMap() ?? throw new UsageException($"New Game plays the intro and the Clock tutorial first: the map and {_what} come after");

		/// <summary>The map's polaroid of a region, as it shows it; one that the map shows undiscovered (???) is refused.</summary>
		static MapPolaroid polaroidOf(MapManager _map, Regions _region)
		{
			MapPolaroid polaroid = _region == Regions.SYNDICATE ? Board.read<MapSyndicatePolaroid>(_map, "syndicate_polaroid")
				: Board.read<List<MapRegionPolaroid>>(_map, "region_polaroids").FirstOrDefault(_p => _p.polaroid_region == _region);
			if (polaroid == null) throw new UsageException($"The map has no polaroid of {_region}");
			if (!polaroid.discovered)
				throw new UsageException($"The map shows {_region} undiscovered (???): it opens as the regions before it reach their tiers");
			Console.WriteLine($"Map: {describePolaroid(polaroid)}");
			return polaroid;
		}

		/// <summary>What a polaroid shows: its title, its tier (a star for a chosen tier) and its runs.</summary>
		static string describePolaroid(MapPolaroid _polaroid)
		{
			string text(string _field) => Board.read<TMP_Text>(_polaroid, _field).text;
			return $"{text("title")}{(_polaroid is MapRegionPolaroid ? " " + text("tier") : "")}, runs won {text("win_text")} of {text("played_text")}, streak {text("streak_text")}";
		}

		/// <summary>The options that lead the arguments (NAME VALUE, or NAME=VALUE), taken from them.</summary>
		static Dictionary<string, string> takeOptions(List<string> _args, params string[] _names)
		{
			var taken = new Dictionary<string, string>();
			for (string[] parts; _args.Count > 0 && _names.Contains((parts = _args[0].Split('=', 2))[0]);)
			{
				if (parts.Length == 1 && _args.Count < 2) throw new UsageException($"A value is missing after {parts[0]}");
				taken[parts[0]] = parts.Length == 2 ? parts[1] : _args[1];
				_args.RemoveRange(0, 3 - parts.Length);
			}
			return taken;
		}

		/// <summary>
		/// The map's controls set as the player sets them before a polaroid's click: the map's difficulty dropdown's option
		/// picked, the polaroid's tier slider (shown while its tier button is hovered; a region at its first tier shows no
		/// tier button) moved to the tier. A value that the control doesn't offer is refused before anything is set.
		/// </summary>
		static void chooseOnMap(MapManager _map, MapPolaroid _polaroid, Dictionary<string, string> _options)
		{
			var dropdown = Board.read<TMP_Dropdown>(_map, "difficulty_dropdown");
			var options = dropdown.options.Select(_o => _o.text).ToList();
			int option = _options.TryGetValue("difficulty", out var difficulty) ? options.FindIndex(_o => string.Equals(_o, difficulty, StringComparison.OrdinalIgnoreCase)) : dropdown.value;
			if (option < 0) throw new UsageException($"The map's difficulty dropdown lists {string.Join(", ", options)}, not {difficulty}");
			var polaroid = _polaroid as MapRegionPolaroid;
			int? tier = _options.TryGetValue("tier", out var text) ? parseNumber(text) : null;
			UnityEngine.UI.Slider slider = null;
			if (tier != null)
			{
				if (polaroid == null || !Board.read<GameObject>(polaroid, "tier_button").activeSelf)
					throw new UsageException($"The {(polaroid == null ? "Syndicate" : polaroid.polaroid_region.ToString())} polaroid shows no tier button: a region offers other tiers once it has passed its first");
				slider = Board.read<UnityEngine.UI.Slider>(polaroid, "tier_slider");
				if (tier < slider.minValue || tier > slider.maxValue) throw new UsageException($"The tier slider goes from {slider.minValue} to {slider.maxValue}, not {tier}");
			}
			if (difficulty != null)
			{
				dropdown.value = option;
				Console.WriteLine($"Difficulty: {options[option]}");
			}
			if (tier == null) return;
			polaroid.onTierHover(true);
			Scenes.settle(1f);
			slider.value = tier.Value;
			polaroid.onTierHover(false);
			Scenes.settle(1f);
			Console.WriteLine($"Map: {describePolaroid(polaroid)}");
		}

		/// <summary>The map's Custom polaroid, for its custom leads or alternative modes; refused while undiscovered (until the Clock reaches tier 2).</summary>
		static MapCustomPolaroid customPolaroid(string _what)
		{
			var custom = Board.read<MapCustomPolaroid>(mapFor(_what), "custom_polaroid");
			if (!custom.discovered) throw new UsageException($"The map shows no {_what} yet (its custom polaroid is undiscovered until the Clock reaches tier 2)");
			return custom;
		}

		/// <summary>
		/// New Game, then on the map the region's tier and the difficulty set and the region's polaroid clicked: its start
		/// (a region the map shows undiscovered is refused). A first game plays the intro and the Clock tutorial instead.
		/// </summary>
		public static void startRegion(Regions _region, Dictionary<string, string> _options = null)
		{
			var map = openMap();
			if (map == null)
			{
				// a first game: the intro plays (here its video ends as it starts), then the Clock tutorial
				if (_region != Regions.OFFICE || _options?.Count > 0) throw new UsageException($"New Game plays the intro and the Clock tutorial first: no map to pick {_region} on");
				Console.WriteLine($"New Game: the intro, then the Clock tutorial");
				if (scene == GameHandler.intro_cutscene) skipIntro();
				return;
			}
			var polaroid = polaroidOf(map, _region);
			chooseOnMap(map, polaroid, _options ?? new Dictionary<string, string>());
			Console.WriteLine($"Map: {_region} started");
			if (polaroid is MapRegionPolaroid region) region.onStartRegion();
			else ((MapSyndicatePolaroid)polaroid).onStartRegion();
			Scenes.settle();
		}

		#endregion

		#region [Run jobs]

		[Job("run", "new REGION [tier N] [difficulty D] | lead N | play MOVE... | event N | show | abandon   a run, step by step (REGION: clock casino docks syndicate; tier and difficulty as the map's slider and dropdown offer them; at the lineup, which the game keeps no save of, play reads blame N from standard input)")]
		static void run(string[] _args)
		{
			if (_args.Length == 0) throw new UsageException("run new REGION [tier N] [difficulty D] | lead N | play MOVE... | event N | show | abandon");
			int number(int _i) => _args.Length > _i && int.TryParse(_args[_i], out int n) ? n : throw new UsageException($"run {_args[0]} needs a number");
			switch (_args[0])
			{
				case "new":
					var options = _args.Skip(2).ToList();
					var choices = takeOptions(options, "tier", "difficulty");
					if (options.Count > 0) throw new UsageException($"run new REGION [tier N] [difficulty D]: not {options[0]}");
					runNew(parseRegion(_args.Length > 1 ? _args[1] : ""), choices);
					break;
				case "lead": runPickLead(number(1)); break;
				case "play": runPlay(_args.Skip(1).ToList()); break;
				case "event": runEvent(number(1)); break;
				case "show": runShow(); break;
				case "abandon": runAbandon(); break;
				default: throw new UsageException($"Unknown run step {_args[0]}");
			}
		}

		/// <summary>The map's start of a region; on to what the game shows next (the lead selection after the story, or a tutorial case).</summary>
		public static void runNew(Regions _region, Dictionary<string, string> _options = null)
		{
			startRegion(_region, _options);
			showScene();
		}

		/// <summary>A click on one of the lead selection's leads; the game scene begins its first case.</summary>
		public static void runPickLead(int _choice)
		{
			continueRun();
			expectScene(GameHandler.lead_selection_scene, "run lead");
			var choices = Board.read<List<LeadSelection.LeadSelection>>(Scenes.find<LeadSelection.LeadSelectionManager>(), "choices");
			if (_choice < 1 || _choice > choices.Count) throw new UsageException($"Pick a lead from 1 to {choices.Count}");
			Console.WriteLine($"\n> lead {_choice}");
			choices[_choice - 1].selectLead();
			Scenes.settle();
			showScene();
		}

		/// <summary>The saved case played on with moves on its board; at its end the end menu's Continue, and what the next scene shows.</summary>
		public static CaseSnapshot runPlay(List<string> _moves)
		{
			continueRun();
			expectScene(GameHandler.game_scene, "run play");
			var snap = Board.play(_moves);
			printMode();
			// Board has clicked the end menu's Continue and named the scene the game moved to
			if (snap.case_over) showScene(true, false);
			return snap;
		}

		/// <summary>A click on one of the events offered; each stamp it brings is stamped on the lead; the stasis scene goes on to the next case.</summary>
		public static void runEvent(int _choice)
		{
			continueRun();
			expectScene(GameHandler.events_scene, "run event");
			var events = Board.read<List<LeadEventFacade>>(Scenes.find<LeadEventManager>(), "event_facades");
			printEvents();
			if (_choice < 1 || _choice > events.Count) throw new UsageException($"Pick an event from 1 to {events.Count}");
			Console.WriteLine($"\n> event {_choice}");
			var mouse = Board.plugMouse();
			events[_choice - 1].onSelected();
			Scenes.settle();
			// the stamp follows the pointer: the player moves the mouse over the lead and clicks
			for (var stamps = Scenes.find<LeadStampManager>(); scene == GameHandler.events_scene && Board.read<bool>(stamps, "stamping");)
			{
				mouse.position.setValue(Board.read<Canvas>(stamps, "canvas").worldCamera.WorldToScreenPoint(stamps.transform.position));
				Scenes.settle();
				stamps.tryStamp();
				Scenes.settle();
			}
			showScene();
		}

		/// <summary>
		/// The pause menu of the scene the run stands at, opened as its key opens it, its Abandon clicked and confirmed: the
		/// game ends the run (its stats recorded) and opens the main menu.
		/// </summary>
		public static void runAbandon()
		{
			continueRun(false);
			var pause = Program.openPauseMenu() ?? throw new UsageException($"The {scene} opens no pause menu to abandon the run from");
			if (!Board.read<GameObject>(pause, "abandandon_button").activeSelf) throw new UsageException($"The pause menu shows no Abandon at {scene}");
			pause.checkAbandonRun();
			Scenes.settle();
			var confirmation = Board.read<ConfirmationMenu>(pause, "confirmation_menu");
			Console.WriteLine($"Abandon: {Board.read<TMP_Text>(confirmation, "confirmation_text").text} > yes");
			confirmation.comfirm();
			Scenes.settle();
			Console.WriteLine($"\n[{scene}]");
			printProfile();
		}

		public static void runShow()
		{
			continueRun(false);
			var state = GameHandler.State;
			Console.WriteLine($"Region {state.current_region}{(state.alternate_mode.is_some ? $", mode {state.alternate_mode.value.name}" : "")}");
			state.lineup_clues.ForEach(_c => Console.WriteLine($"Syndicate clue: {_c.clue_text}"));
			showScene(false);
		}

		/// <summary>
		/// What the scene the game stands at shows. The scenes a run passes through by their one button (the story's
		/// continue, the stasis's Continue, the intro's skip) are clicked through, unless <paramref name="_click"/> is false.
		/// </summary>
		static void showScene(bool _click = true, bool _header = true)
		{
			for (string shown = null; shown != scene; _header = true)
			{
				shown = scene;
				if (_header) Console.WriteLine($"\n[{scene}]");
				switch (scene)
				{
					case GameHandler.game_scene:
						Board.play(new List<string>(), _click);
						printMode();
						break;
					case GameHandler.intro_cutscene:
						if (_click) skipIntro();
						break;
					case GameHandler.transition_scene:
						if (_click) clickThroughStory();
						else Console.WriteLine(textBoxOf(Scenes.find<TransitionScene.TransitionSceneHandler>()).getWrittenText());
						break;
					case GameHandler.lead_selection_scene:
						var choices = Board.read<List<LeadSelection.LeadSelection>>(Scenes.find<LeadSelection.LeadSelectionManager>(), "choices");
						Console.WriteLine("Lead choices:");
						for (int i = 0; i < choices.Count; i++) Console.WriteLine($"{i + 1}. {describeLead(choices[i].getLead())}");
						break;
					case GameHandler.events_scene:
						printEvents();
						break;
					case GameHandler.lead_stasis_scene:
						var stasis = Scenes.find<LeadStasisManager>();
						Console.WriteLine($"Lead: {describeLead(Board.read<LeadFacade>(stasis, "facade").current_lead)}");
						if (_click) { stasis.continueLead(); Scenes.settle(); }
						break;
					case GameHandler.lineup_scene:
						printLineup();
						if (_click) lineupMoves();
						break;
					case GameHandler.credits_scene:
						printCredits();
						if (_click) watchCredits();
						break;
					case GameHandler.summary_scene:
						printSummary();
						break;
				}
			}
		}

		/// <summary>
		/// The credits as the player starts and skips them: each of the three characters knocked on (the credits roll once
		/// all three are), then the skip button held until its circle fills; the game moves on.
		/// </summary>
		static void watchCredits()
		{
			var credits = Scenes.find<Credits.CreditsManager>();
			foreach (var name in new[] { "fenlanix_vis", "dalbedex_vis", "zenrodor_vis" })
			{
				var character = Board.read<Visual.CreditCharacterVisual>(credits, name);
				character.onPress(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left });
				Scenes.settle(2f);
				character.onButtonRelease();
				Scenes.settle();
			}
			credits.onSkipStart();
			Scenes.settle();
		}

		/// <summary>The story before the lead selection, its continue button clicked after each dialogue until the game moves on.</summary>
		static void clickThroughStory()
		{
			var handler = Scenes.find<TransitionScene.TransitionSceneHandler>();
			for (int click = 0; click < 40 && scene == GameHandler.transition_scene; click++)
			{
				Scenes.settle(10f);
				if (scene != GameHandler.transition_scene) break;
				string written = textBoxOf(handler).getWrittenText();
				if (!string.IsNullOrEmpty(written)) Console.WriteLine(written);
				handler.onClickButton(0);
			}
			Scenes.settle();
		}

		static void printEvents()
		{
			Console.WriteLine("Lead events offered:");
			var facades = Board.read<List<LeadEventFacade>>(Scenes.find<LeadEventManager>(), "event_facades");
			for (int i = 0; i < facades.Count; i++)
				Console.WriteLine($"{i + 1}. {Board.read<TMP_Text>(facades[i], "event_name").text}: {Board.read<TMP_Text>(facades[i], "description").text}");
		}

		#endregion

		#region [Modes]

		static readonly Dictionary<string, AlternateModeTypes> s_mode_names = Enum.GetValues<AlternateModeTypes>()
			.ToDictionary(_t => _t.ToString().ToLowerInvariant().Replace('_', '-'));

		[Job("mode", "NAME [REGION]   an alternate mode's run begun from the map's alternative modes menu (only-quirks random-quirks spectres-dream traitor-only survival countdown bankrupt-hero hide-and-seek; REGION: clock casino docks, else the menu's first)")]
		static void mode(string[] _args)
		{
			var names = s_mode_names.Keys.Where(_n => _args.Length > 0 && _n.StartsWith(_args[0].ToLowerInvariant())).ToList();
			if (names.Count != 1) throw new UsageException($"mode NAME [REGION] (NAME: {string.Join(", ", s_mode_names.Keys)})");
			runMode(s_mode_names[names[0]], _args.Length > 1 ? parseRegion(_args[1]) : (Regions?)null);
		}

		/// <summary>
		/// New Game, the map's custom polaroid's Alternate Modes, the mode and region picked from the menu's lists (it
		/// lists only unlocked modes) and Play; on to the mode's first scene.
		/// </summary>
		public static void runMode(AlternateModeTypes _type, Regions? _region = null)
		{
			customPolaroid("alternative modes").onAlternateModes();
			Scenes.settle();
			var menu = Scenes.find<MainMenu.AlternativeModesMenu>();
			var modes = Board.read<List<AlternateModeData>>(menu, "modes_data");
			int mode = modes.FindIndex(_m => _m.mode_type == _type);
			if (mode < 0) throw new UsageException($"The alternative modes menu doesn't offer {_type} (it offers: {string.Join(", ", modes.Select(_m => _m.name))})");
			menu.onModeSelection(mode);
			var regions = Board.read<List<Regions>>(menu, "available_regions");
			int region = _region.HasValue ? regions.IndexOf(_region.Value) : 0;
			if (region < 0) throw new UsageException($"{modes[mode].name} is played in {string.Join(", ", regions)}");
			Board.read<TMP_Dropdown>(menu, "regions_dropdown").value = region;
			menu.onRegionSelection(region);
			Console.WriteLine($"{modes[mode].name} ({regions[region]}): {Board.read<TMP_Text>(menu, "mode_description").text} {Board.read<TMP_Text>(menu, "extra_description").text}".TrimEnd());
			menu.onPlay();
			Scenes.settle();
			showScene();
		}

		#endregion

		#region [Lineup]

		/// <summary>The player's next moves at a scene that the game keeps no save of: a line of standard input, its words (null at its end).</summary>
		static string[] nextMoves()
		{
			string line;
			do line = Console.ReadLine(); while (line != null && line.Trim() == "");
			return line?.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// The lineup, which the game keeps no save of: the step goes on with the player's moves from standard input
		/// (`blame N`) until the game leaves it; at the input's end with no blame the step ends there.
		/// </summary>
		public static void lineupMoves()
		{
			while (scene == GameHandler.lineup_scene)
			{
				var words = nextMoves();
				if (words == null) { Console.WriteLine("\nNo blame on standard input: the step ends at the lineup (the game keeps no save of it)."); return; }
				if (words.Length != 2 || words[0] != "blame" || !int.TryParse(words[1], out int suspect)) throw new UsageException($"At the lineup: blame N, not {string.Join(" ", words)}");
				blame(suspect);
			}
		}

		/// <summary>The lineup as its scene shows it: the clipboard's clues, each suspect's box and what is drawn of them.</summary>
		static void printLineup()
		{
			var controller = Scenes.find<LineupController>();
			Console.WriteLine(Board.read<TMP_Text>(controller, "clipboard_text").text);
			Console.WriteLine("Suspects:");
			int n = 0;
			foreach (var suspect in Board.read<List<LineupSuspect>>(controller, "suspects"))
			{
				var box = Board.read<LineupSuspectInfobox>(suspect, "current_info_box");
				var drawn = Board.read<List<LineupSuspect.SuspectElements>>(suspect, "selected_elements").Select(_e => _e.ToString().Replace("FEMALE_", "").Replace("MALE_", "").ToLowerInvariant());
				Console.WriteLine($"  {++n}. {Board.read<TMP_Text>(box, "suspect_number_text").text} {Board.read<TMP_Text>(box, "name_text").text}, {Board.read<TMP_Text>(box, "attribute_text").text.Replace("\n", ", ")}: {string.Join(" ", drawn)}");
			}
		}

		/// <summary>The lineup's right arrow clicked up to the suspect, then Convict: the scene decides who wins and where the game goes.</summary>
		static void blame(int _suspect)
		{
			var controller = Scenes.find<LineupController>();
			int count = Board.read<List<LineupSuspect>>(controller, "suspects").Count;
			if (_suspect < 1 || _suspect > count) throw new UsageException($"Blame a suspect from 1 to {count}");
			Scenes.settle(10f);
			for (int i = 1; i < _suspect; i++) { controller.nextSuspect(true); Scenes.settle(); }
			var run_stats = GameHandler.State.run_stats;
			Console.WriteLine($"\n> blame {_suspect}");
			controller.onBlame();
			Scenes.settle();
			Console.WriteLine(run_stats.run_won ? "The run is won." : "The run is lost.");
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

		/// <summary>What an alternate mode holds: Countdown's hours left (its saved data), Bankrupt Hero's chips.</summary>
		static void printMode()
		{
			if (!GameHandler.State.alternate_mode.is_some) return;
			var mode = GameHandler.State.alternate_mode.value;
			if (mode is CountdownAMD countdown)
			{
				var parts = countdown.toSave().Split(',');
				Console.WriteLine($"Countdown: {parts[0]} hours left (case began at {parts[1]}), {parts[2]} evil arrested");
			}
			// the chips of the case in play, as its board shows them (the lead has them back at the case's end), else the lead's
			else if (scene == GameHandler.game_scene && Board.current_case is CasinoCase in_case)
				Console.WriteLine($"{mode.name}: {in_case.chips} chips");
			else if (GameHandler.State.current_lead.is_some && GameHandler.State.current_lead.value is CasinoLead casino)
				Console.WriteLine($"{mode.name}: {casino.chips} chips");
		}

		/// <summary>What the summary scene shows: its title, the unlock it announces, the run's stats; and the meta progression.</summary>
		static void printSummary()
		{
			var summary = Scenes.find<Summary.SummarySceneManager>();
			Console.WriteLine(Board.read<TMP_Text>(Board.read<RunStatsViewer>(summary, "run_stats"), "title_text").text);
			var notification = Board.read<Summary.UnlockNotification>(summary, "unlock_notification");
			if (notification.is_open || notification.current_state == GaldeRex.Menus.MenuState.OPENING)
				Console.WriteLine($"{Board.read<TMP_Text>(notification, "notification_text").text} {Board.read<TMP_Text>(notification, "extra_text").text}".Trim());
			if (GameHandler.StatsData.previous_run.is_some) printRunEnd(GameHandler.StatsData.previous_run.value);
		}

		/// <summary>The run's stats as the run's end recorded them, and the meta progression.</summary>
		static void printRunEnd(GameStats.RunStats _stats)
		{
			Console.WriteLine($"RUN {(_stats.run_won ? "WON" : "LOST")} ({_stats.run_region}): {_stats.cases_solved_all} of {_stats.cases_attempted_all} cases solved, {_stats.cases_flawless_all} flawless");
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
