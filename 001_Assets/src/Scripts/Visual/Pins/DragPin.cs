/*
 * Drives one pin on the investigation board: a factory calls setup to supply managers, colours and
 * callbacks, and pointer events then let the player drag, recolour, start strings from or remove
 * the pin. Drags are dispatched through the DragInput overrides, and several CoroutineRunner
 * fields keep each kind of animation separate so that starting one replaces only its own kind.
 * Colour changes, placement and removal write to the case notes' pins_data under pin_index. Any
 * ConnectionStringBase in attached_strings is recalculated while the pin moves and destroyed with
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;
using GaldeRex.Extensions.Vector;
using GaldeRex.Input;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Visual {
public class DragPin : DragInput {
    [Header("Settings")]
    [SerializeField] Vector2 pin_drag_offset = new Vector2(0, 20);

    [Header("References")]
    [SerializeField] Image pin_image;
    [Header("Pin Symbols")]
    [SerializeField] List<Image> pin_symbols;

    /// <summary>
    /// Palette shared with the colour wheel; colour_index and the symbol list both index into it.
    /// </summary>
    List<Color> pin_colours;

    /// <summary>
    /// Stays 0 until a colour change or setFromSave sets it.
    /// </summary>
    int colour_index;

    //  CoroutineRunners
    CoroutineRunner
        colour_swap_runner, colour_check_runner,
        drag_scale_runner, drag_runner, check_strings_runner,
        scale_runner;

    /// <summary>
    /// Runs the move, scale and drop-sound coroutines of a placement together, so onDragStart can
    /// stop all three at once.
    /// </summary>
    MultiCoroutineRunner position_runner;

    //  Flags
    bool placed = false, destroying = false, mid_drag, in_range, has_colour_wheel_open;

    /// <summary>
    /// Set when a drag starts, so onClick can swallow the left click that ends that drag instead of
    /// starting a string.
    /// </summary>
    public bool previous_was_drag;

    //  Board Position
    Maybe<Vector2Int> board_position = new();

    //  Internal References
    PinsController controller;
    PenManager pen_manager;
    RubberManager rubber_manager;
    StringManager string_manager;

    Canvas canvas;

    //  References to other arrows
    public List<ConnectionStringBase> attached_strings = new();

    public RectTransform rect_trans => transform as RectTransform;

    /// <summary>
    /// Key under which this pin is saved and removed in pins_data.
    /// </summary>
    public int pin_index { get; private set; }

    ColourWheel colour_wheel;

    System.Action<DragPin> on_destroy;

    //  /  //  SETUP, POSITIONING AND SCALING

    //  Called by a factory, sets all necessary values
    public void setup(
        PinsController _controller,
        PenManager _pen,
        RubberManager _rubber,
        Canvas _canvas,
        List<Color> _colours,
        ColourWheel _colour_wheel,
        int _pin_index,
        System.Action<DragPin> _destroy_callback,
        StringManager _string_manager
    ) {
        pin_colours = _colours;
        colour_wheel = _colour_wheel;

        controller = _controller;
        pen_manager = _pen;
        rubber_manager = _rubber;

        drag_scale_runner = new CoroutineRunner(this);
        drag_runner = new CoroutineRunner(this);
        colour_swap_runner = new CoroutineRunner(this);
        colour_check_runner = new CoroutineRunner(this);
        scale_runner = new CoroutineRunner(this);
        check_strings_runner = new CoroutineRunner(this);

        position_runner = new MultiCoroutineRunner(this);

        // Scroll polling runs for the pin's whole life, but it only acts while the pointer is over
        // the pin.
        colour_check_runner.run(checkColourChange());
        canvas = _canvas;

        pin_index = _pin_index;

        on_destroy = _destroy_callback;

        string_manager = _string_manager;

        // Shows the symbol for the starting colour, so pin_symbols and pin_colours must be set
        // before this call.
        updateSymbol(colour_index);
    }

    public void setBoardPosition(Vector2Int _pos) {
        board_position = _pos.maybe();
    }

    public Maybe<Vector2Int> getBoardPosition() {
        return board_position;
    }

    //  Is this already placed on investigation map?
    public void setPlaced() {
        placed = true;
    }

    //  Position pin based on mouse position
    public void positionPin(Vector2 _position) {
        // The move and scale both take 0.4s, and the drop sound fires at 0.3s, near the end of the
        // eased landing. Continuous string updates stop once the move finishes.
        position_runner.run(
            CoroutineLibrary.moveTransform(rect_trans, _position, 0.4f, f => f.easeInBackFunc())
                .addCallback(() => check_strings_runner.stop()),

            CoroutineLibrary.scaleTransform(rect_trans, 1.0f, 0.4f, f => f.easeInBackFunc()),

            CoroutineLibrary.wait(0.3f, () => Audio.AudioHandler.Sfx.playSfx(Audio.Sfx.PIN_DROP, 0.5f))
        );


        placed = true;

        // Saves at once rather than when the animation ends.
        GameHandler.State.getCaseNotes().pins_data.resetPin(pin_index, getSaveData());

    }

    //  Generates inital pin effect
    public void scaleUpPin(float _scale = 1.0f) {
        scale_runner.run(CoroutineLibrary.scaleTransform(transform, _scale, 0.15f, f => f.easeInOutFunc()));
    }

    //  Drag pin up from main board
    IEnumerator dragPin(DragPin _pin) {
        // Strings only need redrawing every frame while the pin moves if any are attached.
        if (attached_strings.Count > 0) {
            check_strings_runner.run(checkAttachedStringsContinous());
        }

        // First eases to the pointer over 0.15s, then the loop keeps the pin at the pointer plus
        // pin_drag_offset (by default 20 units above it) every frame until drag_runner is stopped.
        yield return CoroutineLibrary.moveTransformToMovingTarget(_pin.transform, () => getPositionForPin(),
            0.15f, f => f.easeInOutFunc());

        while (true) {
            _pin.transform.localPosition = getPositionForPin() + pin_drag_offset;
            yield return null;
        }
    }

    IEnumerator checkAttachedStringsContinous() {
        bool first = true;

        // first is never cleared, so each frame both recalculates every string and refreshes its
        // simulation.
        while (true) {
            checkAttachedStrings(first);
            yield return null;
        }
    }

    /// <summary>
    /// Converts the pointer's screen position into the canvas space used for localPosition.
    /// </summary>
    Vector2 getPositionForPin() => canvas.getPositionToUI(Pointer.current.position.ReadValue());

    void checkAttachedStrings(bool _resim) {
        foreach (ConnectionStringBase _connection in attached_strings) {
            _connection.recalculateString();

            if (_resim) _connection.refreshSimulation(5f);
        }
    }

    public void onClickDown(PointerEventData _event) {
        // Only a middle press opens the wheel; the matching middle release in onClick closes it.
        if (_event.button != PointerEventData.InputButton.Middle || destroying) return;

        colour_wheel.setColoursAndOpen(pin_colours, transform.position,
            changeColour, false, true);
        colour_wheel.startMousePosCheck();

        has_colour_wheel_open = true;
    }

    public void onClick(PointerEventData _event) {
        if (destroying) return;

        switch (_event.button) {
            case PointerEventData.InputButton.Left:
                // While the string tool is held, left clicks are left to that tool.
                if (string_manager.tool_selected) return;

                if (previous_was_drag) {
                    previous_was_drag = false;
                    return;
                }

                onLeftClick();
                break;

            case PointerEventData.InputButton.Right:
                // Pins not yet placed on the board cannot be removed by right click.
                if (!placed) return;
                onRightClick();
                break;

            case PointerEventData.InputButton.Middle:
                colour_wheel.stopMousePosCheckAndClose();
                has_colour_wheel_open = false;
                break;

            default:
                break;
        }
    }

    IEnumerator checkColourChange() {
        while (true) {
            Vector2 _scroll = Mouse.current.scroll.ReadValue();

            if (_scroll.y != 0) {
                if (in_range) {
                    if (!pen_manager.tool_selected) {
                        // Scroll up steps forward one colour and scroll down steps back one; the
                        // pen tool owns the scroll while it is selected.
                        changeColour(_scroll.y > 0 ? 1 : -1);
                    }
                }
            }

            yield return null;
        }
    }

    public void onLeftClick() {
        //  Start string from position
        string_manager.startStringFromPin(this, colour_index);
    }

    public void onRightClick() {
        // Removal is blocked while any tool is in hand.
        if (pen_manager.tool_selected || rubber_manager.tool_selected || string_manager.tool_selected) return;

        destroySelf();

        // Closes the wheel only if this pin opened it and it is still open.
        if (has_colour_wheel_open && colour_wheel.is_open)
            colour_wheel.closeMenu();
    }

    public void destroySelf() {
        // Checked by the click handlers so input during the shrink animation is ignored.
        destroying = true;

        GameHandler.State.getCaseNotes().pins_data.removePin(pin_index);

        // Stops this pin's running coroutines, including drag and scroll polling, before starting
        // the shrink, which is started afterwards on this object so it is not cut off; the object
        // is destroyed when it ends.
        StopAllCoroutines();
        CoroutineLibrary.start(
            CoroutineLibrary.scaleTransform(rect_trans, 0.0f, 0.45f, f => f.easeInBackFunc())
            .addCallback(() => Destroy(gameObject)), this
        );

        foreach (ConnectionStringBase _connection in attached_strings) {
            _connection.destroyString(this);
        }

        // Lets the owner that created this pin drop its reference.
        on_destroy(this);
    }

    public void changeColour(Color _colour) => changeColour(_colour, true);

    public void changeColour(Color _colour, bool _save) {
        // Finds the first palette entry exactly equal to the chosen colour.
        colour_index = pin_colours.FindIndex(0, (Color _c) => _c == _colour);

        colour_swap_runner.run(CoroutineLibrary.fadeToColour(pin_image, pin_colours[colour_index],
            0.15f, f => f.easeInOutFunc()));

        updateSymbol(colour_index);

        if (_save) GameHandler.State.getCaseNotes().pins_data.resetPin(pin_index, getSaveData());
    }

    /// <summary>
    /// Wraps in both directions: with 5 colours and index 0, a step of -1 gives -1, plus 5 is 4,
    /// and 4 % 5 is 4; from 4 a step of +1 gives 5 % 5 = 0.
    /// </summary>
    public void changeColour(int _direction) {
        colour_index += _direction;

        if (_direction < 0)
            colour_index += pin_colours.Count;

        colour_index %= pin_colours.Count;

        colour_swap_runner.run(CoroutineLibrary.fadeToColour(pin_image, pin_colours[colour_index],
            0.15f, f => f.easeInOutFunc()));

        updateSymbol(colour_index);

        GameHandler.State.getCaseNotes().pins_data.resetPin(pin_index, getSaveData());
    }

    void updateSymbol(int _symbol_index) {

        // Hides every symbol first, so at most one is visible and turning the setting off leaves
        // none.
        pin_symbols.ForEach(_e => _e.gameObject.SetActive(false));

        if (SettingsHandler.show_pin_symbols) {
            // Symbols share the colour's index, so pin_symbols needs at least as many entries as
            // pin_colours.
            pin_symbols[_symbol_index].gameObject.SetActive(true);

            pin_symbols[_symbol_index].color = pin_colours[_symbol_index];
        }

    }

    /// <summary>
    /// Lets outside code reapply the symbol, for example after the show_pin_symbols setting
    /// changes.
    /// </summary>
    public void pollPinSymbol() {
        updateSymbol(colour_index);
    }

    /// <summary>
    /// Returns whether the step was applied, under the same conditions as scroll changes.
    /// </summary>
    public bool changeColourLeft() {
        if (in_range && !pen_manager.tool_selected) {
            changeColour(-1);
            return true;
        }

        return false;
    }

    public bool changeColourRight() {
        if (in_range && !pen_manager.tool_selected) {
            changeColour(1);
            return true;
        }

        return false;
    }

    protected override void onDragStart(PointerEventData.InputButton _input) {
        if (_input != PointerEventData.InputButton.Left) return;

        // Only one pin may be dragged at a time, and no drag starts while a tool is held; mid_drag
        // then stays false so onDragEnd does nothing.
        if (controller.dragging.is_some || pen_manager.tool_selected ||
            rubber_manager.tool_selected || string_manager.tool_selected
        ) return;

        mid_drag = true;

        previous_was_drag = true;

        // Stops any placement animation still running so it does not fight the drag.
        position_runner.stop();
        drag_scale_runner.run(CoroutineLibrary.scaleTransform(rect_trans, 1.1f, 0.15f, f => f.easeInOutFunc()));
        drag_runner.run(dragPin(this));
    }

    protected override void onDragEnd(PointerEventData _event) {
        if (_event.button != PointerEventData.InputButton.Left) return;

        // Drag coroutines are stopped even for a refused drag, and the pin is set down only if the
        // drag really started.
        drag_runner.stop();
        drag_scale_runner.stop();

        if (!mid_drag) return;

        positionPin(getPositionForPin());
        mid_drag = false;
    }

    public override void OnPointerEnter(PointerEventData eventData) {
        base.OnPointerEnter(eventData);

        in_range = true;
    }

    public override void OnPointerExit(PointerEventData eventData) {
        base.OnPointerExit(eventData);
        in_range = false;
    }

    //  Generate save data from this pin
    public PinSaveData getSaveData() {
        // A known board cell is saved in preference to the raw local position.
        if (board_position.is_some)
            return new PinSaveData(board_position.value, colour_index, pin_index);

        return new PinSaveData(transform.localPosition, colour_index, pin_index);
    }

    //  Get this pin set-up from save data
    public bool setFromSave(PinSaveData _pin_save, Func<Vector2Int, Vector2> _to_position, out Vector2Int _board_pos) {
        colour_index = _pin_save.pin_colour;
        pin_image.color = pin_colours[colour_index];

        updateSymbol(colour_index);

        setPlaced();

        if (_pin_save.position_as_board_pos) {
            board_position = _pin_save.position.toVector2Int().maybe();
            transform.position = _to_position(board_position.value);
            _board_pos = board_position.value;
            return true;
        }
        else {
            transform.localPosition = _pin_save.position;

            _board_pos = new Vector2Int(0, 0);
            return false;
        }
    }

    public int getColourIndex() => colour_index;

    public bool canAttachString(DragPin _other) {
        // A pin cannot connect to itself or to a pin it already shares a string with.
        if (_other == this) return false;

        return !attached_strings.Exists((ConnectionStringBase _c) => _c.isSame(_other));
    }

    public void addString(ConnectionStringBase _string) => attached_strings.Add(_string);
    public void deatach(ConnectionStringBase _string) => attached_strings.Remove(_string);
}
}
