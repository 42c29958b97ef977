using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using UnityEngine;

namespace Start
{
	/// <summary>Jobs that play a case: moves come from the command line and go to the case's own API.</summary>
	public static partial class Jobs
	{
		static CaseType parseRegion(string _region) => _region.ToLowerInvariant() switch
		{
			"clock" => CaseType.CLOCK,
			"docks" => CaseType.DOCKS,
			"casino" => CaseType.CASINO,
			"backalleys" => CaseType.BACK_ALLEYS,
			_ => throw new UsageException($"Unknown region {_region} (clock, docks, casino, backalleys)"),
		};

		[Job("tutorial", "REGION LEVEL [MOVE...]   a tutorial case (clock 1-8, docks 1-4, casino 1-2) played with moves")]
		static void tutorial(string[] _args)
		{
			if (_args.Length < 2) throw new UsageException("tutorial REGION LEVEL [MOVE...]");
			Boot.start();
			var case_type = parseRegion(_args[0]);
			var the_case = TutorialHelper.createTutorialCase(case_type, int.Parse(_args[1]), new System.Random(1));
			play(the_case, _args.Skip(2).ToList());
		}

		/// <summary>
		/// Begins the case, prints its board, then plays the moves: investigate N, arrest N, ability N [T...],
		/// wait [H] (clock), and prints the board, the clues and the end after each.
		/// </summary>
		public static CaseSnapshot play(Case _case, List<string> _moves, Action<CaseSnapshot> _after_move = null)
		{
			var snap = _case.began ? _case.beginFromSave() : _case.begin();
			printBoard(_case, snap);
			for (int i = 0; i < _moves.Count && !snap.case_over; i++)
			{
				string move = _moves[i];
				int address() => int.Parse(_moves[++i]);
				Console.WriteLine($"\n> {move} {(i + 1 < _moves.Count && int.TryParse(_moves[i + 1], out _) ? _moves[i + 1] : "")}");
				switch (move)
				{
					case "investigate":
						int investigated = address();
						snap = _case.investigateAddress(investigated);
						// the clue the role shows, as the board shows it: its disguise's, if it has one with information
						if (snap.address_occupents.TryGetValue(investigated, out var role) && role.getVisualRole().hasInfo)
							Console.WriteLine($"{role.getVisualRole().role} says: {role.getVisualRole().getInfoString(snap)}");
						break;
					case "arrest": snap = _case.arrestAddress(address()); break;
					case "ability":
						int user = address();
						var targets = new List<int>();
						while (i + 1 < _moves.Count && int.TryParse(_moves[i + 1], out int t)) { targets.Add(t); i++; }
						snap = _case.useAbility(user, targets);
						break;
					case "wait" when _case is ClockCase clock:
						int hours = i + 1 < _moves.Count && int.TryParse(_moves[i + 1], out int h) ? h : 1;
						if (hours != 1 || (i + 1 < _moves.Count && _moves[i + 1] == "1")) i++;
						snap = clock.waitTime(hours);
						break;
					default: throw new UsageException($"Unknown move {move}");
				}
				printBoard(_case, snap);
				_after_move?.Invoke(snap);
			}
			Console.WriteLine(snap.case_over ? (snap.case_solved ? "\nThe case is solved." : "\nThe case is lost.") : "\nThe case goes on.");
			return snap;
		}

		public static void printBoard(Case _case, CaseSnapshot _snap) => Console.WriteLine(_snap.debugPrintExtra(_case.quirk_markers));
	}
}
