using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Visual;

namespace Start
{
	/// <summary>
	/// The player at the game scene's board: each typed move is the click that a player makes on the board's objects
	/// (a character's door or card, pressed and held as long as its animation asks, then let go), so the board's own
	/// checks apply and CaseHandler plays the case. What the board shows is printed after each move: the case's board
	/// (CaseSnapshot.debugPrintExtra, which shows true alignments) and what a character's text box writes.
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
		/// Plays the case that the game scene holds with the moves, printing the board after each; at the case's end its
		/// menu's Continue is clicked (unless <paramref name="_continue"/> is false), and the game moves to the scene that
		/// CaseHandler names. Returns the last snapshot.
		/// </summary>
		public static CaseSnapshot play(List<string> _moves, bool _continue = true)
		{
			if (handler == null || snapshot == null) throw new UsageException($"No case in play: the game is at {GameHandler.instance.current_scene}");
			printBoard();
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
				int address(int _n) => _n < args.Count && int.TryParse(args[_n], out int a) ? a : throw new UsageException($"{move} needs an address");
				switch (move)
				{
					case "investigate": click(character(address(0)), PointerEventData.InputButton.Left); break;
					case "ability":
						click(character(address(0)), PointerEventData.InputButton.Left);
						for (int t = 1; t < args.Count; t++) target(address(t));
						break;
					case "arrest": click(character(address(0)), PointerEventData.InputButton.Right); break;
					default: throw new UsageException($"Unknown move {move}");
				}
				if (ReferenceEquals(before, snapshot)) Console.WriteLine("The board refuses it: nothing happened.");
				printBoard();
				if (move == "investigate" || move == "ability") printText(address(0));
			}
			var last = snapshot;
			Console.WriteLine(last.case_over ? (last.case_solved ? "\nThe case is solved." : "\nThe case is lost.") : "\nThe case goes on.");
			if (last.case_over && _continue) continueFromEnd();
			return last;
		}

		/// <summary>The names of the moves; what follows one up to the next is its data.</summary>
		static bool isMove(string _word) => _word is "investigate" or "ability" or "arrest";

		/// <summary>The character whose door or card shows the address.</summary>
		static CharacterVisual character(int _address) =>
			UnityEngine.Object.FindObjectsOfType<CharacterVisual>().FirstOrDefault(_c => read<TMPro.TMP_Text>(_c, "door_address").text == _address.ToString())
			?? throw new UsageException($"No character at address {_address} on the board");

		/// <summary>A press on a character, held until the board is done with it (a knock, an arrest's shake), then let go.</summary>
		static void click(CharacterVisual _character, PointerEventData.InputButton _button)
		{
			var data = new PointerEventData(EventSystem.current) { button = _button };
			_character.onPress(data);
			Scenes.settle(2f);
			_character.onRelease(data);
			Scenes.settle();
		}

		/// <summary>A click on a character that the board asks for as an ability's target; refused when nothing asks.</summary>
		static void target(int _address)
		{
			if (!Scenes.find<AbilityVisualManager>().using_ability)
			{
				Console.WriteLine($"The board asks for no target: {_address} refused.");
				return;
			}
			click(character(_address), PointerEventData.InputButton.Left);
		}

		static void printBoard() => Console.WriteLine(snapshot.debugPrintExtra(current_case.quirk_markers));

		/// <summary>What a character's text box writes (its clue, once its door is open).</summary>
		static void printText(int _address)
		{
			var text = read<TextBox>(character(_address), "text_box").getWrittenText();
			if (!string.IsNullOrEmpty(text)) Console.WriteLine($"{_address} says: {text}");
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
