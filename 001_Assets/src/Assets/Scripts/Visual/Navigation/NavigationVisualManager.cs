/*
 * Runs navigation mode on the board. While it is on, empty-slot hover, unhover and click are
 * routed here: hovering a slot shows its fuel estimate and clicking moves the boat. setUp must run
 * first, because it stores the move callback, the cost estimator and the boat position, and it
 * creates the runners that switchStates uses. renew keeps the stored position and the marker in
 * step after the boat moves. switchStates swaps input between navigation_board and board_group,
 * fades the navigation board in or out, and switches the marker between its active and idle
 * animations.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;
using GaldeRex.Maybe;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Visual
{
    public class NavigationVisualManager : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private CanvasGroup navigation_board;
        [SerializeField] private RectTransform board_boat_marker;
        [SerializeField] private NavigationVisualHelper navigation_helper;
        [SerializeField] private CanvasGroup board_group;
        [SerializeField] private BoardVisualManager board_manager;
        [SerializeField] private LeverHandle handle;
        [SerializeField] private BoatMarkerVisualManager boat_marker;

        /// <summary>
        /// Offset handed to the boat marker in setUp, together with the board's position lookup.
        /// </summary>
        [SerializeField] private Vector2 board_boat_offset = new Vector2(200f, 100f);

        private Action<Vector2Int> move_boat;

        private CoroutineRunner group_runner;
        private CoroutineRunner mini_boat_runner;

        private bool navigating = false;

        private Vector2Int boat_position;

        /// <summary>
        /// Called as (from, to) with grid positions; the result is shown in the tooltip as the fuel
        /// cost.
        /// </summary>
        private Func<Vector2Int, Vector2Int, int> estimate_cost;

        private ControllerSupport.CaseControllerSupportHandler controller_support_handler;

        public RectTransform getLeverTransformForTutorial() => handle.transform as RectTransform;

        public void setUp(DocksBoat _boat, Action<Vector2Int> _move_boat, ControllerSupport.CaseControllerSupportHandler _controller_support, AbilityVisualManager _ab_manager)
        {
            controller_support_handler = _controller_support;

            board_group.putOn(true);

            transform.SetParent(board_manager.transform);

            move_boat = _move_boat;

            handle.setUp(_ab_manager);

            navigating = false;
            boat_position = _boat.position;
            estimate_cost = _boat.estimateFuelCostToPosition;

            boat_marker.setUp(board_manager.getTruePosition, _boat.position, board_boat_offset);

            group_runner = new CoroutineRunner(this);
            mini_boat_runner = new CoroutineRunner(this);
        }

        public void renew(DocksBoat _boat)
        {
            boat_position = _boat.position;
            boat_marker.moveBoat(_boat.position);
        }

        public void switchStates(bool _state)
        {
            Debug.Log($"SET STATE: {_state} ({navigating})");
            // A call with the current state does nothing, so the override is not installed twice
            // and the fade is not restarted.
            if (_state == navigating) return;

            navigating = _state;

            if (navigating)
            {
                // Routes empty-slot events to hover, unhover and click below; leaving navigation
                // must undo this with resetEmptySlotCallbackOverride.
                board_manager.overrideEmptySlotCallback(hover, unhover, click);

                Maybe<EmptySlot> possible_slot = board_manager.findAlreadyHoveringSlot();

                // The gamepad's selected slot takes priority over a slot already under the
                // pointer. Either way the estimate shows at once, without waiting for a new hover
                // event.
                if (GameHandler.instance.using_gamepad && controller_support_handler.selected_slot.is_some)
                {
                    hover(controller_support_handler.selected_slot.value, controller_support_handler.selected_slot.value.grid_pos);
                }
                else if (possible_slot.is_some)
                {
                    hover(possible_slot.value, possible_slot.value.grid_pos);
                }


                swapGroups(navigation_board, board_group);
                group_runner.run(navigation_board.fade(1f, 0.35f, CoroutineExtensions.easeInOutFunc));

                boat_marker.startActiveAnimation();
            }
            else
            {
                board_manager.resetEmptySlotCallbackOverride();

                swapGroups(board_group, navigation_board);

                // The tooltip is closed here because hover events no longer route to it after the
                // override is reset.
                navigation_helper.forceCloseAndReset();

                group_runner.run(navigation_board.fade(0f, 0.35f, CoroutineExtensions.easeInOutFunc));

                boat_marker.startIdleAnimation();
            }
        }

        /// <summary>
        /// Only interactable and blocksRaycasts change; alpha is left to the fade coroutine in
        /// switchStates.
        /// </summary>
        private void swapGroups(CanvasGroup _group_in, CanvasGroup _group_out)
        {            
            _group_out.interactable = false;
            _group_out.blocksRaycasts = false;

            _group_in.interactable = true;
            _group_in.blocksRaycasts = true;
        }

        #region callbacks

        private void hover(EmptySlot _slot, Vector2Int _position)
        {
            // Hovering the boat's own slot shows nothing, since there is no move to price.
            if (_position == boat_position) return;

            // The tooltip is placed at the slot's board position from getTruePosition and priced
            // from the stored boat_position.
            navigation_helper.checkDestination(_slot, board_manager.getTruePosition(_position), estimate_cost(boat_position, _position));
        }

        private void unhover(EmptySlot _slot, Vector2Int _position)
        {
            navigation_helper.tryClose(_slot);
        }

        private void click(EmptySlot _slot, Vector2Int _position)
        {
            // boat_position is not changed here; it is updated only when renew is called with the
            // moved boat.
            move_boat(_position);

            handle.putHandleOff();
        }

        #endregion
    }
}
