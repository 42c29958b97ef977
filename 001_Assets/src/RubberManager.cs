/*
 * Runs the eraser tool for notes drawing. While the tool is selected, a left press starts a loop
 * that erases drawn lines under the pointer every frame, and the release stops that loop and moves
 * the tool back. The scroll wheel sizes the erase radius, and the circle image is kept at twice
 * that radius so it outlines the erased area. The erasing sound plays only while a frame actually
 * erased something.
 */
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Coroutines;
using System.Collections;
using UnityEngine.InputSystem.UI;
using Visual;
using Audio;
using Visual.Drawing;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;

public class RubberManager : NotesToolManager
{
    #region Variables
    private CoroutineRunner rubber_erase_runner;
    private CoroutineRunner rubber_circle_runner;
    private bool pointer_down;
    private bool with_touch;

    [Header("Rubber References")]

    [SerializeField] private LRBrush pen_lr_brush = null;
    [SerializeField] private PenManager pen_manager = null;
    [SerializeField] private Image rubber_circle = null;
    [SerializeField] private GameObject rubber_brush = null;

    [Header("Settings")]

    [SerializeField] private float initial_rubber_radius = 32f;
    [SerializeField] private float min_rubber_radius = 16f;
    [SerializeField] private float max_rubber_radius = 160f;
    [SerializeField] private float scroll_speed = 5f;
    /// <summary>
    /// The current erase radius. Awake resets it to initial_rubber_radius, and scrolling keeps it
    /// between min_rubber_radius and max_rubber_radius.
    /// </summary>
    private float rubber_radius = 32f;

    protected override Vector3 starting_tool_position { get => Vector3.zero; }

    #endregion
    #region Misc

    protected override Vector2 tool_offset { get => tool_selected ? new Vector2(0, 0) : new Vector2(5, 10); }

    protected override void Awake()
    {
        base.Awake();
        rubber_radius = initial_rubber_radius;
        rubber_circle.rectTransform.sizeDelta = new Vector2(rubber_radius * 2, rubber_radius * 2);
        rubber_erase_runner = new(this);
        rubber_circle_runner = new(this);
    }

    protected override bool canSelect()
    {
        // The eraser cannot be picked while it is already selected or while the pen is selected.
        return tool_selected is false && pen_manager.tool_selected is false;
    }

    protected override void onToolSelect()
    {
        rubber_circle_runner.run(CoroutineLibrary.fade(rubber_circle, 1, 0.5f, CoroutineExtensions.easeInOutFunc));
        rubber_brush.SetActive(true);
    }

    public bool tryErase()
    {
        return pen_lr_brush.eraseAtMousePos(rubber_radius, with_touch);
    }

    protected override void onToolDeselect()
    {
        rubber_circle_runner.run(CoroutineLibrary.fade(rubber_circle, 0, 0.5f, CoroutineExtensions.easeInOutFunc));
        // Also stops the erasing sound and the loop, so neither carries on after the tool is put
        // down.
        AudioHandler.Atmo.stopAtmoIfPlaying(Atmo.RUBBER_ERASING);
        rubber_erase_runner.stop();
        rubber_brush.SetActive(false);
    }

    #endregion
    #region Input

    public void onMouseScroll(InputAction.CallbackContext _context)
    {
        if (tool_selected is false) { return; }
        float scroll = _context.ReadValue<Vector2>().y;
        if (scroll == 0) { return; }

        // Each scroll unit changes the radius by scroll_speed. Starting from 32 with speed 5, a
        // scroll of 1 gives 37, and a scroll of -4 gives 12, which is clamped to 16.
        rubber_radius = Mathf.Clamp(rubber_radius + scroll * scroll_speed, min_rubber_radius, max_rubber_radius);
        rubber_circle.rectTransform.sizeDelta = new Vector2(rubber_radius * 2, rubber_radius * 2);
    }
    
    public void OnPointerUp(PointerEventData eventData)
    {
        if (tool_selected is false) { return; }
        if (pointer_down && eventData.button == PointerEventData.InputButton.Left)
        {
            // A touch release is ignored while the primary touch is still in progress. With no
            // touchscreen, or once the touch has ended, the flag clears and the release goes
            // ahead.
            if (with_touch)
            {
                if (Touchscreen.current == null) { with_touch = false; }
                else if (Touchscreen.current.primaryTouch.ReadValue().isInProgress) { return; }
                else { with_touch = false; }
            }

            rubber_erase_runner.stop();
            pointer_down = false;
            tool_position_runner.run(CoroutineLibrary.moveTransform(tool_trans, tool_inactive_offset, 0.35f, CoroutineExtensions.easeInOutFunc));
            tool_rotation_runner.run(CoroutineLibrary.rotateTransformSmart(tool_trans, -25, 0.35f, CoroutineExtensions.easeInOutFunc));
            // Runs once per finished stroke, after the erase loop has stopped.
            pen_lr_brush.resetLineSaves();
        }

        if (eventData.button == PointerEventData.InputButton.Right)
        {
            deselectPen();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A press while the erase loop is still running is ignored, so each stroke keeps a single
        // loop.
        if (tool_selected is false || rubber_erase_runner.is_running) { return; }

        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // Records whether this press came from the touchscreen; OnPointerUp uses this to
            // ignore early releases.
            with_touch = Pointer.current == Touchscreen.current;
            rubber_erase_runner.run(tryEraseAtMoustPos());

            tool_position_runner.run(CoroutineLibrary.moveTransform(tool_trans, tool_active_offset, 0.35f, CoroutineExtensions.easeInOutFunc));
            tool_rotation_runner.run(CoroutineLibrary.rotateTransformDirection(tool_trans, 330, 0.35f, true, CoroutineExtensions.easeInOutFunc));
            pointer_down = true;
        }
    }

    private IEnumerator tryEraseAtMoustPos()
    {
        // Loops until OnPointerUp or deselection stops the runner.
        while (true)
        {
            if (tryErase())
            {
                // Starts the loop sound only if it is not already playing, so erasing on
                // consecutive frames keeps one sound going.
                if (AudioHandler.Atmo.isAtmoPlaying(Atmo.RUBBER_ERASING) is false) { AudioHandler.Atmo.playAtmoAsSfx(Atmo.RUBBER_ERASING, 1); }
            }
            else
            {
                AudioHandler.Atmo.stopAtmoIfPlaying(Atmo.RUBBER_ERASING);
            }
            yield return null;
        }
    }

    #endregion
}
