/*
 * Runs a radial menu for picking one of seven colours, with a controller stick or by dragging the
 * pointer from where the drag began. Both paths turn an offset into a wedge index, enlarge the
 * chosen segment, shrink the previous one and report the colour to the callback given on opening.
 * The pick stores its magnitude, so a new pick needs the offset to grow past it or past the outer
 * deadzone. Closing clears the callback and the pick, and after closing every segment snaps back
 * to normal size.
 */
using System.Collections;
using System.Collections.Generic;

using GaldeRex.Extensions.Vector;
using GaldeRex.Maybe;
using GaldeRex.Coroutines;

using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;


public class ColourWheel : MenuBase {
    [Header("References")]
    [SerializeField] private List<ColourWheelSegment> colour_segments;
    [SerializeField] private List<Image> colour_symbols;
    [SerializeField] private Image circle_marker;

    /// <summary>
    /// Magnitude and segment index of the current pick; empty when nothing is picked.
    /// </summary>
    private Maybe<(float,int)> picked_colour = new Maybe<(float,int)>();
    private Maybe<System.Action<Color>> on_colour_callback = new Maybe<System.Action<Color>>();
    private CoroutineRunner mouse_check_runner;
    private static float y_limit = 920;
    private static float deadzone_inner = 0.65f;
    private static float deadzone_outer = 0.9f;

    protected override void Awake() {
        base.Awake();

        mouse_check_runner = new CoroutineRunner(this);
    }

    /* PUBLIC INTERFACE */
    public void setColoursAndOpen(List<Color> _colours, Vector2 _position, System.Action<Color> _callback, bool _limit_y = true, bool _is_pin = false) {
        // Only logs. With another count, the loop below colours as many segments as both lists
        // allow.
        if (_colours.Count != 7) {
            Debug.LogError("7 Colours are required for the colour wheel");
        }

        bool pin_colour_symbols = _is_pin && SettingsHandler.show_pin_symbols;

        for (int i = 0; i < _colours.Count && i < colour_segments.Count; i++) {
            colour_segments[i].color = _colours[i];
            colour_symbols[i].gameObject.SetActive(pin_colour_symbols);

            if (pin_colour_symbols) {
                colour_symbols[i].color = _colours[i];
            }
        }

        on_colour_callback = _callback.maybe();
        if (picked_colour.is_some) {
            // A pick that is still held reports its segment's new colour to the new callback at
            // once.
            on_colour_callback.value(colour_segments[picked_colour.value.Item2].color);
        }

        transform.position = _position;
        // Z is zeroed in local space after placing by world position.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

        if (_limit_y && transform.localPosition.y > y_limit) {
            // Keeps the wheel from going above 920 local units.
            transform.localPosition = new Vector3(transform.localPosition.x, y_limit, transform.localPosition.z);
        }

       openMenu();
    }

    public bool checkController(Vector2 _joy_pos) {
        // NOTE: radius is about 5
        circle_marker.rectTransform.anchoredPosition = _joy_pos * (transform as RectTransform).sizeDelta / 2.0f;

        // Inside the inner deadzone the controller keeps the existing pick, unlike the pointer
        // path.
        if (_joy_pos.magnitude < deadzone_inner) {
            return false;
        }

        // Do not rapidly change colours, toggle when it grows too big, or shrinks below the current
        if (!picked_colour.is_some || _joy_pos.magnitude > deadzone_outer || _joy_pos.magnitude > picked_colour.value.Item1) {
            // Example: with a pick made at 0.7, moving to 0.68 keeps it, while 0.75 or anything
            // past 0.9 re-evaluates the wedge.
            checkNewColour(_joy_pos);
        }

        return true;
    }

    public void startMousePosCheck() {
        // The drag is measured from the pointer position at this moment.
        mouse_check_runner.run(checkMousePos(Pointer.current.position.ReadValue()));
    }

    public void stopMousePosCheckAndClose() {
        mouse_check_runner.stop();
        closeMenu();
    }

    private IEnumerator checkMousePos(Vector2 _start_pos) {
        // The reach is 35% of the wheel's diagonal, and both deadzones scale from it.
        float size_magnitude = (transform as RectTransform).sizeDelta.magnitude * 0.35f;
        float deadzone_inner_real = deadzone_inner * size_magnitude;
        float deadzone_outter_real = deadzone_outer * size_magnitude;
        Vector2 screen_multi = new Vector2(3840.0f, 2160.0f) / StaticHelper.ui_ratio;

        // The start and every later pointer position get the same scaling before they are
        // subtracted.
        _start_pos *= screen_multi;

        while (true) {
            Vector2 diff_pos = Pointer.current.position.ReadValue() * screen_multi - _start_pos;
            // The marker follows the pointer but is clamped to the reach circle.
            circle_marker.rectTransform.anchoredPosition = diff_pos.magnitude < size_magnitude ? diff_pos : diff_pos.normalized * size_magnitude;

            // Returning to the centre drops the pick and shrinks its segment without calling the
            // callback.
            if (diff_pos.magnitude < deadzone_inner_real) {
                if (picked_colour.is_some) {
                    colour_segments[picked_colour.value.Item2].scaleDown();
                    picked_colour = new Maybe<(float,int)>();
                }

                yield return null;
                continue;
            }

            // Do not rapidly change colours
            if (!picked_colour.is_some || diff_pos.magnitude > deadzone_outter_real || diff_pos.magnitude > picked_colour.value.Item1) {
                // Same threshold rule as the controller path, measured in scaled pointer units.
                checkNewColour(diff_pos);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Storing the magnitude even when the wedge is unchanged raises the threshold a later pick
    /// must pass.
    /// </summary>
    private void checkNewColour(Vector2 _pos) {
        int picked_colour_index = getColourByPosition(_pos);

        // Toggle if different
        bool new_colour = !picked_colour.is_some || picked_colour.value.Item2 != picked_colour_index;

        // Not in deadzone anymore, scale down last sgement if there was one
        if (new_colour && picked_colour.is_some) colour_segments[picked_colour.value.Item2].scaleDown();

        // Set this as the new picked colour
        picked_colour = (_pos.magnitude, picked_colour_index).maybe();

        // Callback for new colour
        if (new_colour) {
            colour_segments[picked_colour_index].scaleUp();
            if (on_colour_callback.is_some) on_colour_callback.value(colour_segments[picked_colour_index].color);
        }
    }

    private int getColourByPosition(Vector2 _pos) {
        Vector2 display_pos = _pos.cartesianToPolar();

        // Index should be closest colour
        float division_size = (360.0f / 7.0f);
        // Radians to degrees, using an approximate pi.
        float degrees = display_pos.y * 180.0f / 3.1415f;

        // Clamp is about zero
        degrees = Mathf.Max(0, _pos.x < 0 ? 270.0f - degrees : 90.0f - degrees);
        // Each of the seven wedges spans 360/7 ≈ 51.43 degrees, so 100 degrees lands in wedge 1.
        // Negative results are clamped to wedge 0.
        return Mathf.FloorToInt(degrees / division_size);
    }

    protected override void onMenuClosing() {
        base.onMenuClosing();

        // Cleared on closing, so a later pick cannot reach the old callback.
        on_colour_callback = new Maybe<System.Action<Color>>();
        picked_colour = new Maybe<(float,int)>();
    }

    protected override void onMenuClosed() {
        base.onMenuClosed();

        // Segments snap to scale 1 without animation, and any running scale coroutine is stopped.
        foreach (ColourWheelSegment segment in colour_segments) {
            segment.forceReset();
        }
    }
}
