using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Visual;

namespace Start
{
	/// <summary>
	/// The player at the game scene's board: each typed move is the click that a player makes on the board's objects
	/// (a character's door or card, pressed and held as long as its animation asks, then let go; the Docks lever and a
	/// square of the sea; a Back Alleys item in the pouch, clicked or dragged onto another slot; a location), and each
	/// pick that an ability asks for is a click on what the board offers for it (a character, an empty square, a suspect
	/// of the list, a location, a casino card), so the board's own checks apply and CaseHandler plays the case. A
	/// tutorial's dialogue is clicked through as the player does. What the board shows is printed after each move: the
	/// case's board (CaseSnapshot.debugPrintExtra, which shows true alignments), the cards or the pouch beside it, and
	/// what a character's text box writes.
	/// </summary>
	public static class Board
	{
		static CaseHandler handler => Scenes.find<CaseHandler>();
		/// <summary>The case's last snapshot, as CaseHandler holds it.</summary>
		public static CaseSnapshot snapshot => read<CaseSnapshot>(handler, "last_snap");
		/// <summary>The case that CaseHandler plays.</summary>
		public static Case current_case => read<Case>(handler, "current_case");

		public static T read<T>(object _owner, string _name)
		{
			for (var t = _owner.GetType(); t != null; t = t.BaseType)
				if (t.GetField(_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
					return (T)f.GetValue(_owner);
			throw new MissingFieldException(_owner.GetType().Name, _name);
		}

		/// <summary>
		/// Plays the case that the game scene holds with the moves, printing the board after each; a tutorial's dialogue is
		/// clicked through before the moves and whenever a move brings it back. At the case's end its menu's Continue is
		/// clicked (unless <paramref name="_continue"/> is false), and the game moves to the scene that CaseHandler names.
		/// Returns the last snapshot.
		/// </summary>
		public static CaseSnapshot play(List<string> _moves, bool _continue = true)
		{
			if (handler == null || snapshot == null) throw new UsageException($"No case in play: the game is at {GameHandler.instance.current_scene}");
			printBoard();
			walkTutorial();
			for (int i = 0; i < _moves.Count; i++)
			{
				if (snapshot.case_over)
				{
					Console.WriteLine($"\nThe case is over: {string.Join(" ", _moves.Skip(i))} not played.");
					break;
				}
				string move = _moves[i];
				var args = new List<string>();
				while (i + 1 < _moves.Count && !isMove(_moves[i + 1])) args.Add(_moves[++i]);
				Console.WriteLine($"\n> {move} {string.Join(" ", args)}".TrimEnd());
				var before = snapshot;
				int number(int _n) => _n < args.Count && int.TryParse(args[_n], out int a) ? a : throw new UsageException($"{move} needs a number as its argument {_n + 1}");
				Vector2Int square(int _n) => new Vector2Int(number(_n), number(_n + 1));
				switch (move)
				{
					case "investigate": press(character(number(0)), PointerEventData.InputButton.Left); break;
					case "arrest": press(character(number(0)), PointerEventData.InputButton.Right); break;
					case "ability":
					case "special":
						press(character(number(0)), PointerEventData.InputButton.Left);
						args.Skip(1).ToList().ForEach(pick);
						break;
					case "location":
						// the location's button, then what its ability asks for
						location(args.FirstOrDefault() ?? throw new UsageException("location needs a location")).tryAbility();
						Scenes.settle();
						args.Skip(1).ToList().ForEach(pick);
						break;
					case "boat": moveBoat(square(0)); break;
					case "finish": finish(); break;
					case "item":
						clickItem(slot(square(0)));
						args.Skip(2).ToList().ForEach(pick);
						break;
					case "swap": dragItem(slot(square(0)), slot(square(2))); break;
					default: throw new UsageException($"Unknown move {move}");
				}
				var abilities = Scenes.find<AbilityVisualManager>();
				if (abilities != null && abilities.using_ability)
				{
					// the player cancels what the board still waits for, as the cancel button does
					Console.WriteLine("The board still asks for a pick: the ability is cancelled.");
					abilities.cancelSelection();
					Scenes.settle();
				}
				if (ReferenceEquals(before, snapshot)) Console.WriteLine("The board refuses it: nothing happened.");
				printBoard();
				if (move is "investigate" or "ability" or "special") printText(number(0));
				walkTutorial();
			}
			var last = snapshot;
			Console.WriteLine(last.case_over ? (last.case_solved ? "\nThe case is solved." : "\nThe case is lost.") : "\nThe case goes on.");
			if (last.case_over && _continue) continueFromEnd();
			return last;
		}

		/// <summary>The names of the moves; what follows one up to the next is its data.</summary>
		internal static bool isMove(string _word) => _word is "investigate" or "ability" or "special" or "arrest" or "location" or "boat" or "finish" or "item" or "swap";

		/// <summary>The character whose door or card shows the address.</summary>
		static CharacterVisual character(int _address) =>
			UnityEngine.Object.FindObjectsOfType<CharacterVisual>().FirstOrDefault(_c => read<TMPro.TMP_Text>(_c, "door_address").text == _address.ToString())
			?? throw new UsageException($"No character at address {_address} on the board");

		/// <summary>A press on a character, held until the board is done with it (a knock, an arrest's shake), then let go.</summary>
		static void press(CharacterVisual _character, PointerEventData.InputButton _button)
		{
			var data = new PointerEventData(EventSystem.current) { button = _button };
			_character.onPress(data);
			Scenes.settle(2f);
			_character.onRelease(data);
			Scenes.settle();
		}

		#region [Picks]
		/// <summary>
		/// A click on what an ability asks for: an address (3) is a character, a square (1,2) an empty square, a role
		/// (PRIEST) a suspect of the list, a location (CRIME_SCENE) a location, left or right a casino card. Refused when
		/// the board asks for nothing.
		/// </summary>
		static void pick(string _pick)
		{
			if (!Scenes.find<AbilityVisualManager>().using_ability)
			{
				Console.WriteLine($"The board asks for no pick: {_pick} refused.");
				return;
			}
			if (int.TryParse(_pick, out int address)) press(character(address), PointerEventData.InputButton.Left);
			else if (_pick.Split(',') is { Length: 2 } xy && int.TryParse(xy[0], out int x) && int.TryParse(xy[1], out int y))
				(UnityEngine.Object.FindObjectsOfType<EmptySlot>().FirstOrDefault(_s => _s.grid_pos == new Vector2Int(x, y))
					?? throw new UsageException($"No square {_pick} on the board")).onClick();
			else if (_pick is "left" or "right")
				read<VisualCasinoCard>(Scenes.find<CasinoCardManager>() ?? throw new UsageException("No cards on this board"), _pick + "_visual").onClick();
			else if (Enum.TryParse<Roles>(_pick, out var role))
				(UnityEngine.Object.FindObjectsOfType<SuspectVisual>().FirstOrDefault(_s => _s.role_type == role)
					?? throw new UsageException($"No suspect {_pick} in the list")).onPointerUp(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
			else location(_pick).onClick();
			Scenes.settle();
		}

		/// <summary>The location on the board that shows that name.</summary>
		static LocationVisual location(string _name) =>
			Enum.TryParse<LocationTypes>(_name, out var type)
				? UnityEngine.Object.FindObjectsOfType<LocationVisual>().FirstOrDefault(_l => read<LocationTypes>(_l, "visual_location_type") == type)
					?? throw new UsageException($"No location {_name} on the board")
				: throw new UsageException($"Not an address, square (X,Y), card (left, right), suspect or location: {_name}");
		#endregion

		#region [Docks]
		/// <summary>
		/// The boat's move: a click on the lever (the lever's click setting of the game's settings, held for this click only
		/// and not saved), which turns the board to navigation, then a click on the square to sail to.
		/// </summary>
		static void moveBoat(Vector2Int _square)
		{
			var target = UnityEngine.Object.FindObjectsOfType<EmptySlot>().FirstOrDefault(_s => _s.grid_pos == _square)
				?? throw new UsageException($"No square {_square.x},{_square.y} on the board");
			var lever = Scenes.find<LeverHandle>() ?? throw new UsageException("No boat on this board");
			int setting = SettingsHandler.docks_boat_lever;
			SettingsHandler.instance.setSetting(SettingsHandler.Settings.DOCKS_BOAT_LEVER, 1, false);
			var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
			lever.OnPointerEnter(data);
			lever.OnPointerDown(data);
			lever.OnPointerUp(data);
			lever.OnPointerExit(data);
			SettingsHandler.instance.setSetting(SettingsHandler.Settings.DOCKS_BOAT_LEVER, setting, false);
			Scenes.settle();
			target.onClick();
			Scenes.settle();
		}

		/// <summary>The Finish Case button beside the board, and the Yes of the confirmation that it may open.</summary>
		static void finish()
		{
			var world = Scenes.find<DocksRegionWorldManager>() ?? throw new UsageException("No Finish Case button on this board");
			world.finishCase();
			Scenes.settle();
			var confirmation = read<ConfirmationMenu>(world, "traitor_confirmation");
			if (!confirmation.is_open) return;
			Console.WriteLine("The board asks to confirm: yes.");
			confirmation.comfirm();
			Scenes.settle();
		}
		#endregion

		#region [Back Alleys]
		static BackAlleysSlotVisual slot(Vector2Int _position) =>
			UnityEngine.Object.FindObjectsOfType<BackAlleysSlotVisual>().FirstOrDefault(_s => _s.slot_position == _position)
			?? throw new UsageException($"No pouch slot {_position.x},{_position.y}");

		/// <summary>A click on a pouch slot: pressed and let go before a drag begins.</summary>
		static void clickItem(BackAlleysSlotVisual _slot)
		{
			_slot.onPointerDown();
			Scenes.settle(0.1f);
			_slot.onPointerUp();
			Scenes.settle();
		}

		/// <summary>
		/// A drag of the item in one pouch slot onto another: the mouse's button pressed on the first and held until the drag
		/// begins, the pointer over the other, the button let go. The mouse is the player's; as Unity does, its button's
		/// change reaches the Input System at the start of the next frame.
		/// </summary>
		static void dragItem(BackAlleysSlotVisual _from, BackAlleysSlotVisual _to)
		{
			plugMouse().leftButton.setValue(1f);
			_from.onPointerDown();
			Scenes.settle(0.5f);
			_to.onHover();
			InputUpdate.next = () => Mouse.current.leftButton.setValue(0f);
			_from.onPointerUp();
			Scenes.settle(1f);
			_to.onUnhover();
			Scenes.settle();
		}

		/// <summary>The player's mouse, plugged in once and made current (the Input System's pointer too).</summary>
		public static Mouse plugMouse()
		{
			if (Mouse.current == null) new Mouse().MakeCurrent();
			return Mouse.current;
		}

		/// <summary>Unity's input update: what the player's devices did reaches the Input System before a frame's scripts run.</summary>
		sealed class InputUpdate : MonoBehaviour
		{
			static InputUpdate s_instance;
			static Action s_next;

			/// <summary>What the devices do before the next frame's scripts.</summary>
			public static Action next
			{
				set
				{
					if (s_instance == null)
					{
						var go = new GameObject("InputUpdate");
						UnityEngine.Object.DontDestroyOnLoad(go);
						s_instance = go.AddComponent<InputUpdate>();
					}
					s_next = value;
				}
			}

			void Update()
			{
				var action = s_next;
				s_next = null;
				action?.Invoke();
			}
		}
		#endregion

		static void printBoard()
		{
			Console.WriteLine(snapshot.debugPrintExtra(current_case.active_quirks.Select(_q => _q.quirk_type).ToList()));
			// what the board shows beside the grid
			if (snapshot is CasinoCaseSnapshot casino)
				Console.WriteLine($"Cards: left {card(casino.casino_payload.left_card)} | right {card(casino.casino_payload.right_card)}");
			if (snapshot is BackAlleysCaseSnapshot alleys)
				Console.WriteLine("Pouch: " + string.Join(" | ", alleys.back_alleys_payload.pouch.all_slots.Select(_s => $"{_s.position.x},{_s.position.y} {(_s.item.is_some ? item(_s.item.value) : "empty")}")));
		}

		static string item(BackAlleysItem _item) => _item.uses_remaining >= 0 ? $"{_item.type} x{_item.uses_remaining}" : _item.type.ToString();

		static string card(CasinoCard _card) => _card == null ? "none" : $"{_card.value} of {_card.suit}{(_card.face_up ? "" : " (face down)")}";

		/// <summary>What a character's text box writes (its clue, once its door is open).</summary>
		static void printText(int _address)
		{
			var text = read<TextBox>(character(_address), "text_box").getWrittenText();
			if (!string.IsNullOrEmpty(text)) Console.WriteLine($"{_address} says: {text}");
		}

		/// <summary>
		/// A tutorial's dialogue, clicked through as the player does (TutorialHandler.onClick, the continue it asks for):
		/// each line printed as its dialogue box writes it, until the tutorial ends or waits for the board to be played.
		/// </summary>
		static void walkTutorial()
		{
			var tutorial = Scenes.find<Tutorial.TutorialHandler>();
			string last = null;
			for (int click = 0; tutorial != null && tutorial.in_tutorial && click < 50; click++)
			{
				Scenes.settle();
				foreach (var box in new[] { "lieutenant_text_box", "detective_text_box" }.Select(_f => read<DialogueBox>(tutorial, _f)))
					if (box.is_open && box.getWrittenText() is string text && text != "" && text != last)
						Console.WriteLine($"Tutorial: {last = text}");
				tutorial.onClick();
				Scenes.settle();
			}
		}

		/// <summary>The case end menu's Continue, as the player clicks it once the menu is open; the game moves on.</summary>
		static void continueFromEnd()
		{
			var end = Scenes.find<CaseEndVisualManager>();
			Scenes.settle();
			end.onContinue();
			Scenes.settle();
			Console.WriteLine($"[{GameHandler.instance.current_scene}]");
		}
	}
}
