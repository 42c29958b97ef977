using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using UnityEngine;

namespace Start
{
	/// <summary>Jobs that play a case in the game scene: the moves are the player's clicks on its board (<see cref="Board"/>).</summary>
	public static partial class Jobs
	{
		/// <summary>A region as the command line names it: clock (or office), docks, casino, backalleys, syndicate.</summary>
		static Regions parseRegion(string _region) => _region.ToLowerInvariant() switch
		{
			"clock" or "office" => Regions.OFFICE,
			"docks" => Regions.DOCKS,
			"casino" => Regions.CASINO,
			"backalleys" => Regions.BACK_ALLEYS,
			"syndicate" => Regions.SYNDICATE,
			_ => throw new UsageException($"Unknown region {_region} (clock, docks, casino, backalleys, syndicate)"),
		};

		/// <summary>The kind of case of a region named on the command line (the Syndicate has none of its own).</summary>
		static CaseType parseCaseType(string _region) =>
			parseRegion(_region) is var region && region != Regions.SYNDICATE ? region.fromRegion() : throw new UsageException($"The Syndicate has no cases of its own: {_region}");

		static int parseNumber(string _text) => int.TryParse(_text, out int n) ? n : throw new UsageException($"Not a number: {_text}");

		[Job("tutorial", "REGION LEVEL [MOVE...]   a tutorial case (clock 1-8, docks 1-4, casino 1-2) replayed as the map replays a region's tutorial, played with moves")]
		static void tutorial(string[] _args)
		{
			if (_args.Length < 2) throw new UsageException("tutorial REGION LEVEL [MOVE...]");
			Boot.start();
			startTutorial(parseCaseType(_args[0]), parseNumber(_args[1]));
			Board.play(_args.Skip(2).ToList());
		}

		/// <summary>
		/// The map's replay of a region's tutorial (MapManager.replayTutorial), at the level asked, then the move to the
		/// game scene, whose CaseHandler begins the tutorial case and its tutorial.
		/// </summary>
		public static void startTutorial(CaseType _type, int _level)
		{
			// the levels that a region's tutorial has (the one before has a next)
			if (_type == CaseType.BACK_ALLEYS || _level < 1 || _level > 1 && !TutorialHelper.hasNextTutorialCase(_type, _level - 1))
				throw new UsageException($"No tutorial case {_level} for {_type} (clock 1-8, docks 1-4, casino 1-2)");
			moveToScene(GameHandler.main_menu_scene);
			GameHandler.instance.startNewGame(StaticHelper.fromType(_type), _type.maybe());
			GameHandler.State.setIsTutorialReplay();
			GameHandler.State.tutorial_case = (_type, _level).maybe();
			moveToScene(GameHandler.game_scene);
		}
	}
}
