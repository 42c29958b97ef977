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

		[Job("tutorial", "REGION LEVEL [MOVE...]   a tutorial case (clock 1-8, docks 1-4, casino 1-2) replayed from the map's polaroid of the region (once the map shows it), played with moves")]
		static void tutorial(string[] _args)
		{
			if (_args.Length < 2) throw new UsageException("tutorial REGION LEVEL [MOVE...]");
			startTutorial(parseCaseType(_args[0]), parseNumber(_args[1]));
			Board.play(_args.Skip(2).ToList());
		}

		/// <summary>
		/// On the map, the region's polaroid's Replay Tutorial (refused while the map shows it undiscovered); the game scene
		/// begins the tutorial case and its tutorial. The game has no screen to pick a level after the first: the replay is
		/// given the level asked.
		/// </summary>
		public static void startTutorial(CaseType _type, int _level)
		{
			// the levels that a region's tutorial has (the one before has a next)
			if (_type == CaseType.BACK_ALLEYS || _level < 1 || _level > 1 && !TutorialHelper.hasNextTutorialCase(_type, _level - 1))
				throw new UsageException($"No tutorial case {_level} for {_type} (clock 1-8, docks 1-4, casino 1-2)");
			var map = mapFor("its tutorial replays");
			((MapRegionPolaroid)polaroidOf(map, StaticHelper.fromType(_type))).onReplayTutorial();
			if (_level > 1) GameHandler.State.tutorial_case = (_type, _level).maybe();
			Scenes.settle();
		}
	}
}
