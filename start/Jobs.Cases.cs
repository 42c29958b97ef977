using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using GaldeRex.Save.Json;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// Jobs that play a generated case of each region and a case saved and loaded again; and the moves of each region
	/// (abilities with their data, the Docks boat, Casino cards, Back Alleys items) that <see cref="play"/> hands on here.
	/// </summary>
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
		/// no other start for a case outside a run; CaseHandler plays a copy of it, and doesn't save it.
		/// </summary>
		static void playGenerated(Case _case)
		{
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
				UnityEngine.Random.InitState(int.Parse(_args[2].Substring(5)));
				_args = _args.Where((_a, _i) => _i != 2).ToArray();
				_used = 3;
			}
			var items = new List<BackAlleysItemType>();
			if (_args.Length > 2 && _args[2].StartsWith("items="))
			{
				items = _args[2].Substring(6).Split(',').Select(Enum.Parse<BackAlleysItemType>).ToList();
				_used++;
			}
			return generateCase(parseRegion(_args[0]), float.Parse(_args[1], System.Globalization.CultureInfo.InvariantCulture), items);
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
				case "tutorial": startTutorial(parseRegion(_args[2]), parseNumber(_args[3])); break;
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
			moveToScene(GameHandler.main_menu_scene);
			GameHandler.instance.startNewGame(StaticHelper.fromType(save.value.case_type));
			GameHandler.State.setIgnoreSave();
			GameHandler.State.current_case = save;
			moveToScene(GameHandler.game_scene);
		}
		#endregion

		#region [Region moves]
		/// <summary>
		/// The moves beyond investigate, arrest, ability and wait, as the board's menus call the case (CaseHandler's
		/// logic calls): special N DATA..., location LOC DATA..., kill N, boat X Y and finish (docks), item X Y DATA...
		/// and swap X Y X Y (back alleys). DATA is an address (3), a position (1,2), a role (PRIEST), a location
		/// (CRIME_SCENE) or a casino card (left, right). Returns false for a move it doesn't know.
		/// </summary>
		static bool regionMove(Case _case, string _move, List<string> _moves, ref int _i, ref CaseSnapshot _snap)
		{
			int at = _i;
			int number() => int.Parse(_moves[++at]);
			List<string> rest()
			{
				var list = new List<string>();
				while (at + 1 < _moves.Count && isAbilityData(_case, _moves[at + 1])) list.Add(_moves[++at]);
				return list;
			}
			switch (_move)
			{
				case "special":
					int user = number();
					_snap = _case.useSpecialAbility(user, rest().Select(d => abilityData(_case, d)).ToList());
					break;
				case "location":
					var location = Enum.Parse<LocationTypes>(_moves[++at]);
					_snap = _case.useLocationAbility(location, rest().Select(d => abilityData(_case, d)).ToList());
					break;
				case "kill":
					_snap = _case.killAddress(number(), new Maybe<RoleData>());
					break;
				case "boat" when _case is DocksCase docks:
					_snap = docks.moveBoat(new Vector2Int(number(), number()));
					break;
				case "finish" when _case is DocksCase docks:
					_snap = docks.finishCase();
					break;
				case "item" when _case is BackAlleysCase alleys:
					var slot = new Vector2Int(number(), number());
					_snap = alleys.itemAbility(slot, rest().Select(d => abilityData(_case, d)).ToList());
					break;
				case "swap" when _case is BackAlleysCase alleys:
					_snap = alleys.swapItems(new Vector2Int(number(), number()), new Vector2Int(number(), number()));
					break;
				default: return false;
			}
			_i = at;
			return true;
		}

		static bool isAbilityData(Case _case, string _data) =>
			int.TryParse(_data, out _) || _data.Contains(',') || _data == "left" || _data == "right"
			|| Enum.TryParse<Roles>(_data, out _) || Enum.TryParse<LocationTypes>(_data, out _);

		/// <summary>What a player picks for an ability on the board: an address, an empty square, a suspect, a location, a card.</summary>
		static AbilityData abilityData(Case _case, string _data)
		{
			if (int.TryParse(_data, out int address)) return new AddressAbilityData(address);
			if (_data.Contains(','))
			{
				var xy = _data.Split(',').Select(int.Parse).ToArray();
				return new EmptySlotAbilityData(new Vector2Int(xy[0], xy[1]));
			}
			if ((_data == "left" || _data == "right") && _case is CasinoCase casino)
				return new CasinoCardAbilityData(_data == "left" ? casino.left_card : casino.right_card);
			if (Enum.TryParse<Roles>(_data, out var role)) return new SuspectAbilityData(role);
			var location = Enum.Parse<LocationTypes>(_data);
			return new LocationAbilityData(CaseHelper.getLocationsInPlay(_case.DEBUGsilentSnapshot().board)[location].getBoardPosition(), location);
		}

		/// <summary>What the board shows beside the grid that debugPrintExtra leaves out: the cards, the pouch.</summary>
		static void printRegion(Case _case)
		{
			if (_case is CasinoCase casino)
				Console.WriteLine($"Cards: left {card(casino.left_card)} | right {card(casino.right_card)}");
			if (_case is BackAlleysCase alleys)
				Console.WriteLine("Pouch: " + string.Join(" | ", alleys.pouch.all_slots.Select(s => $"({s.position.x},{s.position.y}) {(s.item.is_some ? s.item.value.type.ToString() : "empty")}")));
		}
		static string card(CasinoCard _card) => _card == null ? "none" : $"{_card.value} of {_card.suit}";
		#endregion
	}
}
