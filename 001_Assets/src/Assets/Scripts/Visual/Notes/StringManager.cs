/*
 * Runs the notes-board string tool. While it is held, a preview string (base_string) follows the
 * tool position, and each left click snaps to a pin within string_snap_distance or creates one,
 * finishes the string in progress and starts a new one from that pin. current_string holds the one
 * string being drawn. placed_strings holds the finished strings that stopConnecting agreed to
 * keep, and each string gets removeFromList so it can drop itself from that list. colour_index is
 * shared by the preview and the current string, and is changed by input actions, the colour wheel
 * or the checkColourChange coroutine. setUpFromSave rebuilds strings from the case notes using
 * remapped pin indices.
 */
using System.Collections;
using System.Collections.Generic;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Visual
{
    public class StringManager : NotesToolManager, IPointerUpHandler, IPointerDownHandler
    {
        [Header("String References")]
        [SerializeField]
        private PinsController pins_controller = null;

        [SerializeField]
        private PenManager pen_manager = null;

        [SerializeField]
        private RubberManager rubber_manager = null;

        [SerializeField]
        private ConnectionString base_string = null;

        [SerializeField]
        private Image colour_indicator = null;

        [SerializeField]
        private ColourWheel colour_wheel = null;

        [SerializeField]
        private RectTransform strings_parent = null;

        [SerializeField]
        private RectTransform selected_parent = null;

        [SerializeField]
        private RectTransform unselected_parent = null;

        [SerializeField]
        private ConnectionString connection_string_standard = null;

        [SerializeField]
        private ConnectionStringVerlet connection_string_verlet = null;
        
        /// <summary>
        /// Picks which of the two string prefabs every Instantiate call in this class uses, for
        /// drawn and loaded strings alike.
        /// </summary>
        [Header("Prefabs")]
        [SerializeField]
        private bool use_verlet_string = true;

        // Settings
        [Header("Settings")]
        [SerializeField]
        private float string_snap_distance = 50f;

        [SerializeField]
        private Vector3 unselected_position = Vector3.zero;

        /// <summary>
        /// Palette indexed by colour_index; every index change wraps by its Count, and saved
        /// strings store an index into it.
        /// </summary>
        [SerializeField]
        private List<Color> colours = null;

        // State
        private int colour_index = 0;

        /// <summary>
        /// Empty whenever no string is being drawn; both start methods refuse to start while it
        /// holds a value, so every path that finishes a string resets it.
        /// </summary>
        private Maybe<ConnectionStringBase> current_string = new Maybe<ConnectionStringBase>();

        /// <summary>
        /// The strings searched by getCutableString and destroyed by clearAll.
        /// </summary>
        private List<ConnectionStringBase> placed_strings = new List<ConnectionStringBase>();
        private CoroutineRunner string_colour_runner = null;

        protected override Vector3 starting_tool_position => Vector3.zero;
        protected override Vector2 tool_offset => new Vector2(0, 0);

        protected override void Awake()
        {
            base.Awake();
            string_colour_runner = new CoroutineRunner(this);
            // The preview string is set up and coloured with index 0 before the tool is ever
            // selected.
            base_string.setUp(true);
            base_string.setStringColour(colour_index, colours[colour_index]);
        }

        /// <summary>
        /// Keeps the tools mutually exclusive: this tool can only be picked up while neither it,
        /// the pen nor the rubber is held.
        /// </summary>
        protected override bool canSelect()
        {
            return !tool_selected && // this tool is not selected
                   !pen_manager.tool_selected && // the pen is not selected
                   !rubber_manager.tool_selected; // the rubber is not selected
        }

        public override void selectPen()
        {
            // startStringFromPin calls this too, so when the tool is already held it returns here
            // and the caller carries on regardless.
            if (!canSelect()) { return; }
            tool_selected = true;
            onToolSelect();
            
            tool_follow_runner.run(followMouse());
            if (SettingsHandler.display_tooltips)
                active_tooltip.setUpAndStart(player_input);
        }

        protected override void onToolSelect()
        {
            // Hooks the preview to the live tool position so it can snap to pins within
            // string_snap_distance, then recolours it in case colour_index was set from outside,
            // as startStringFromPin does.
            base_string.baseConnecting(pins_controller, getToolPosition, string_snap_distance);
            base_string.setStringColour(colour_index, colours[colour_index]);
            
            string_colour_runner.run(checkColourChange());
            transform.SetParent(selected_parent);
        }

        public override void deselectPen()
        {
            // An in-progress string is closed with no end pin before the tool is released; with no
            // current string this returns at once.
            stopString(new Maybe<DragPin>());
            
			tool_selected = false;
			tool_follow_runner.stop();
            if (tooltip.is_some)
            {
                tooltip.value.fadeAndDestroy();
                tooltip = new Maybe<TemporaryToolTip>();
            }

            onToolDeselect();
        }
        
        protected override void onToolDeselect()
        {
            colour_wheel.stopMousePosCheckAndClose();        
            base_string.stopFollowingMouse();
            transform.SetParent(unselected_parent);
            transform.localPosition = unselected_position;
        }

        public void onColourSelectStart()
        {
            colour_wheel.startMousePosCheck();
            // The wheel calls changeColour with the picked colour and opens at the tool's
            // position.
            colour_wheel.setColoursAndOpen(colours, transform.position, c => changeColour(c), false, false);
        }

        public void changePenColourLeft(UnityEngine.InputSystem.InputAction.CallbackContext _context)
        {
            if (_context.performed && tool_selected)
            {
                // loop around with the + colours.Count
                colour_index += colours.Count - 1;
                // Adding Count - 1 instead of subtracting 1 keeps the value non-negative before
                // the modulo, because C# % keeps the sign of the left operand: with 5 colours,
                // index 0 becomes 4 and 4 % 5 = 4.
                colour_index %= colours.Count;
                if (current_string.is_some)
                {
                    current_string.value.setStringColour(colour_index, colours[colour_index]);
                }
                base_string.setStringColour(colour_index, colours[colour_index]);
            }
        }

        public void changePenColourRight(UnityEngine.InputSystem.InputAction.CallbackContext _context)
        {
            if (_context.performed && tool_selected)
            {
                // Steps forward and wraps: with 5 colours, index 4 becomes 5 % 5 = 0.
                colour_index = ++colour_index % colours.Count;
                if (current_string.is_some)
                {
                    current_string.value.setStringColour(colour_index, colours[colour_index]);
                }
                base_string.setStringColour(colour_index, colours[colour_index]);
            }
        }

        private IEnumerator checkColourChange()
        {
            // The base coroutine supplies a step that is added and wrapped: with 5 colours, index
            // 3 plus a step of 4 gives 7 % 5 = 2, and the new colour goes to the current string,
            // if any, and to the preview.
            return checkColourChange((_index) => {
                colour_index = (colour_index + _index) % colours.Count;
                if (current_string.is_some)
                {
                    current_string.value.setStringColour(colour_index, colours[colour_index]);
                }
                base_string.setStringColour(colour_index, colours[colour_index]);
            }, colours.Count);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // When the tool is not held, a click only picks it up and draws nothing.
            if (!tool_selected)
            {
                selectPen();
                return;
            }

            // left click
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                // A pin within string_snap_distance of the tool is reused; otherwise a new pin is
                // created there in the current colour.
                Maybe<DragPin> closest = pins_controller.getClosestPinWithinDist(getToolPosition(), string_snap_distance);
                bool added_pin = false;
                if (!closest.is_some)
                {
                    closest = pins_controller.addPinAtPosition(getToolPosition(), colours[colour_index]).maybe();
                    added_pin = true;
                }

                // Only a pin created by this click is handed to stopString; when an existing pin
                // was found, stopString gets an empty value and stopConnecting decides the
                // outcome. Either way a fresh string then starts on that pin, so successive clicks
                // chain strings, and the preview stops following the mouse while that string is
                // drawn.
                stopString(added_pin ? closest : new Maybe<DragPin>());
                startStringOnPin(closest.value);
                base_string.stopFollowingMouse();
            }
            // right click
            else if (eventData.button == PointerEventData.InputButton.Right)
            {
                deselectPen();
            }
            // middle mouse click
            else if (eventData.button == PointerEventData.InputButton.Middle)
            {
                // Closes the colour wheel that OnPointerDown opened with the same button.
                colour_wheel.stopMousePosCheckAndClose();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!tool_selected) return;

            if (eventData.button == PointerEventData.InputButton.Middle)
            {
                onColourSelectStart();
            }
        }

        /// <summary>
        /// Called to start a string from an already existing pin on the board. This snaps to the pin.
        /// </summary>
        public void startStringFromPin(DragPin _pin, int _colour_index)
        {
            // Set before selectPen so that onToolSelect paints the preview with this colour.
            colour_index = _colour_index;
            selectPen();
            base_string.stopFollowingMouse();
            startStringOnPin(_pin);
        }

        /// <summary>
        /// Starts a new string on the given pin
        /// </summary>
        private void startStringOnPin(DragPin _pin)
        {
            if (current_string.is_some)
            {
                Debug.LogError("Starting new string while old string is some???!");
                return;
            }

            // The string is parented under strings_parent; removeFromList is passed so a string
            // can later take itself out of placed_strings.
            current_string = Instantiate(use_verlet_string ? (ConnectionStringBase)connection_string_verlet : connection_string_standard,
                strings_parent).maybe();

            current_string.value.setStringColour(colour_index, colours[colour_index]);
            current_string.value.startConnectingMouse(_pin, pins_controller, getToolPosition, string_snap_distance, removeFromList);
        }

        /// <summary>
        /// Called to stop a string at a give pin on the board. This snaps to the pin.
        /// </summary>
        public void stopString(Maybe<DragPin> _closest)
        {
            // Nothing to finish when no string is being drawn, so repeated calls do nothing.
            if (!current_string.is_some) return;
            
            // stopConnecting reports whether the finished string should be kept; current_string is
            // cleared either way so the next string can start.
            bool add_to_list = current_string.value.stopConnecting(_closest);
            if (add_to_list)
            {
                placed_strings.Add(current_string.value);
            }
            current_string = new Maybe<ConnectionStringBase>();
        }

        /// <summary>
        /// Called to start a string from an already existing pin on the board. This snaps to the pin.
        /// </summary>
        public void startControllerStringFromPin(DragPin _pin, int _colour_index, System.Func<Vector2> _controller_position)
        {
            colour_index = _colour_index;
            selectPen();
            base_string.stopFollowingMouse();
            startControllerStringOnPin(_pin, _controller_position);
        }
        
        /// <summary>
        /// Same as startStringOnPin, except that the string end follows _controller_position rather
        /// than the tool position and no snap distance is passed.
        /// </summary>
        private void startControllerStringOnPin(DragPin _pin, System.Func<Vector2> _controller_position)
        {
            if (current_string.is_some)
            {
                Debug.LogError("Starting new string while old string is some???!");
                return;
            }

            current_string = Instantiate(use_verlet_string ? (ConnectionStringBase)connection_string_verlet : connection_string_standard,
                strings_parent).maybe();

            current_string.value.setStringColour(colour_index, colours[colour_index]);
            current_string.value.startConnectingController(_pin, pins_controller, _controller_position, removeFromList);
        }

        public void stopControllerString(Maybe<DragPin> _closest)
        {
            if (!current_string.is_some) return;

            // Ending on the pin the string started from destroys the string without detaching it
            // and does not record it; any other end goes through stopConnecting.
            bool add_to_list;
            // If we're on the same pin
            if (_closest.is_some && current_string.value.isStartingPin(_closest.value))
            {
                current_string.value.destroyStringWithoutDetachment();
                add_to_list = false;
            }
            else
            {
                add_to_list = current_string.value.stopConnecting(_closest);
            }
            if (add_to_list)
            {
                placed_strings.Add(current_string.value);
            }
            current_string = new Maybe<ConnectionStringBase>();
            // Controller drawing ends by releasing the tool; the stopString call inside
            // deselectPen finds current_string already empty.
            deselectPen();
        }

        public List<Color> getPossibleColours()
        {
            return colours;
        }

        public void changeColour(Color _colour)
        {
            // Takes the first entry equal to the colour; the wheel is opened with this same
            // colours list, so its colours map to an index here.
            colour_index = colours.FindIndex(0, (_clr) => _clr == _colour);
            if (current_string.is_some)
            {
                current_string.value.setStringColour(colour_index, colours[colour_index]);
            }
            base_string.setStringColour(colour_index, colours[colour_index]);
        }

        public Color getCurrentStringColour()
        {
            // With no string being drawn this returns the first colour in the list, not the colour
            // at colour_index.
            if (!current_string.is_some)
            {
                return colours[0];
            }

            return current_string.value.getStringColour();
        }

        public void setUpFromSave()
        {
            // Returns when there are no case notes or no saved strings.
            if (!GameHandler.State.case_notes.is_some) return;
            CaseNotes notes = GameHandler.State.getCaseNotes();
            if (notes.strings_data.is_empty) return;
            // indeces_map caches saved pin index to board pin so each pin is looked up once;
            // indeces maps a saved index to the pin_index now on the board.
            Dictionary<int, DragPin> indeces_map = new Dictionary<int, DragPin>();
            List<DragPin> board_pins = pins_controller.getAllPins();
            Dictionary<int, int> indeces = pins_controller.getRemappedIndeces();
            // The saved list is copied and the notes' string data is replaced with an empty save
            // before rebuilding, so the loop walks the copy and not the replaced data.
            List<Save.StringSaveData> all_strings = notes.strings_data.strings_data.copy();
            notes.strings_data = new Save.StringSave();
            foreach (Save.StringSaveData string_save in all_strings)
            {
                // Each string is rebuilt inside its own try, so a saved index missing from indeces
                // or an out-of-range colour only logs that string, and the rest still load.
                try
                {
                    DragPin start = indeces_map.getOrCreate(string_save.pin_connection.Item1,
                        () => board_pins.Find(_p => _p.pin_index == indeces[string_save.pin_connection.Item1]));
                    DragPin end = indeces_map.getOrCreate(string_save.pin_connection.Item2,
                        () => board_pins.Find(_p => _p.pin_index == indeces[string_save.pin_connection.Item2]));
                    ConnectionStringBase setup_string = Instantiate(use_verlet_string ? (ConnectionStringBase)connection_string_verlet : connection_string_standard, strings_parent);
                    // Both ends are fixed from the save with the saved colour index, and
                    // removeFromList is passed just as it is for drawn strings.
                    setup_string.setUpFromSave(start, end, colours[string_save.colour], string_save.colour, this.removeFromList);
                    placed_strings.add(setup_string);
                }
                catch (System.Exception e)
                {
                    Debug.LogError($"Could not put string from save! Error:\n{e}");
                }
                
            }
        }

        public void refreshList()
        {
            // Drops null entries from the list.
            placed_strings = placed_strings.removeNull();
        }

        public void removeFromList(ConnectionStringBase _string)
        {
            placed_strings.Remove(_string);
        }

        public Maybe<ConnectionStringBase> getCutableString(Vector2 _position, float _cut_dist)
        {
            // Keeps the nearest string strictly closer than _cut_dist: with a cut distance of 20
            // and strings at 30, 12 and 8, the result is the one at 8. An empty result means no
            // string is in reach.
            Maybe<ConnectionStringBase> cutable = new Maybe<ConnectionStringBase>();
            float dist = _cut_dist;
            foreach (ConnectionStringBase s in placed_strings)
            {
                float temp_dist = s.getDistanceFromPoint(_position);
                if (temp_dist < dist)
                {
                    dist = temp_dist;
                    cutable = s.maybe();
                }
            }

            return cutable;
        }

        public void clearAll()
        {
            // Strings are destroyed without detachment, the list is replaced, and the saved string
            // data in the case notes is emptied too.
            placed_strings.ForEach((_s) => _s.destroyStringWithoutDetachment());
            placed_strings = new List<ConnectionStringBase>();
            GameHandler.State.getCaseNotes().strings_data.strings_data = new List<Save.StringSaveData>();
        }
    }
}
