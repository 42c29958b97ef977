/*
 * Keeps one persistent sprite following the pointer in world space in place of the hidden system
 * cursor, and shows or hides it by setting its alpha. setHidden either applies a state at once or
 * schedules it after a short delay through a shared coroutine runner, and a repeated request for
 * the current state stops any pending change.
 */
using GaldeRex;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;
using UnityEngine;

public class CursorController : MonoBehaviour
{
    public static CursorController instance {
        get; private set;
    }

    [SerializeField] SpriteRenderer cursor_sr;

    CoroutineRunner cursor_visibility_runner;
    public bool is_hidden {
        get; private set;
    }

    private void Awake() {
        // A second instance destroys its own object, so the first one stays the single instance
        // across scene loads.
        if (instance != null && instance != this) {
            Destroy(this.gameObject);
        } else {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
            
            Cursor.visible = false;

            cursor_visibility_runner = new CoroutineRunner(this);
        }
    }

    private void Update() {
        //Moves cursor to pointer position
        if (UnityEngine.InputSystem.Pointer.current is not null) {
            if (UnityEngine.InputSystem.Pointer.current.wasUpdatedThisFrame) {
                // Assigning the Vector2 to the position sets z to 0, whatever depth
                // ScreenToWorldPoint returned.
                Vector2 new_pos = Camera.main.ScreenToWorldPoint(UnityEngine.InputSystem.Pointer.current.position.ReadValue());
                this.transform.position = new_pos;
            }
        }
    }

    public void setHidden(bool _new_state, bool _immidiate = false)
    {
        if(_immidiate) {
            cursor_visibility_runner.stop();

            is_hidden = _new_state;
            updateHiddenState();
            return;
        }

        // Asking for the state already in effect stops a pending opposite change instead of
        // scheduling one.
        if(_new_state == is_hidden) {
            cursor_visibility_runner.stop();
            return;
        }

        // Hiding waits 0.25 and showing 0.1; the callback re-enters with _immidiate true to apply
        // the state.
        cursor_visibility_runner.run(CoroutineLibrary.wait(_new_state ? 0.25f : 0.1f, () => setHidden(_new_state, true)));
    }

    public void toggleHidden(bool _immidiate = false)
    {
        setHidden(!is_hidden, _immidiate);
    }

    void updateHiddenState()
    {
        cursor_sr.setAlpha(is_hidden ? 0 : 1);
    }
}
