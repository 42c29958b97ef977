/*
 * Routes note-tool input actions to the pin, pen, string and rubber tools once setUpToolReferences
 * has supplied them. Every handler drops input while the case end menu is open and visible. The
 * colour and scroll handlers also wait for set_up, while the toggle and pin handlers skip canceled
 * or not-yet-performed contexts and any moment a pin is being dragged. Selecting the pen or rubber
 * first deselects the other drawing tools.
 */
using GaldeRex.Extensions.Unity;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Visual
{
    /// <summary>
    /// Callback for the inputs from the notes tools.
    /// </summary>
    public class NoteToolsInputsCallback : MonoBehaviour
    {
        [SerializeField] private Canvas canvas;
        [SerializeField] private CaseEndVisualManager end_menu;

        private PinsController pins_controller;
        private PenManager pen_manager;
        private StringManager string_manager;
        private RubberManager rubber_manager;

        private bool set_up = false;

        public void setUpToolReferences(PinsController _pins, PenManager _pen, StringManager _string, RubberManager _rubber)
        {
            pins_controller = _pins;
            pen_manager = _pen;
            string_manager = _string;
            rubber_manager = _rubber;

            set_up = true;
        }

        public void onColourChangeRight(InputAction.CallbackContext _context)
        {
            if (!set_up) { return; }
            if (end_menu.is_open_and_visible) { return; }

            // The same context goes to all three tools, and each decides from it whether to change
            // colour.
            pins_controller.tryChangeColourRight(_context);
            pen_manager.changePenColourRight(_context);
            string_manager.changePenColourRight(_context);
        }

        public void onColourChangeLeft(InputAction.CallbackContext _context)
        {
            if (!set_up) { return; }
            if (end_menu.is_open_and_visible) { return; }

            pins_controller.tryChangeColourLeft(_context);
            pen_manager.changePenColourLeft(_context);
            string_manager.changePenColourLeft(_context);
        }

        public void onScrollWheel(InputAction.CallbackContext _context)
        {
            if (!set_up) { return; }
            if (end_menu.is_open_and_visible) { return; }

            // Scroll input reaches only the rubber.
            rubber_manager.onMouseScroll(_context);
        }

        public void togglePen(InputAction.CallbackContext _context)
        {
            if (_context.canceled || !_context.performed) { return; }
            if (end_menu.is_open_and_visible) { return; }

            if (pins_controller.dragging.is_some) { return; }

            // Pressing again while the pen is selected turns it off instead of reselecting it.
            if (pen_manager.tool_selected)
            {
                pen_manager.deselectPen();
                return;
            }

            // The rubber and string are put down first so they are not active alongside the pen.
            closeTools(rubber_manager, string_manager);

            pen_manager.selectPen();
        }

        public void toggleRubber(InputAction.CallbackContext _context)
        {
            if (_context.canceled || !_context.performed) { return; }
            if (end_menu.is_open_and_visible) { return; }

            if (pins_controller.dragging.is_some) { return; }

            // Mirrors togglePen: pressing again turns the rubber off, otherwise the pen and string
            // are put down before it is selected.
            if (rubber_manager.tool_selected)
            {
                rubber_manager.deselectPen();
                return;
            }

            closeTools(pen_manager, string_manager);

            rubber_manager.selectPen();
        }

        public void placePin(InputAction.CallbackContext _context)
        {
            if (_context.canceled || !_context.performed) { return; }
            if (end_menu.is_open_and_visible) { return; }

            if (pins_controller.dragging.is_some) { return; }

            // The pointer's screen position is converted into the canvas's UI space so it can be
            // compared with pin positions.
            Vector2 _position = canvas.getPositionToUI(Pointer.current.position.ReadValue());
            // A press within 45 units of an existing pin removes that pin; otherwise a new pin is
            // added there in the first available colour.
            var _maybe_pin = pins_controller.getClosestPinWithinDist(_position, 45f);
            if (_maybe_pin.is_some)
            {
                _maybe_pin.value.destroySelf();
                return;
            }

            pins_controller.addPinAtPosition(_position, pins_controller.getPossibleColours()[0]);
        }

        private void closeTools(params NotesToolManager[] _tools)
        {
            foreach (NotesToolManager _tool in _tools)
            { 
                // Only tools that are currently selected get deselected.
                if (_tool.tool_selected)
                {
                    _tool.deselectPen();
                }
            }
        }
    }
}
