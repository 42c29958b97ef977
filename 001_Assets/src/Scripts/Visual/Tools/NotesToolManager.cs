/*
 * Base for desk tools that are picked up to follow the cursor and put back in their box. Awake
 * stores the resting position and creates one CoroutineRunner per kind of motion, and
 * setUpReferences must then supply the canvas and PlayerInput before a tool is selected, since
 * following the mouse and the tooltip use them. selectPen and deselectPen animate the tool out and
 * back, and subclasses supply the resting and follow offsets, the selection check and the select
 * and deselect hooks. tool_selected is the shared state that tells other code a tool is in hand.
 */
using System.Collections;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;
using GaldeRex.Maybe;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Visual {
public abstract class NotesToolManager : MonoBehaviour {

    /// <summary>
    /// Rotation the tool turns to when picked up; rotation_direction picks which way it turns.
    /// </summary>
    [SerializeField] protected float tool_active_rotation = -145;
    [SerializeField] protected bool rotation_direction = true;
    [SerializeField] protected bool back_rotation_opposite = true;
    [Header("Settings")]
    [SerializeField] protected Vector2 tool_inactive_offset;
    [SerializeField] protected Vector2 tool_active_offset;
    [SerializeField] protected float tool_inactive_rotation;
    [SerializeField] protected float tool_jiggle_offset;

    [Header("References")]
    [SerializeField] protected RectTransform tool_trans;
    [SerializeField] protected Image tool_shadow;

    [Header("Prefabs")]
    [SerializeField] protected TemporaryToolTip tooltip_prefab;

    /// <summary>
    /// Empty until active_tooltip first creates the tooltip.
    /// </summary>
    protected Maybe<TemporaryToolTip> tooltip = new Maybe<TemporaryToolTip>();

    protected TemporaryToolTip active_tooltip {
        get {
            if (tooltip.is_some) return tooltip.value;

            // Created lazily beside this tool under its parent and cached until deselectPen clears
            // it.
            tooltip = Object.Instantiate(tooltip_prefab, transform.parent).maybe();
            return tooltip.value;
        }
    }

    protected Canvas canvas;

    protected PlayerInput player_input;

    protected CoroutineRunner movement_runner, tool_follow_runner, tool_position_runner, tool_rotation_runner,
        jiggle_runner, shadow_runner;

    protected Vector3 starting_position;

    protected virtual void Awake() {
        starting_position = transform.localPosition;

        movement_runner = new CoroutineRunner(this);
        tool_follow_runner = new CoroutineRunner(this);
        tool_position_runner = new CoroutineRunner(this);
        tool_rotation_runner = new CoroutineRunner(this);
        jiggle_runner = new CoroutineRunner(this);
        shadow_runner = new CoroutineRunner(this);
    }

    //  Called by the notes controller
    public virtual void setUpReferences(Canvas _canvas, PlayerInput _player_input) {
        canvas = _canvas;
        player_input = _player_input;
    }

    //  Picks up the tool and makes it follow the mouse cursor
    public virtual void selectPen() {
        // Subclasses can refuse pick-up here, in which case nothing changes.
        if (!canSelect()) return;

        tool_selected = true;

        //  Stop any current functions
        movement_runner.stop();
        // Stops a return or jiggle still in progress so it does not fight the follow motion.
        jiggle_runner.stop();

        tool_follow_runner.run(followMouse());
        tool_rotation_runner.run(CoroutineLibrary.rotateTransformDirection(tool_trans, tool_active_rotation, 0.5f,
            rotation_direction, f => f.easeInOutFunc()));
        tool_position_runner.run(CoroutineLibrary.moveTransform(tool_trans, tool_inactive_offset, 0.5f, f => f.easeInOutFunc()));

        // Hides the shadow quickly while the tool is held.
        shadow_runner.run(CoroutineLibrary.fade(tool_shadow, 0.0f, 0.15f, f => f.easeInOutFunc()));

        onToolSelect();

        if (SettingsHandler.display_tooltips) active_tooltip.setUpAndStart(player_input);
    }

    //  Puts away currently held pen
    public virtual void deselectPen() {
        tool_selected = false;

        //  Stop any current functions
        tool_follow_runner.stop();

        //  Move into starting place
        movement_runner.run(
            CoroutineLibrary.moveTransform(transform, starting_position, 0.5f, f => f.easeInOutFunc()));

        //  Rotate
        tool_rotation_runner.run(CoroutineLibrary.rotateTransformDirection(tool_trans, tool_inactive_rotation,
            0.5f, back_rotation_opposite ? !rotation_direction : rotation_direction,
            f => f.easeInOutFunc()));

        //  Move inside the box
        tool_position_runner.run(
            CoroutineLibrary.moveTransform(tool_trans, starting_tool_position, 0.5f, f => f.easeInOutFunc()));

        // The 0.35s wait plus the 0.15s fade ends at 0.5s, together with the return moves.
        shadow_runner.run(shadowFadeIn());

        if (tooltip.is_some) {
            tooltip.value.fadeAndDestroy();
            // Cleared so the next selection creates a new tooltip.
            tooltip = new Maybe<TemporaryToolTip>();
        }

        onToolDeselect();
    }

    protected IEnumerator shadowFadeIn() {
        yield return CoroutineLibrary.wait(0.35f);
        yield return CoroutineLibrary.fade(tool_shadow, 1.0f, 0.15f, f => f.easeInOutFunc());
    }

    public void jiggle() {
        // Skipped while the tool is held or still moving back.
        if (tool_selected || movement_runner.is_running) return;

        jiggle_runner.run(Jiggler.jiggle(transform, (2f, 4f), tool_jiggle_offset, 1.08f, 0.75f));
    }

    protected IEnumerator followMouse() {
        // Eases to the pointer over 0.35s, then the loop holds the tool at the pointer plus the
        // subclass's tool_offset every frame until tool_follow_runner is stopped.
        yield return CoroutineLibrary.moveTransformToMovingTarget(transform, () => getToolPosition(),
            0.35f, f => f.easeInOutFunc());

        while (true) {
            transform.localPosition = getToolPosition() + tool_offset;
            yield return null;
        }
    }

    //  Get tool position, corrected for window resolution
    protected Vector2 getToolPosition() => canvas.getPositionToUI(Pointer.current.position.ReadValue());

    protected IEnumerator checkColourChange(System.Action<int> _change_colour, int _total_colours) {
        // Runs only while the tool is held, and ends on its own after deselection.
        while (tool_selected) {
            Vector2 _scroll = Mouse.current.scroll.ReadValue();

            // Scroll up passes 1 and scroll down passes _total_colours - 1 rather than -1: with 4
            // colours a callback that adds and takes the remainder turns index 0 into 3.
            if (_scroll.y != 0) _change_colour(_scroll.y > 0 ? 1 : _total_colours - 1);

            yield return null;
        }
    }

    public bool tool_selected { get; protected set; }

    protected abstract Vector3 starting_tool_position { get; }
    protected abstract Vector2 tool_offset { get; }

    protected abstract bool canSelect();

    protected abstract void onToolSelect();
    protected abstract void onToolDeselect();
}
}
