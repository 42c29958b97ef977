/*
 * Manages pins on the board. Some are dragged out from a source and dropped anywhere; others are
 * snapped to board slots keyed by Vector2Int. pins_on_board holds every pin this controller made;
 * pins_on_set_board holds only slotted ones, and the onPinDestroy callback given to each pin
 * removes it from both. Most slot and colour changes rewrite GameHandler.State case-notes
 * pins_data and then call saveGame(false). On load, setUpFromSave recreates pins with fresh
 * indices and records old-to-new indices, which getRemappedIndeces exposes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Unity;
using GaldeRex.Input;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Visual.Drawing;

namespace Visual
{
    public class PinsController : DragInput
    {
        [Header("References")]
        [SerializeField] private RectTransform drag_pin_parent;
        [SerializeField] private RectTransform board_pins_parent;
        [SerializeField] private RubberManager rubber_manager;
        [SerializeField] private PenManager pen_manager;
        [SerializeField] private StringManager string_manager;
        [SerializeField] private BoardVisualManager board_manager;
        [SerializeField] private ColourWheel colour_wheel;

        [Header("Prefabs")]
        [SerializeField] private DragPin drag_pin_prefab;

        [Header("Settings")]
        [SerializeField] private Vector2 pin_starting_position;
        /// <summary>
        /// Added to the pointer position every frame while dragging, so the pin sits 20 units above
        /// the cursor.
        /// </summary>
        [SerializeField] private Vector2 pin_drag_offset = new Vector2(0, 20f);
        /// <summary>
        /// Passed to board_manager.getPinPositionOfSlot each time a slot's world position is worked
        /// out.
        /// </summary>
        [SerializeField] private Vector3 pin_offset = new Vector3(-0.25f, 0.35f, 0);
        [SerializeField] private List<Color> pin_colours;

        /// <summary>
        /// The pin that follows the pointer, or empty when no drag is in progress; only one at a
        /// time.
        /// </summary>
        public Maybe<DragPin> dragging = new Maybe<DragPin>();
        
        /// <summary>
        /// Kept in creation order with the oldest at index 0, which capPins relies on.
        /// </summary>
        private List<DragPin> pins_on_board = new List<DragPin>();
        private Dictionary<Vector2Int, DragPin> pins_on_set_board = new Dictionary<Vector2Int, DragPin>();
        /// <summary>
        /// Maps each saved pin index to the index given on load; resetRemappedIndeces sets it to
        /// null.
        /// </summary>
        private Dictionary<int, int> remapped_indeces = new Dictionary<int, int>();
        /// <summary>
        /// Starts at 1 and only ever increases, giving each pin made here its own index.
        /// </summary>
        private int pin_index = 1;

        private Canvas canvas;

        private CoroutineRunner drag_runner;
        private CoroutineRunner jiggle_runner;

        /// <summary>
        /// Hides the base Start. The runners are created here and must exist before jiggle or drag
        /// handling uses them.
        /// </summary>
        protected new void Start()
        {
            drag_runner = new CoroutineRunner(this);
            jiggle_runner = new CoroutineRunner(this);
        }

        public void setUpReferences(Canvas _canvas)
        {
            canvas = _canvas;
        }

        /// <summary>
        /// Returns early when there are no case notes or the pin save is empty. Otherwise each
        /// saved pin is rebuilt under board_pins_parent. If setFromSave reports a slot, the pin is
        /// also recorded there. Example: saved indices 4 and 9 with pin_index at 1 give the map
        /// {4:1, 9:2}, and pin_index ends at 3.
        /// </summary>
        public void setUpFromSave()
        {
            if (!GameHandler.State.case_notes.is_some) return;
            PinsSave pins_save = GameHandler.State.case_notes.value.pins_data;
            if (pins_save.is_empty) return;
            List<PinSaveData> new_save_pins = new List<PinSaveData>();
            foreach (PinSaveData save_pin in pins_save.pins_data)
            {
                var s_pin = Instantiate(drag_pin_prefab, board_pins_parent);
                s_pin.setup(this, pen_manager, rubber_manager, canvas, pin_colours, colour_wheel, pin_index, onPinDestroy, string_manager);
                if (s_pin.setFromSave(save_pin, _bp => board_manager.getPinPositionOfSlot(_bp, pin_offset), out var pos)) pins_on_set_board[pos] = s_pin;
                
                pins_on_board.Add(s_pin);
                
                remapped_indeces[save_pin.m_pin_index] = pin_index;
                ++pin_index;

                new_save_pins.Add(s_pin.getSaveData());
            }
            // The save is replaced with data read back from the new pins, so stored indices match
            // the remapped ones.
            GameHandler.State.case_notes.value.pins_data = new PinsSave(new_save_pins.copy());
        }

        public Dictionary<int, int> getRemappedIndeces() => remapped_indeces;

        public void resetRemappedIndeces() => remapped_indeces = null;

        public void jiggle(RectTransform _trans)
        {
            // Jiggling is skipped while a pin is held or the drag coroutine is still running.
            if (this.dragging.is_some || drag_runner.is_running) return;
            jiggle_runner.run(Jiggler.jiggle(_trans));
        }

        protected override void onDragStart(PointerEventData.InputButton _input)
        {
            // Only a left-button drag starts a pin, and only while neither the rubber nor the pen
            // is selected.
            if (_input != PointerEventData.InputButton.Left ||
                rubber_manager.tool_selected ||
                pen_manager.tool_selected) return;
            if (dragging.is_some)
            {
                Debug.LogError("Trying to drag pin when a pin is already being dragged?");
                return;
            }
            
            // Runs before the new pin exists, so the cap counts only pins already placed.
            capPins();
            
            var pin = Instantiate(drag_pin_prefab, drag_pin_parent);
            pin.setup(this, pen_manager, rubber_manager, canvas, pin_colours, colour_wheel, pin_index, onPinDestroy, string_manager);
            ++pin_index;
            pin.rect_trans.localPosition = pin_starting_position;
            // Starts with zero x/y scale and grows through scaleUpPin(1.1f).
            pin.rect_trans.localScale = new Vector3(0, 0, 1);
            pin.scaleUpPin(1.1f);

            dragging = pin.maybe();
            drag_runner.run(dragPin(pin));
        }

        /// <summary>
        /// At 100 or more pins, the oldest is removed and destroyed. From 100 pins, one removal
        /// leaves 99, and the drop brings the count back to 100.
        /// </summary>
        private void capPins()
        {
            if (pins_on_board.Count < 100) return;
            var pin = pins_on_board[0];
            pins_on_board.RemoveAt(0);
            pin.destroySelf();
        }

        protected override void onDragEnd(PointerEventData _event_data)
        {
            if (_event_data.button != PointerEventData.InputButton.Left) return;
            // The follow coroutine is stopped before positioning, so it cannot move the pin
            // afterwards.
            drag_runner.stop();
            if (!dragging.is_some) return;
            // Placed at the raw pointer position, without pin_drag_offset. The pin is not given a
            // slot and is not written to the save here.
            dragging.value.positionPin(getPositionForPin());
            pins_on_board.Add(dragging.value);
            dragging = new Maybe<DragPin>();
        }

        private IEnumerator dragPin(DragPin _pin)
        {
            // Eases to the pointer over 0.15 seconds, then follows it every frame until
            // drag_runner.stop ends the loop.
            yield return CoroutineLibrary.moveTransformToMovingTarget(_pin.transform, () => getPositionForPin(), .15f, CoroutineExtensions.easeInOutFunc);
            while (true)
            {
                _pin.transform.localPosition = getPositionForPin() + pin_drag_offset;
                yield return null;
            }
        }

        /// <summary>
        /// Converts the current pointer's screen position to canvas UI space.
        /// </summary>
        private Vector2 getPositionForPin() => canvas.getPositionToUI(Pointer.current.position.ReadValue());

        public void togglePinAtPosition(Vector2Int _position)
        {
            // An occupied slot loses its pin: the pin is removed from both collections and from
            // the save by pin_index, then the game is saved.
            if (pins_on_set_board.ContainsKey(_position))
            {
                var pin = pins_on_set_board[_position];
                pins_on_board.Remove(pin);
                pin.destroySelf();
                pins_on_set_board.Remove(_position);
                GameHandler.State.getCaseNotes().pins_data.removePin(pin.pin_index);
                GameHandler.instance.saveGame(false);
            }
            else
            {
                // makePin has already added the pin to pins_on_board.
                var pin = makePin();
                
                pin.setBoardPosition(_position);
                pin.rect_trans.localPosition = pin_starting_position;
                pin.rect_trans.localScale = new Vector3(0, 0, 1);
                pin.scaleUpPin();
                pin.setPlaced();
                
                // Moves from pin_starting_position to the slot's world position over 0.25 seconds
                // while scaleUpPin grows it.
                pin.rect_trans.moveTransformGlobal(board_manager.getPinPositionOfSlot(_position, pin_offset), .25f, CoroutineExtensions.easeInOutFunc).start(this);
                pins_on_set_board[_position] = pin;
                GameHandler.State.getCaseNotes().pins_data.addPin(pin.getSaveData());
                GameHandler.instance.saveGame(false);
            }
        }

        /// <summary>
        /// Creates a pin under drag_pin_parent, uses up one pin_index and adds the pin to
        /// pins_on_board. Slot recording and saving are left to the caller.
        /// </summary>
        private DragPin makePin()
        {
            var new_pin = Instantiate(drag_pin_prefab, drag_pin_parent);
            new_pin.setup(this, pen_manager, rubber_manager, canvas, pin_colours, colour_wheel, pin_index, onPinDestroy, string_manager);
            ++pin_index;
            pins_on_board.Add(new_pin);
            return new_pin;
        }

        public Maybe<DragPin> getPinAtBoardPos(Vector2Int _position)
            => pins_on_set_board.ContainsKey(_position) ? pins_on_set_board[_position].maybe() : new Maybe<DragPin>();

        public void tryChangeColour(Vector2Int _position, Color _colour)
        {
            if (!pins_on_set_board.ContainsKey(_position)) return;
            var pin = pins_on_set_board[_position];
            // A destroyed Unity object compares equal to null, so a destroyed pin still in the
            // dictionary is skipped here.
            if (pin == null) return;
            pin.changeColour(_colour);
            // Only the in-memory save entry is rewritten; saveGame is not called here.
            GameHandler.State.getCaseNotes().pins_data.resetPin(pin.pin_index, pin.getSaveData());
        }

        public void tryChangeColour(Vector2Int _position, int _direction)
        {
            if (!pins_on_set_board.ContainsKey(_position)) return;
            var pin = pins_on_set_board[_position];
            if (pin == null) return;
            pin.changeColour(_direction);
            GameHandler.State.getCaseNotes().pins_data.resetPin(pin.pin_index, pin.getSaveData());
            GameHandler.instance.saveGame(false);
        }

        public void clearAll()
        {
            foreach (var pin in pins_on_board)
            {
                // Pins that are already destroyed compare equal to null and are skipped.
                if (pin != null) Destroy(pin.gameObject);
            }
            pins_on_board.Clear();
            
            // Without case notes, only the visible pins are removed and nothing is saved.
            if (!GameHandler.State.case_notes.is_some) return;
            GameHandler.State.getCaseNotes().pins_data = new PinsSave(new List<PinSaveData>());
            GameHandler.instance.saveGame(false);
        }

        /// <summary>
        /// Each position is toggled, so a slot that already holds a pin loses it, and a position
        /// listed twice is added and then removed.
        /// </summary>
        public void addPinsOnBoard(List<Vector2Int> _board_positions) => _board_positions.ForEach(_p => togglePinAtPosition(_p));

        public DragPin addPinAtPosition(Vector2 _position, Color _colour)
        {
            // Makes a free pin at a local UI position; it is not entered in pins_on_set_board.
            var pin = makePin();
            pin.rect_trans.localScale = new Vector3(0, 0, 1);
            pin.rect_trans.localPosition = _position;
            pin.scaleUpPin();
            pin.changeColour(_colour, false);
            pin.setPlaced();
            
            GameHandler.State.getCaseNotes().pins_data.addPin(pin.getSaveData());
            GameHandler.instance.saveGame(false);
            return pin;
        }

        public DragPin addPinAtBoardPosition(Vector2Int _position, Color _colour)
        {
            var pin = makePin();            
            pin.setBoardPosition(_position);
            // Set directly to the slot's world position, with no move animation unlike
            // togglePinAtPosition.
            pin.rect_trans.position = board_manager.getPinPositionOfSlot(_position, pin_offset);
            pin.rect_trans.localScale = new Vector3(0, 0, 1);
            pin.scaleUpPin();
            pin.changeColour(_colour, false);
            pin.setPlaced();
            pins_on_set_board[_position] = pin;
            
            GameHandler.State.getCaseNotes().pins_data.addPin(pin.getSaveData());
            GameHandler.instance.saveGame(false);
            return pin;
        }

        public bool hasAnyPin() => pins_on_board.Count > 0;

        public List<DragPin> getAllPins() => pins_on_board;

        public Maybe<DragPin> getClosestPinWithinDist(Vector2 _pos, float _dist) => getClosestPinWithinDist(_pos, _dist, new Maybe<DragPin>());

        /// <summary>
        /// Scans every pin linearly using local positions. The test is strict, so a pin exactly
        /// _dist away is excluded. When _start_pin is given, only pins its canAttachString accepts
        /// are considered. With _dist 50 and candidates at 30 and 20, the pin at 20 is returned;
        /// with none closer, the result is empty.
        /// </summary>
        public Maybe<DragPin> getClosestPinWithinDist(Vector2 _pos, float _dist, Maybe<DragPin> _start_pin)
        {
            var new_pin = new Maybe<DragPin>();
            float curr_dist = _dist;
            foreach (var pin in pins_on_board)
            {
                if (!_start_pin.is_some || _start_pin.value.canAttachString(pin))
                {
                    var new_dist = ((Vector2)pin.transform.localPosition - _pos).magnitude;
                    if (new_dist < curr_dist)
                    {
                        curr_dist = new_dist;
                        new_pin = pin.maybe();
                    }
                }
            }
            return new_pin;
        }

        public bool hasPinAtPosition(Vector2Int _board_pos) => pins_on_set_board.ContainsKey(_board_pos);

        /// <summary>
        /// The indexer throws KeyNotFoundException if the slot is empty, so check hasPinAtPosition
        /// first.
        /// </summary>
        public Vector2 getPinWorldPosition(Vector2Int _board_pos) => pins_on_set_board[_board_pos].transform.position;

        /// <summary>
        /// Computed from the slot layout, whether or not a pin is there.
        /// </summary>
        public Vector2 getEstimatedPinWorldPosition(Vector2Int _board_pos) => board_manager.getPinPositionOfSlot(_board_pos, pin_offset);
        
        public Vector2 getEstimatedPinScreenPosition(Vector2Int _board_pos) => Camera.main.WorldToScreenPoint(getEstimatedPinWorldPosition(_board_pos));

        public List<Color> getPossibleColours() => pin_colours;

        public void tryChangeColourLeft(InputAction.CallbackContext _context)
        {
            // Returns when there is neither a held pin nor any pin on the board; after that, only
            // the performed phase acts.
            if (!dragging.is_some && pins_on_board.Count == 0) return;
            if (!_context.performed) return;
            if(dragging.is_some) dragging.value.changeColourLeft();
            else pins_on_board.Any(_e => _e.changeColourLeft());
        }

        public void tryChangeColourRight(InputAction.CallbackContext _context)
        {
            if (!dragging.is_some && pins_on_board.Count == 0) return;
            if (!_context.performed) return;
            if(dragging.is_some) dragging.value.changeColourRight();
            else pins_on_board.Any(_e => _e.changeColourRight());
        }

        /// <summary>
        /// Given to every pin in setup; removes the pin from the list and, when it reports a board
        /// slot, from the slot map.
        /// </summary>
        private void onPinDestroy(DragPin _pin)
        {
            pins_on_board.Remove(_pin);
            var pos = _pin.getBoardPosition();
            if (pos.is_some) pins_on_set_board.Remove(pos.value);
        }
    }
}
