using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using GaldeRex.Save.Json;
using UnityEngine;

namespace Start
{
	/// <summary>Jobs that play a quick case from the map, a generated Back Alleys case and a case saved and loaded again, in the game scene.</summary>
	public static partial class Jobs
	{
		#region [Quick cases]

		[Job("quick", "REGION [tier N] [difficulty D] [seed=N] [MOVE...]   the Quick Case of the map's polaroid of the region (clock, casino, docks, once the map shows them), at the tier and difficulty set on the map (SEED seeds the game's random), played; at its end, its end menu")]
		static void quick(string[] _args)
		{
			if (_args.Length < 1) throw new UsageException("quick REGION [tier N] [difficulty D] [seed=N] [MOVE...]");
			var moves = _args.Skip(1).ToList();
			startQuickCase(parseRegion(_args[0]), takeOptions(moves, "tier", "difficulty", "seed"));
			if (Board.play(moves, false).case_over) printCaseEnd();
		}

		/// <summary>
		/// On the map, the region's tier and the difficulty set, then its polaroid's Quick Case (a region the map shows
		/// undiscovered is refused): the game scene plays a case that the region's lead progression manager makes at its
		/// tier. A seed seeds Unity's random before the click (the game's generators draw their seeds from it).
		/// </summary>
		public static void startQuickCase(Regions _region, Dictionary<string, string> _options)
		{
			var map = mapFor("its quick cases");
			var polaroid = polaroidOf(map, _region) as MapRegionPolaroid ?? throw new UsageException($"The {_region} polaroid has no Quick Case");
			chooseOnMap(map, polaroid, _options);
			if (_options.TryGetValue("seed", out var seed)) UnityEngine.Random.InitState(parseNumber(seed));
			polaroid.onQuickCase();
			Scenes.settle();
		}

		/// <summary>The case end menu as it opened: its title, its text and its buttons (a quick case's: One More and Exit).</summary>
		static void printCaseEnd()
		{
			Scenes.settle();
			var end = Scenes.find<Visual.CaseEndVisualManager>();
			string text(string _field) => Board.read<TMPro.TMP_Text>(end, _field).text;
			bool shown(string _button) => Board.read<UnityEngine.UI.Button>(end, _button).gameObject.activeSelf;
			var buttons = new[] { shown("continue_button") ? text("continue_button_text") : null, shown("exit_button") ? "Exit" : null }.Where(_b => _b != null);
			Console.WriteLine($"End menu: {text("case_end_title_text")} {text("case_end_text")}".TrimEnd() + $" [{string.Join("] [", buttons)}]");
		}

		#endregion

		#region [Generated cases]
		/// <summary>
		/// A Back Alleys case from its generation constructor, as the level editor's test makes one: no forced roles, so its
		/// roles come from every role of the region (LeadBoardFactory), no quirks. The map offers no Back Alleys.
		/// </summary>
		public static Case generateCase(CaseType _type, float _difficulty_01, List<BackAlleysItemType> _items = null) => _type switch
		{
			CaseType.BACK_ALLEYS => new BackAlleysCase(BackAlleysCase.default_max_health, _items ?? new List<BackAlleysItemType>(), _difficulty_01, new List<CaseQuirks>(), new List<Roles>()),
			_ => throw new UsageException($"No generated case for {_type}: the map's polaroids make the other regions' (quick REGION)"),
		};

		[Job("generate", "backalleys DIFFICULTY [seed=N] [items=ITEM,ITEM] [MOVE...]   a generated Back Alleys case (difficulty 0-1; items in the pouch), begun from its save in the game scene")]
		static void generate(string[] _args)
		{
			if (_args.Length < 2) throw new UsageException("generate backalleys DIFFICULTY [seed=N] [items=ITEM,ITEM] [MOVE...]");
			Boot.start();
			playGenerated(generateFromArgs(_args, out int used));
			Board.play(_args.Skip(used).ToList());
		}

		/// <summary>
		/// A made case in the game scene: the game copies no Back Alleys case (Case.copyCase), so it has no start for one
		/// but a saved case that the run's state holds.
		/// </summary>
		public static void playGenerated(Case _case) => playSaved(_case.toSave());

		/// <summary>REGION DIFFICULTY [items=ITEM,ITEM]: the generated case they name; _used tells how many arguments it took.</summary>
		static Case generateFromArgs(string[] _args, out int _used)
		{
			_used = 2;
			if (_args.Length > 2 && _args[2].StartsWith("seed="))
			{
				// the game's generators take their seeds from Unity's random
				UnityEngine.Random.InitState(parseNumber(_args[2].Substring(5)));
				_args = _args.Where((_a, _i) => _i != 2).ToArray();
				_used = 3;
			}
			var items = new List<BackAlleysItemType>();
			if (_args.Length > 2 && _args[2].StartsWith("items="))
			{
				items = _args[2].Substring(6).Split(',').Select(parseEnum<BackAlleysItemType>).ToList();
				_used++;
			}
			if (!float.TryParse(_args[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float difficulty) || difficulty < 0 || difficulty > 1)
				throw new UsageException($"The difficulty goes from 0 to 1, not {_args[1]}");
			return generateCase(parseCaseType(_args[0]), difficulty, items);
		}
		#endregion

		#region [Saved cases]
		/// <summary>Where a case job keeps its save: a folder of the player's data, as the game's JSON saves.</summary>
		public const string CASE_SAVE_FOLDER = "cases/";

		/// <summary>Saves the case that the game scene plays, as the run's state keeps it (CaseSave), under the player's data folder.</summary>
		public static string saveCase(string _name)
		{
			if (!Board.current_case.toSave().SaveData(_name + ".json", CASE_SAVE_FOLDER))
				throw new InvalidOperationException($"The case could not be saved as {_name}");
			return Application.persistentDataPath + "/" + CASE_SAVE_FOLDER + _name + ".json";
		}

		[Job("save-case", "NAME tutorial REGION LEVEL|quick REGION [seed=N]|generate backalleys DIFFICULTY [items=..] [MOVE...]   plays a case in the game scene, then saves it under the data folder")]
		static void saveCaseJob(string[] _args)
		{
			if (_args.Length < 3) throw new UsageException("save-case NAME tutorial|quick|generate REGION [LEVEL|DIFFICULTY] [MOVE...]");
			Boot.start();
			var moves = _args.Skip(3).ToList();
			switch (_args[1])
			{
				case "tutorial":
					startTutorial(parseCaseType(_args[2]), parseNumber(moves.FirstOrDefault() ?? ""));
					moves.RemoveAt(0);
					break;
				case "quick": startQuickCase(parseRegion(_args[2]), takeOptions(moves, "tier", "difficulty", "seed")); break;
				case "generate":
					playGenerated(generateFromArgs(_args.Skip(2).ToArray(), out int used));
					moves = _args.Skip(2 + used).ToList();
					break;
				default: throw new UsageException($"Unknown case kind {_args[1]} (tutorial, quick, generate)");
			}
			Board.play(moves, false);
			Console.WriteLine($"\nSaved to {saveCase(_args[0])}");
		}

		[Job("load-case", "NAME [MOVE...]   loads a case saved by save-case into the game scene, as a saved case is continued, and plays on")]
		static void loadCaseJob(string[] _args)
		{
			if (_args.Length < 1) throw new UsageException("load-case NAME [MOVE...]");
			Boot.start();
			loadCase(_args[0]);
			Board.play(_args.Skip(1).ToList(), false);
			saveCase(_args[0]);
		}

		/// <summary>
		/// A case saved by <see cref="saveCase"/> in the game scene: a run whose state holds it, as a saved game does (this
		/// one doesn't write the player's run save), continued there as CaseHandler continues a saved case.
		/// </summary>
		public static void loadCase(string _name)
		{
			var save = JsonSaveHandler.LoadData<Save.CaseSave>(CASE_SAVE_FOLDER + _name + ".json");
			if (!save.is_some) throw new UsageException($"No saved case {_name} in {Application.persistentDataPath}/{CASE_SAVE_FOLDER}");
			playSaved(save.value);
		}

		/// <summary>A saved case continued in the game scene: the run's state holds it (and writes no save of the player's).</summary>
		static void playSaved(Save.CaseSave _save)
		{
			moveToScene(GameHandler.main_menu_scene);
			GameHandler.instance.startNewGame(StaticHelper.fromType(_save.case_type));
			GameHandler.State.setIgnoreSave();
			GameHandler.State.current_case = _save.maybe();
			moveToScene(GameHandler.game_scene);
		}
		#endregion
	}
}
