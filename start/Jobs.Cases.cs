using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using GaldeRex.Save.Json;
using UnityEngine;

namespace Start
{
	/// <summary>Jobs that play a generated case of each region and a case saved and loaded again, in the game scene.</summary>
	public static partial class Jobs
	{
		#region [Generated cases]
		/// <summary>
		/// A case of the region from its generation constructor, as the level editor's test and the quick cases make it:
		/// no forced roles, so its roles come from every role of the region (LeadBoardFactory), no quirks.
		/// </summary>
		public static Case generateCase(CaseType _type, float _difficulty_01, List<BackAlleysItemType> _items = null) => _type switch
		{
			CaseType.CLOCK => new ClockCase(5, _difficulty_01, new List<CaseQuirks>(), new List<Roles>()),
			CaseType.DOCKS => new DocksCase(5, 16, _difficulty_01, new List<CaseQuirks>(), new List<Roles>()),
			CaseType.CASINO => new CasinoCase(80, 1f, _difficulty_01, new List<CaseQuirks>(), new List<Roles>()),
			CaseType.BACK_ALLEYS => new BackAlleysCase(BackAlleysCase.default_max_health, _items ?? new List<BackAlleysItemType>(), _difficulty_01, new List<CaseQuirks>(), new List<Roles>()),
			_ => throw new UsageException($"No generated case for {_type}"),
		};

		[Job("generate", "REGION DIFFICULTY [seed=N] [items=ITEM,ITEM] [MOVE...]   a generated case (clock, docks, casino, backalleys; difficulty 0-1; back alleys items in the pouch) played in the game scene")]
		static void generate(string[] _args)
		{
			if (_args.Length < 2) throw new UsageException("generate REGION DIFFICULTY [seed=N] [items=ITEM,ITEM] [MOVE...]");
			Boot.start();
			playGenerated(generateFromArgs(_args, out int used));
			Board.play(_args.Skip(used).ToList());
		}

		/// <summary>
		/// A made case in the game scene as the level editor's test plays one (GameHandler.setLevelEditorCase): the game has
		/// no other start for a case outside a run; CaseHandler plays a copy of it, and doesn't save it. The game copies no
		/// Back Alleys case (Case.copyCase): one starts as a saved case that the run's state holds, its one start in the game.
		/// </summary>
		public static void playGenerated(Case _case)
		{
			if (_case.case_type == CaseType.BACK_ALLEYS)
			{
				playSaved(_case.toSave());
				return;
			}
			moveToScene(GameHandler.main_menu_scene);
			GameHandler.instance.startNewGame(StaticHelper.fromType(_case.case_type));
			GameHandler.instance.setLevelEditorCase(_case, false);
			moveToScene(GameHandler.game_scene);
		}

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

		[Job("save-case", "NAME tutorial REGION LEVEL|generate REGION DIFFICULTY [items=..] [MOVE...]   plays a case in the game scene, then saves it under the data folder")]
		static void saveCaseJob(string[] _args)
		{
			if (_args.Length < 4) throw new UsageException("save-case NAME tutorial|generate REGION LEVEL|DIFFICULTY [MOVE...]");
			Boot.start();
			int used = 2;
			switch (_args[1])
			{
				case "tutorial": startTutorial(parseCaseType(_args[2]), parseNumber(_args[3])); break;
				case "generate": playGenerated(generateFromArgs(_args.Skip(2).ToArray(), out used)); break;
				default: throw new UsageException($"Unknown case kind {_args[1]} (tutorial, generate)");
			}
			Board.play(_args.Skip(2 + used).ToList(), false);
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
