/*
 * Tests whether the player's current input type equals wanted_type, reading the input from a
 * tutorial navigator's string fetcher. Any other navigator logs an error and yields false.
 */
using GaldeRex.Maybe;
using UnityEngine;

namespace Nodes
{
    public class InputTypePredicateNode : StoryPredicateNodeBase
    {
        [SerializeField] private bool use_game_handler = true;
		[NodeEnum] public InputType wanted_type;

		public override bool predicateResult(IStoryGraphNavigator _graph_navigator)
		{
			if(_graph_navigator is Tutorial.TutorialStoryGraphNavigator _tutorial_gnav)
			{
				var _player_input = (_tutorial_gnav.string_fetcher as Tutorial.TutorialGraphStringFetcher).player_input;
				// With use_game_handler set, the input type is resolved from GameHandler's most
				// recent control scheme.
				return (use_game_handler
					? _player_input.getInputType(GameHandler.instance.most_recent_control_scheme)
					: _player_input.getInputType())
					== wanted_type;
			}
			Debug.LogError("Could not get current input because graph navigator is not a TutorialStoryGraphNavigator!");
			return false;
		}
    }
}
