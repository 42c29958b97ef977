/*
 * Defines story action nodes that each do one step, such as waiting, drawing on the board, placing
 * pins, or waiting for a case or scene state. After the step, each passes control on through
 * progressNextAction, which follows the exit link. Most of them need a TutorialStoryGraphNavigator
 * for its tutorial references. With any other navigator they log an error and continue at once.
 * The waits are asynchronous: progress returns early, and the next node runs later from a
 * coroutine or from a callback handed to the navigator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GaldeRex.Coroutines;

namespace Nodes
{
	/// <summary>
	/// Pauses the story for duration seconds before moving to the next node.
	/// </summary>
	public class StoryWaitActionNode : StoryNodeBase, INodeActionMarker
    {
        public StoryNodeBase enter;
        public StoryNodeBase exit;

		[SerializeField] private bool close_all_text_boxes = true;
		[SerializeField] private float duration = 1;

		public override void progress(IStoryGraphNavigator _navigator)
		{
			// When close_all_text_boxes is set and the navigator is a tutorial one, the raycast
			// block is disabled before the wait begins. With other navigators the flag has no
			// effect.
			if (close_all_text_boxes)
			{
				if(_navigator is Tutorial.TutorialStoryGraphNavigator _tuto_navigator)
				{
					_tuto_navigator.handler.disableRaycastBlock();
				}
			}
			// The wait runs on the events runner's coroutine host, and the callback continues the
			// graph once duration seconds have passed (1 second by default).
			CoroutineLibrary.start(
				CoroutineLibrary.wait(duration)
				.addCallback(() => progressNextAction(_navigator)),
				_navigator.events_runner.coroutine_mono);
		}

		/// <summary>
		/// When skipping ahead, the wait is dropped and the graph continues at once.
		/// </summary>
		public override void progressImmidiate(IStoryGraphNavigator _navigator)
		{
			progressNextAction(_navigator);
		}
	}

	public class StoryWaitClickNode : StoryNodeBase, INodeActionMarker
    {
        public StoryNodeBase enter;
		public StoryNodeBase exit;

		public override void progress(IStoryGraphNavigator _navigator)
		{
			// The navigator runs this callback on the next click, which continues along exit.
			_navigator.waitForClick(() => progressNextAction(_navigator));
		}

		public override void progressImmidiate(IStoryGraphNavigator _navigator)
		{
			
		}
    }

	public class TutorialDrawOnBoardNode : StoryNodeBase, INodeActionMarker
	{
        public StoryNodeBase enter;
        public StoryNodeBase exit;

		public List<Vector2> line_points;

		/// <summary>
		/// The whole line from line_points is added at once. The node continues in both branches,
		/// so the graph keeps going even without a tutorial navigator.
		/// </summary>
		public override void progress(IStoryGraphNavigator _navigator)
		{
			if (_navigator is Tutorial.TutorialStoryGraphNavigator _tuto_navigator)
			{
				_tuto_navigator.tutorial_references.pen_manager.addFullyDrawnLine(
				line_points);
				progressNextAction(_navigator);
			}
			else
			{
				Debug.LogError("Cannot draw on board without a tutorial story graph navigator!");
				progressNextAction(_navigator);
			}
		}
	}
	public class TutorialPinOnBoardNode : StoryNodeBase, INodeActionMarker
	{
		public StoryNodeBase enter;
		public StoryNodeBase exit;

		public List<Vector2Int> pin_positions;

		public override void progress(IStoryGraphNavigator _navigator)
		{
			if (_navigator is Tutorial.TutorialStoryGraphNavigator _tuto_navigator)
			{
				_tuto_navigator.tutorial_references.pins_controller.addPinsOnBoard(pin_positions);
				progressNextAction(_navigator);
			}
			else
			{
				Debug.LogError("Cannot put pins on board without a tutorial story graph navigator!");
				progressNextAction(_navigator);
			}
		}
	}
	/// <summary>
	/// Holds the story until a case snapshot passed by the navigator meets the chosen CaseState,
	/// then continues along exit.
	/// </summary>
	public class TutorialWaitForCaseState : StoryNodeBase, INodeActionMarker
	{
		public enum CaseState
		{
			ALL_INVESTIGATED = 0,
			MISTAKE_MADE = 1,
			CASE_SOLVE = 2,
			TAILOR_INVESTIGATED = 3,
			ALL_TAILOR_INVESTIGATED = 4,
			SCOUNDREL_FAILED_ARREST_CLOCK = 5,
			ANY_ARRESTED = 101,
			BOAT_ON_DOCKS = 102
		}

		public StoryNodeBase enter;
		public StoryNodeBase exit;

		[SerializeField, NodeEnum] private CaseState state;

		public override void progress(IStoryGraphNavigator _navigator)
		{
			if(_navigator is Tutorial.TutorialStoryGraphNavigator _tuto_navigator)
			{
				_tuto_navigator.waitForCaseState(checkState, _snap => progressNextAction(_navigator));
			}
			else
			{
				Debug.LogError("Cant wait for case state without a tutorial story graph navigator!!!");
				progressNextAction(_navigator);
			}
		}
		private bool checkState(CaseSnapshot _snap)
		{
			return checkState(state, _snap);
		}
		/// <summary>
		/// Shared predicate, also used by TutorialWaitForSpecificCaseState, that evaluates one
		/// CaseState against a snapshot. States that need a clock or docks snapshot fall through to
		/// the error log and return false when given another snapshot type, as does any value
		/// without a case.
		/// </summary>
		public static bool checkState(CaseState _state, CaseSnapshot _snap)
		{
			switch (_state)
			{
				case CaseState.ALL_INVESTIGATED:
					// True when no role in play is uninvestigated, so an empty board also counts
					// as all investigated.
					return !CaseHelper.getRolesInPlay(_snap.board).Values.Any(_r => !_r.getIsInvestigated());
				case CaseState.MISTAKE_MADE:
					return CaseHelper.getRolesInPlay(_snap.board).Values
						.Any(_r => _r.getIsArrested() && _r.getTrueAlignment() == Alignments.GOOD);
				case CaseState.CASE_SOLVE:
					return _snap.case_solved;
				case CaseState.TAILOR_INVESTIGATED:
					return CaseHelper.getRolesInPlay(_snap.board).Values
						.Any(_r => _r.getIsInvestigated() && _r.getVisualRole().role == Roles.TAILOR);
				case CaseState.ALL_TAILOR_INVESTIGATED:
					// True when no tailor is left uninvestigated, including when no tailor is in
					// play.
					return !CaseHelper.getRolesInPlay(_snap.board).Values
						.Any(_r => !_r.getIsInvestigated() && _r.getVisualRole().role == Roles.TAILOR);
				case CaseState.SCOUNDREL_FAILED_ARREST_CLOCK:
					if(_snap is ClockCaseSnapshot _clock_snap)
					{
						// Counts 2 for each investigated role and 1 for each arrested role, then
						// compares the total with visual_hours_passed. For example, two
						// investigated roles and one arrested role give 5, so with 6 hours passed
						// the check is true.
						return CaseHelper.getRolesInPlay(_snap.board).Values
						.Aggregate(0, (_a, _r) => _a + (_r.getIsInvestigated() ? 2 : 0) + (_r.getIsArrested() ? 1 : 0))
						!= _clock_snap.visual_hours_passed;
					}
					break;
				case CaseState.ANY_ARRESTED:
					return CaseHelper.getRolesInPlay(_snap.board).Values.Any(_r => _r.getIsArrested());
				case CaseState.BOAT_ON_DOCKS:
					if(_snap is DocksCaseSnapshot _docks_snap)
					{
						// Compares the docks location's board position with the boat's position in
						// the docks payload.
						return CaseHelper.getLocationsInPlay(_docks_snap.board)[LocationTypes.DOCKS]
							.getBoardPosition() == _docks_snap.docks_payload.boat.position;
					}
					break;
			}
			Debug.LogError($"No check state set up for state {_state}!");
			return false;
		}
	}

	public class TutorialWaitForSceneState : StoryNodeBase, INodeActionMarker
	{
		public enum SceneState
		{
			LINE_ERASED = 0,
			PINS_REMOVED = 1
		}

		public StoryNodeBase enter;
		public StoryNodeBase exit;

		[SerializeField] private SceneState state;

		/// <summary>
		/// The wait is wrapped in handler.startWait and endWait, and progressNext calls endWait
		/// just before continuing. Every branch that calls startWait therefore ends the wait before
		/// the next node runs.
		/// </summary>
		public override void progress(IStoryGraphNavigator _navigator)
		{
			if (_navigator is Tutorial.TutorialStoryGraphNavigator _tuto_navigator)
			{
				_tuto_navigator.handler.startWait();
				switch (state)
				{
					case SceneState.LINE_ERASED:
						CoroutineLibrary.start(
							waitForLines(_tuto_navigator.tutorial_references.pen_manager,
							_tuto_navigator.tutorial_references.rubber_manager)
							.addCallback(() => progressNext(_tuto_navigator)),
							_tuto_navigator.handler);
						break;
					case SceneState.PINS_REMOVED:
						CoroutineLibrary.start(
							waitForPins(_tuto_navigator.tutorial_references.pins_controller)
							.addCallback(() => progressNext(_tuto_navigator)),
							_tuto_navigator.handler);
						break;
					default:
						Debug.LogError($"No wait function set up for scene state {state}!");
						progressNext(_tuto_navigator);
						break;
				}
			}
			else
			{
				Debug.LogError("Cant wait for case state without a tutorial story graph navigator!!!");
				progressNextAction(_navigator);
			}
		}
		private void progressNext(Tutorial.TutorialStoryGraphNavigator _navigator)
		{
			_navigator.handler.endWait();
			progressNextAction(_navigator);
		}

		/// <summary>
		/// Polls once per frame until the pen manager has no line left, then deselects the rubber.
		/// </summary>
		private IEnumerator waitForLines(Visual.PenManager _pen_manager, RubberManager _rubber)
		{
			while (_pen_manager.hasAnyLine())
			{
				yield return null;
			}
			_rubber.deselectPen();
		}
		private IEnumerator waitForPins(Visual.PinsController _pins_controller)
		{
			while (_pins_controller.hasAnyPin())
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Waits until either state_1 or state_2 holds, then branches: it takes exit if state_1 holds
	/// when the callback runs, otherwise exit_2.
	/// </summary>
	public class TutorialWaitForSpecificCaseState : StoryNodeBase, INodeActionMarker
	{
        public StoryNodeBase enter;
		[SerializeField, NodeEnum] private TutorialWaitForCaseState.CaseState state_1;
		public StoryNodeBase exit;
		[SerializeField, NodeEnum] private TutorialWaitForCaseState.CaseState state_2;
		public StoryNodeBase exit_2;

		public override void progress(IStoryGraphNavigator _navigator)
        {
            if (_navigator is Tutorial.TutorialStoryGraphNavigator _tuto_navigator)
            {
                _tuto_navigator.waitForCaseState(checkState, _snap => { 
                    if(TutorialWaitForCaseState.checkState(state_1, _snap)) {
						progressNextAction(_navigator);
					}
					else
					{
						// Unlike progressNextAction, an unconnected exit_2 leads nowhere: no node
						// runs and onStoryFinish is not called.
						GaldeRex.Maybe.Maybe<StoryNodeBase> _next_node = getNextNodeFromOutput(_navigator, nameof(exit_2));
						if (_next_node.is_some)
						{
							_next_node.value.progress(_navigator);
						}
                    }});
            }
            else
            {
                Debug.LogError("Cant wait for case state without a tutorial story graph navigator!!!");
                progressNextAction(_navigator);
            }
        }

		/// <summary>
		/// state_1 is checked first. When both states hold, the callback's own recheck of state_1
		/// sends control along exit.
		/// </summary>
		private bool checkState(CaseSnapshot _snap)
		{
			if (TutorialWaitForCaseState.checkState(state_1, _snap))
			{
				return true;
			}
			if(TutorialWaitForCaseState.checkState(state_2, _snap))
			{
				return true;
			}
			return false;
		}
	}
}
