/*
 * Routes gamepad input on the case board to the board slot or suspect that currently has UI focus,
 * and moves a highlight image to follow the focused slot. setReferences supplies the canvas group,
 * highlight image and tool managers, and setUpBackupSelection supplies a fallback slot. Slot and
 * suspect selection events fill the two Maybe fields that the button handlers read. A device
 * switch fades the support group in or out and, when nothing is focused and no listed menu is
 * open, focuses the fallback slot, deferring that until a fallback exists. Every handler except
 * onEscape can forward its event to checkSceneActions.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using TMPro;

using GaldeRex.Coroutines;
using GaldeRex.Menus;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Unity;

namespace ControllerSupport {
    public class CaseControllerSupportHandler : AdvancedInputHandler {
        /// <summary>
        /// Cleared by onSlotDeselect only when the deselected slot is the one stored, so a late
        /// deselect from an earlier slot cannot wipe a newer selection.
        /// </summary>
        public Maybe<Visual.EmptySlot> selected_slot { get; private set; } = new Maybe<Visual.EmptySlot>();
        public Maybe<Visual.SuspectVisual> selected_suspect { get; private set; } = new Maybe<Visual.SuspectVisual>();
        /// <summary>
        /// Holds a focus request made by trySelectBackup before any fallback slot existed;
        /// setUpBackupSelection runs it once outside the tutorial and discards it inside the
        /// tutorial.
        /// </summary>
        private Maybe<System.Action<Visual.EmptySlot>> select_backup_asap = new Maybe<System.Action<Visual.EmptySlot>>();

        public bool something_selected { get { return selected_slot.is_some || selected_suspect.is_some; } }
        /// <summary>
        /// Auto-focus is wanted only when neither a slot nor a suspect is focused and every menu in
        /// scene_menus is closed.
        /// </summary>
        public bool wants_selection { get { return !something_selected && !scene_menus.Exists((BasicMenuController _m) => { return _m.is_open; }); } }

        [Header("References")]
        [SerializeField]
        private CaseHandler case_handler = null;
        [SerializeField]
        private Visual.AbilityVisualManager ability_manager = null;
        [SerializeField]
        private List<BasicMenuController> scene_menus = null;

        // Reference does not need to be assigned on inspector, it is used to update the correct controller support handler for the correct prefab.
        private CanvasGroup support_group = null;
        private Image role_selectioner = null;
        private Visual.PinsController pins_controller = null;
        private Visual.PenManager pen_manager = null;
        private RubberManager rubber_manager = null;
        private Visual.StringManager string_manager = null;
        private ColourWheel colour_wheel = null;

        /// <summary>
        /// Fallback slot focused when nothing else is; stays null until setUpBackupSelection is
        /// called.
        /// </summary>
        private Visual.EmptySlot backup_selection = null;
        /// <summary>
        /// Remembers the grid position last used for the string's free end, so
        /// getStringControllerPosition still has a position after focus leaves every slot.
        /// </summary>
        private Vector2Int last_string_controller_pos = Vector2Int.zero;

        /// <summary>
        /// Each animated target gets its own runner, so a fade on the highlight and a move of the
        /// highlight can run side by side.
        /// </summary>
        private CoroutineRunner group_fade_runner = null;
        private CoroutineRunner selectioner_fade_runner = null;
        private CoroutineRunner selectioner_move_runner = null;
        private CoroutineRunner wait_for_deselection = null;

        /// <summary>
        /// onChangeToGamepad and onChangeToKBM test group_fade_runner for null, so they do nothing
        /// until this has run.
        /// </summary>
        protected override void Awake() {
            base.Awake();

            group_fade_runner = new CoroutineRunner(this);
            selectioner_fade_runner = new CoroutineRunner(this);
            selectioner_move_runner = new CoroutineRunner(this);
            wait_for_deselection = new CoroutineRunner(this);
        }

        public void setReferences(
            CanvasGroup _group, Image _selectioner,
            Visual.PinsController _pins, Visual.PenManager _pen, RubberManager _rubber,
            Visual.StringManager _string, ColourWheel _wheel
        ) {
            support_group = _group;
            role_selectioner = _selectioner;
            pins_controller = _pins;
            pen_manager = _pen;
            rubber_manager = _rubber;
            string_manager = _string;
            colour_wheel = _wheel;
        }

        public Selectable getBackupSelectable() { return backup_selection.getSelectable(); }

        /// <summary>
        /// Scales only x and y; z stays at 1.
        /// </summary>
        public void scaleSelectioner(float _scale) { role_selectioner.transform.localScale = new Vector3(_scale, _scale, 1.0f); }

        /// <summary>
        /// Acts only while a gamepad is in use: fades the support group to full opacity over 0.5
        /// seconds and focuses the fallback slot if a selection is wanted.
        /// </summary>
        public void checkSelection() {
            if (GameHandler.instance.using_gamepad) {
                group_fade_runner.run(CoroutineLibrary.fade(support_group, 1.0f, 0.5f, CoroutineExtensions.easeInOutFunc));
                if (wants_selection) { backup_selection.forceSelect(); }
            }
        }

        /// <summary>
        /// In the tutorial any pending request is dropped, the group fade is stopped and the group
        /// is hidden at once, and the case handler chooses the focus. Otherwise a pending request
        /// runs against the new slot and is then cleared so it fires only once.
        /// </summary>
        public void setUpBackupSelection(Visual.EmptySlot _slot) {
            backup_selection = _slot;
            if (case_handler.in_tutorial) {
                select_backup_asap = new Maybe<System.Action<Visual.EmptySlot>>();
                group_fade_runner.stop();
                support_group.alpha = 0.0f;
                case_handler.forceTutorialSelect();
            } else if (select_backup_asap.is_some) {
                select_backup_asap.value(backup_selection);
                select_backup_asap = new Maybe<System.Action<Visual.EmptySlot>>();
            }
        }

        /// <summary>
        /// Example: if the device switches to a gamepad before the board has built its slots, the
        /// focus action is stored and then run by setUpBackupSelection.
        /// </summary>
        private void trySelectBackup(System.Action<Visual.EmptySlot> _select_func) {
            if (backup_selection == null) { select_backup_asap = _select_func.maybe(); } else { _select_func(backup_selection); }
        }

        /// <summary>
        /// Tries in order: refuse during the tutorial, let the base handler pick something, then
        /// fall back to the backup slot; false only when all three give nothing.
        /// </summary>
        public override bool trySelectSomething() {
            if (case_handler.in_tutorial) { return false; }
            else if (base.trySelectSomething()) { return true; } else if (backup_selection != null) { backup_selection.forceSelect(); return true; }
            return false;
        }

        /// <summary>
        /// Outside the tutorial the group fades in and the fallback slot is focused, or queued if
        /// none exists yet; in the tutorial the group fades out and the case handler picks the
        /// focus.
        /// </summary>
        protected override void onChangeToGamepad(PlayerInput _input) {
            base.onChangeToGamepad(_input);

            if (group_fade_runner != null && support_group != null) {
                if (!case_handler.in_tutorial) {
                    group_fade_runner.run(CoroutineLibrary.fade(support_group, 1.0f, 0.5f, CoroutineExtensions.easeInOutFunc));
                    if (wants_selection) { trySelectBackup(delegate (Visual.EmptySlot _b) { _b.forceSelect(); }); }
                } else {
                    group_fade_runner.run(CoroutineLibrary.fade(support_group, 0.0f, 0.5f, CoroutineExtensions.easeInOutFunc));
                    if (wants_selection) { case_handler.forceTutorialSelect(); }
                }
            }
        }
        /// <summary>
        /// Hides the support group whenever keyboard and mouse take over, tutorial or not.
        /// </summary>
        protected override void onChangeToKBM(PlayerInput _input) {
            base.onChangeToKBM(_input);

            if (group_fade_runner != null) {
                group_fade_runner.run(CoroutineLibrary.fade(support_group, 0.0f, 0.5f, CoroutineExtensions.easeInOutFunc));
            }
        }

        /// <summary>
        /// Slides the highlight to the slot over 0.15 seconds. It restarts the fade-in only when a
        /// fade is running or the highlight is not fully opaque, so an already visible highlight is
        /// left untouched.
        /// </summary>
        public void onSlotSelect(Visual.EmptySlot _slot) {
            selected_slot = _slot.maybe();
            selectioner_move_runner.run(CoroutineLibrary.moveTransformGlobal(role_selectioner.transform, _slot.transform.position, 0.15f, CoroutineExtensions.easeInOutFunc));
            if (selectioner_fade_runner.is_running || role_selectioner.color.a != 1.0f) {
                selectioner_fade_runner.run(CoroutineLibrary.fade(role_selectioner, 1.0f, 0.15f, CoroutineExtensions.easeInOutFunc));
            }
        }

        /// <summary>
        /// Ignores deselects from any slot other than the stored one, so moving focus between slots
        /// does not hide the highlight.
        /// </summary>
        public void onSlotDeselect(Visual.EmptySlot _slot) {
            if (selected_slot.is_some && selected_slot.value == _slot) {
                selected_slot = new Maybe<Visual.EmptySlot>();
                selectioner_fade_runner.run(CoroutineLibrary.fade(role_selectioner, 0.0f, 0.15f, CoroutineExtensions.easeInOutFunc));
            }
        }

        /// <summary>
        /// Suspects do not use the slot highlight, so it is faded out, but only if it is at least
        /// partly visible.
        /// </summary>
        public void onSelectSuspect(Visual.SuspectVisual _suspect) {
            selected_suspect = _suspect.maybe();
            wait_for_deselection.stop();
            if (role_selectioner.color.a > 0.0f) {
                selectioner_fade_runner.run(CoroutineLibrary.fade(role_selectioner, 0.0f, 0.15f, CoroutineExtensions.easeInOutFunc));
            }
        }
        public void onDeselectSuspect(Visual.SuspectVisual _suspect) {
            if (selected_suspect.is_some && selected_suspect.value == _suspect) { selected_suspect = new Maybe<Visual.SuspectVisual>(); }
        }

        /// <summary>
        /// The started phase is ignored. The slot receives true when the press is performed and
        /// false on release.
        /// </summary>
        protected override void onSouthButton(InputAction.CallbackContext _context) {
            if (!_context.performed && !_context.canceled) { return; }
            
            if (selected_slot.is_some) { selected_slot.value.onControllerSouth(_context.performed && !_context.canceled); }

            if (selected_suspect.is_some) { selected_suspect.value.openCodexOfRole(); }

            checkSceneActions(ControllerActions.SOUTH, _context);
        }
        /// <summary>
        /// Acts only on release. An active pen, rubber or ability selection is cancelled first, in
        /// that priority, and then the press ends there without reaching scene actions.
        /// </summary>
        protected override void onEastButton(InputAction.CallbackContext _context) {
            if (!_context.canceled) { return; }

            if (pen_manager.tool_selected) { pen_manager.deselectPen(); return; } else if (rubber_manager.tool_selected) { rubber_manager.deselectPen(); return; } else if (ability_manager.using_ability) { ability_manager.cancelSelection(); return; }

            checkSceneActions(ControllerActions.EAST, _context);
        }
        /// <summary>
        /// The focused slot gets every phase, with true only when performed; the cross-out on a
        /// focused suspect toggles on release.
        /// </summary>
        protected override void onWestButton(InputAction.CallbackContext _context) {
            if (selected_slot.is_some) { selected_slot.value.onControllerWest(_context.performed && !_context.canceled); }
            else if (selected_suspect.is_some && _context.canceled) {
                pen_manager.toggleSuspectCross(selected_suspect.value, Visual.ControllerSuspectLineTypes.CROSS_OUT);
            }

            checkSceneActions(ControllerActions.WEST, _context);
        }
        /// <summary>
        /// Scene actions see every phase, but the pin toggle or suspect checkmark happens only on
        /// release.
        /// </summary>
        protected override void onNorthButton(InputAction.CallbackContext _context) {
            checkSceneActions(ControllerActions.NORTH, _context);
            if(!_context.canceled) { return; }
            
            if (selected_slot.is_some) { pins_controller.togglePinAtPosition(selected_slot.value.grid_pos); }
            else if (selected_suspect.is_some) { pen_manager.toggleSuspectCross(selected_suspect.value, Visual.ControllerSuspectLineTypes.CHECKMARK); }
        }

        /// <summary>
        /// On release, steps the focused slot's pin colour back by one.
        /// </summary>
        protected override void onWestShoulder(InputAction.CallbackContext _context) {
            checkSceneActions(ControllerActions.SHOULDER_WEST, _context);
            if (!_context.canceled) { return; }
            
            if (selected_slot.is_some) { pins_controller.tryChangeColour(selected_slot.value.grid_pos, -1); }
        }
        /// <summary>
        /// On release, steps the focused slot's pin colour forward by one.
        /// </summary>
        protected override void onEastShoulder(InputAction.CallbackContext _context) {
            checkSceneActions(ControllerActions.SHOULDER_EAST, _context);
            if (!_context.canceled) { return; }
            
            if (selected_slot.is_some) { pins_controller.tryChangeColour(selected_slot.value.grid_pos, 1); }
        }

        protected override void onWestTrigger(InputAction.CallbackContext _context) {
            checkSceneActions(ControllerActions.TRIGGER_WEST, _context);
        }
        /// <summary>
        /// Holding the trigger draws a string. On press it starts from the pin in the focused slot,
        /// doing nothing if that slot is empty. On release with the string tool active it ends on
        /// that slot's pin, adding a pin in the current string colour if the slot is empty, or ends
        /// with no pin when no slot is focused.
        /// </summary>
        protected override void onEastTrigger(InputAction.CallbackContext _context) {
            checkSceneActions(ControllerActions.TRIGGER_EAST, _context);

            if (_context.performed) {
                if (selected_slot.is_some) {
                    Maybe<Visual.DragPin> pin_in_slot = pins_controller.getPinAtBoardPos(selected_slot.value.grid_pos);
                    if (!pin_in_slot.is_some) { return; }
                    string_manager.startControllerStringFromPin(pin_in_slot.value, pin_in_slot.value.getColourIndex(), getStringControllerPosition);
                }
            } else if (string_manager.tool_selected && _context.canceled) {
                if (!selected_slot.is_some) { string_manager.stopControllerString(new Maybe<Visual.DragPin>()); return; }
                Maybe<Visual.DragPin> pin_in_slot = pins_controller.getPinAtBoardPos(selected_slot.value.grid_pos);
                if (!pin_in_slot.is_some) {
                    pins_controller.addPinAtBoardPosition(selected_slot.value.grid_pos, string_manager.getCurrentStringColour());
                    pin_in_slot = pins_controller.getPinAtBoardPos(selected_slot.value.grid_pos);
                }
                string_manager.stopControllerString(pin_in_slot);
            }
        }
        /// <summary>
        /// Handed to the string manager as a callback, so the free end follows focus while the
        /// trigger is held. With no focused slot it reuses the last recorded grid position.
        /// </summary>
        protected Vector2 getStringControllerPosition() {
            if (selected_slot.is_some) {
                last_string_controller_pos = selected_slot.value.grid_pos;
                return new Vector2(3840, 2160).getPositionToUI(pins_controller.getEstimatedPinScreenPosition(selected_slot.value.grid_pos));
            } else {
                return new Vector2(3840, 2160).getPositionToUI(pins_controller.getEstimatedPinScreenPosition(last_string_controller_pos));
            }
        }

        /// <summary>
        /// Works only with a slot focused. With the string tool active the stick picks the string
        /// colour. Otherwise it recolours an existing pin, and an empty slot gets no wheel.
        /// </summary>
        protected override void onRightJoystick(InputAction.CallbackContext _context) {
            if (!selected_slot.is_some) { return; }

            if (string_manager.tool_selected) {
                controllerColourWheel(_context, string_manager.getPossibleColours(), pins_controller.getEstimatedPinWorldPosition(selected_slot.value.grid_pos), string_manager.changeColour);
            } else if (pins_controller.hasPinAtPosition(selected_slot.value.grid_pos)) {
                controllerColourWheel(_context, pins_controller.getPossibleColours(), pins_controller.getPinWorldPosition(selected_slot.value.grid_pos), delegate (Color _c) { pins_controller.tryChangeColour(selected_slot.value.grid_pos, _c); });
            }

            checkSceneActions(ControllerActions.RIGHT_JOYSTICK, _context);
        }
        /// <summary>
        /// The first accepted stick value opens a closed wheel at the given position with the given
        /// colours and callback. Later accepted values leave the open wheel alone, and any rejected
        /// value closes it.
        /// </summary>
        protected void controllerColourWheel(InputAction.CallbackContext _context, List<Color> _colours, Vector2 _position, System.Action<Color> _callback) {
            Vector2 data = _context.ReadValue<Vector2>();
            bool success = colour_wheel.checkController(data);
            if (success && colour_wheel.is_closed) { colour_wheel.setColoursAndOpen(_colours, _position, _callback, true, false); }
            else if (!success) { colour_wheel.closeMenu(); }
        }

        /// <summary>
        /// On release, tells the focused slot, then passes the event to scene actions.
        /// </summary>
        protected override void onSelectButton(InputAction.CallbackContext _context) {
            if (!_context.canceled) { return; }
            
            if (selected_slot.is_some) { selected_slot.value.onControllerLeftStart(); }

            checkSceneActions(ControllerActions.SELECT, _context);
        }

        /// <summary>
        /// On release, cancels an active ability selection if there is one; only otherwise does it
        /// open the pause menu, with an empty callback.
        /// </summary>
        protected override void onEscape(InputAction.CallbackContext _context) {
            if (!_context.canceled) { return; }

            if (ability_manager.using_ability) { ability_manager.cancelSelection(); return; }

            pause_menu.onStartButton(delegate { });
        }
    }
}
