/*
 * Lets the player place one stamp on the lead card. startStamping shows the overlay and replaces
 * any previous preview with a faded one. It then starts a coroutine that moves the preview with
 * the mouse or the left stick, while scroll and the right stick rotate it. tryStamp accepts the
 * drop only within 50 units beyond the card's half size. On a drop it hides the overlay, stops
 * following and passes the stamp, position and z rotation to the callback. Apart from onTrigger,
 * the input handlers do nothing while stamping is false.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;
using GaldeRex.Maybe;
using System.Collections;
using System.Collections.Generic;
using ControllerSupport;
using GaldeRex.Extensions.Vector;
using Leads;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.InputSystem;

public class LeadStampManager : MonoBehaviour
{
    [Header("References")]
    [SerializeField] Canvas canvas;

    [SerializeField] CanvasGroup group;
    
    [Header("Settings")]
    [SerializeField] float controller_movement_speed = 10f;
    [SerializeField] Vector2 starting_controller_position;

    [SerializeField] Button stamp_button;

    StampFacade stamp_ref;
    CoroutineRunner stamp_follow;
    System.Action<StampInfo> on_stamp;
    StampReference stamp;

    bool stamping = false;
    bool high_speed = false;
    
    /// <summary>
    /// Empty when the stick is released or under the 0.7 dead zone, which makes followController
    /// leave the stamp where it is.
    /// </summary>
    Maybe<Vector2> controller_input = new Maybe<Vector2>();

    public RectTransform rect_trans => transform as RectTransform;

    void Awake()
    {
        stamp_follow = new CoroutineRunner(this);
    }

    public void startStamping(StampReference _ref, StampVisualDataSO _stamp_data, System.Action<StampInfo> _callback)
    {
        stamp = _ref;
        on_stamp = _callback;

        group.putOn(true);
        // Moving the overlay to the last sibling makes it draw on top of its siblings.
        transform.SetAsLastSibling();

        // Only one preview exists; any previous one is destroyed before the new one is made.
        if(stamp_ref != null) Destroy(stamp_ref.gameObject);
        
        stamp_ref = _stamp_data[_ref, transform];

        stamp_ref.setFaded();
        
        // Gamepad players start at a fixed position, with the stamp button selected so it has
        // focus for confirming.
        if (GameHandler.instance.using_gamepad)
        {
            stamp_ref.transform.localPosition = starting_controller_position;
            stamp_follow.run(followController());
            stamp_button.Select();
        }
        else
        {
            stamp_follow.run(followMouse());
        }

        stamping = true;
    }

    IEnumerator followMouse()
    {
        while (true)
        {
            // Converts the pointer's screen position through the canvas camera, then zeroes local
            // z so the preview stays on the card's plane.
            stamp_ref.transform.position = canvas.worldCamera.ScreenToWorldPoint(Pointer.current.position.ReadValue());

            stamp_ref.transform.localPosition = new Vector3(stamp_ref.transform.localPosition.x,
                stamp_ref.transform.localPosition.y, 0f);

            yield return null;
        }
    }

    IEnumerator followController()
    {
        while (true)
        {
            if (controller_input.is_some)
            {
                // The direction is normalized, so any tilt past the dead zone moves at the same
                // speed: 10 units per second, or 25 with the trigger held.
                stamp_ref.transform.localPosition += controller_input.value.normalized.toVector3() * controller_movement_speed * Time.deltaTime * (high_speed ? 2.5f : 1f);
            }

            yield return null;
        }
    }

    public void tryStamp()
    {
        // Ignored unless a stamp is in progress. The bounds are centred on this transform's
        // origin. With a 400 by 300 rect, x must lie in [-250, 250] and y in [-200, 200]. A drop
        // outside that is ignored and stamping goes on.
        if(!stamping) return;
        
        // too far to the left
        if (stamp_ref.transform.localPosition.x < -50f - rect_trans.sizeDelta.x / 2 ||
            // too far right
            stamp_ref.transform.localPosition.x > 50f + rect_trans.sizeDelta.x / 2 ||
            // too far down
            stamp_ref.transform.localPosition.y < -50f - rect_trans.sizeDelta.y / 2 ||
            // too far up
            stamp_ref.transform.localPosition.y > 50f + rect_trans.sizeDelta.y / 2)
        {
            return;
        }

        group.putOn(false);
        
        // Following stops and stamping clears before the callback runs. A callback that starts the
        // next stamp can therefore set stamping and the overlay back on without this method
        // undoing it.
        stamp_follow.stop();
        stamping = false;
        on_stamp(new StampInfo(stamp, stamp_ref.transform.localPosition, stamp_ref.transform.localEulerAngles.z));
        
        // Adds one to the placed-stamps stat for every accepted drop.
        SteamHelper.addToStats(AchiementStats.STAMPS_PLACED, 1, true);
    }

    /// <summary>
    /// Switching device mid-stamp swaps the follow coroutine. The gamepad path keeps the current
    /// position instead of the start position.
    /// </summary>
    public void onInputChange(PlayerInput _input)
    {
        if(!stamping) return;

        if (_input.isUsingGamepad())
        {
            stamp_follow.run(followController());
        }
        else
        {
            stamp_follow.run(followMouse());
        }
    }

    public void onScroll(InputAction.CallbackContext _context)
    {
        if(!stamping || !_context.performed) return;

        // Scroll y is clamped to between -4 and 4, so one scroll event rotates by at most 4
        // degrees.
        float rotate_speed = Mathf.Clamp(_context.ReadValue<Vector2>().y, -4, 4);
       
        stamp_ref.transform.localEulerAngles = new Vector3(0f, 0f, stamp_ref.transform.localEulerAngles.z + rotate_speed);
    }

    /// <summary>
    /// Tracks the trigger even when not stamping, so holding it before a stamp starts still gives
    /// high speed.
    /// </summary>
    public void onTrigger(InputAction.CallbackContext _context)
    {
        if (_context.canceled)
        {
            high_speed = false;
        }

        if (_context.performed)
        {
            high_speed = true;
        }
    }

    public void onLeftJoystick(InputAction.CallbackContext _context)
    {
        if(!stamping) return;

        // Release clears the input, and since a canceled phase is not performed, the method ends
        // just below.
        if (_context.canceled)
        {
            controller_input = new Maybe<Vector2>();
        }
        
        if(!_context.performed) return;
        
        Vector2 input = _context.ReadValue<Vector2>();

        // Tilts under 0.7 count as no input.
        if (input.magnitude < 0.7f)
        {
            controller_input = new Maybe<Vector2>();
            return;
        }

        controller_input = input.maybe();
    }

    public void onRightJoystick(InputAction.CallbackContext _context)
    {
        if(!stamping || !_context.performed) return;

        Vector2 input = _context.ReadValue<Vector2>();

        // Tilts under 0.9 are ignored. Otherwise the stamp faces the stick's angle measured from
        // the right, so stick up gives 90 degrees.
        if (input.magnitude < 0.9f) return;
        
        float angle = Vector2.SignedAngle(Vector2.right, input);
        
        stamp_ref.transform.localEulerAngles = new Vector3(0f, 0f, angle);

    }
}
