/*
 * Tracks whether the shift action is held, using Input System callbacks, and registers itself with
 * GameHandler on Start.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class UniversalInputHandler : MonoBehaviour {
    public bool shift_down { get; private set; }

    // Start is called before the first frame update
    void Start() {
        GameHandler.instance.setUniversalInputHandlerReference(this);    
    }

    /* BUTTON INPUTS */
    public void onShiftKey(InputAction.CallbackContext _context) {
        // A started phase changes nothing. Only performed sets the flag, and canceled clears it.
        if (_context.canceled) {
            shift_down = false;
        }
        else if (_context.performed) {
            shift_down = true;
        }
    }
}
