/*
 * Adds dock-specific controller support to the board manager. It registers the lever's handlers
 * for the space, south and west-trigger actions under one key and shows the lever's controller
 * prompt only while a gamepad is in use. It also links the lever and finish buttons into the
 * board's slot navigation.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.InputSystem;

using GaldeRex.UI;

namespace ControllerSupport {
    public class DockBoardControllerSupportManager : BoardControllerSupportManager {
        [Header("Dock References")]
        [SerializeField]
        private LeverHandle lever = null;
        [SerializeField]
        private AdvancedButton lever_button = null;
        [SerializeField]
        private AdvancedButton finish_button = null;
        [SerializeField]
        private GameObject lever_controller_selector = null;

        public override void setControllerSupportReferences(CaseControllerSupportHandler _controller_support_handler) {
            base.setControllerSupportReferences(_controller_support_handler);

            _controller_support_handler.addActionCallback(ControllerActions.K_SPACE, "docks_lever", lever.onSpaceButton);
            _controller_support_handler.addActionCallback(ControllerActions.SOUTH, "docks_lever", lever.onSouthButton);
            _controller_support_handler.addActionCallback(ControllerActions.TRIGGER_WEST, "docks_lever", lever.onShoulder);
            _controller_support_handler.addDeviceChangeCallback("lever_controller_image", delegate (PlayerInput _p) { lever_controller_selector.SetActive(_p.isUsingGamepad()); });
            // Sets the prompt for the current device at registration; the registered callback
            // updates it on later device changes.
            lever_controller_selector.SetActive(GameHandler.instance.using_gamepad);
        }

        // Need to assign navigation for the lever.
        public override void setUp(Visual.BoardVisualManager _board_manager) {
            // Every slot in column x == 0 navigates left to the lever button. Both buttons
            // navigate right to slot (0, 0), so empty_slots must contain that key or the indexer
            // throws.
            _board_manager.empty_slots.Where(delegate (KeyValuePair<Vector2Int, Visual.EmptySlot> _s) { return _s.Key.x == 0; }).ToList().ForEach(delegate (KeyValuePair<Vector2Int, Visual.EmptySlot> _s) { _s.Value.setUpLeftNavigation(lever_button); });
            lever_button.addRightSelectable(_board_manager.empty_slots[new Vector2Int(0, 0)].getSelectable());
            finish_button.addRightSelectable(_board_manager.empty_slots[new Vector2Int(0, 0)].getSelectable());
        }
    }
}
