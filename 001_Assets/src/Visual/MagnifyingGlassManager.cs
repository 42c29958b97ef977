/*
 * Shows a magnifying-glass panel describing a suspect. explain chooses one of two motion presets
 * from the suspect's height, opens or reuses the panel and fills in the description. menu_state
 * tracks CLOSED, OPENING, OPEN and CLOSING; open and close run their motions on one multi runner
 * and change the state in completion callbacks, and close keeps a callback that fires once the
 * panel is shut. Pointer enter and exit flags feed OnPointerDown, which closes the panel on clicks
 * away from it.
 */
using GaldeRex.Maybe;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;
using GaldeRex.Extensions.Unity;
using GaldeRex.Coroutines;
using UnityEngine.InputSystem;
using GaldeRex.Extensions.String;
using GaldeRex.Extensions.Vector;
using Visual;
using UnityEngine.EventSystems;

namespace Visual
{
public class MagnifyingGlassManager : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{
    [Header("References")]
    [SerializeField] private CanvasGroup inside_group;
    [SerializeField] private TMP_Text role_description;
    [SerializeField] private SuspectListVisualManager sus_list_vis_man;
    [SerializeField] private RectTransform background_trans;
    [SerializeField] private RectTransform fake_suspects_parent;
    [SerializeField] private PlayerInput player_input;

    [Header("Settings")]
    [SerializeField] private float opening_duration = 0.5f;
    [SerializeField] private float closing_duration = 0.35f;
    /// <summary>
    /// Added to the mirrored suspect position in moveBackground to place the background.
    /// </summary>
    [SerializeField] private Vector2 background_offset = new Vector2(400f , 160f);

    [Header("Prefabs")]
    [SerializeField] private FakeSuspectVisual fake_visual_prefab;

    [SerializeField] private MagnifyingGlassMenuingAnimation top_anim;
    [SerializeField] private MagnifyingGlassMenuingAnimation bottom_anim;

    [SerializeField] private InputAssetPerType codex_input;

    private MultiCoroutineRunner menuing_runner;
    private CoroutineRunner background_runner;

    /// <summary>
    /// The preset used by the last open; close reads it to move back to that preset's closed pose.
    /// </summary>
    private Maybe<MagnifyingGlassMenuingAnimation> open_with = new Maybe<MagnifyingGlassMenuingAnimation>();

    private MenuState menu_state = MenuState.CLOSED;

    private Maybe<SuspectVisual> current_suspect = new Maybe<SuspectVisual>();

    private bool pointer_in_range = false;

    private Vector2 background_previous_target = new Vector2(0f , 0f);

    private bool is_open => menu_state == MenuState.OPEN;
    private bool is_openning => menu_state == MenuState.OPENING;
    private bool is_closing => menu_state == MenuState.CLOSING;

    /// <summary>
    /// The side the panel is open on; explain compares a new suspect's side against it.
    /// </summary>
    private bool open_bottom = false;

    private void Awake()
    {
        menuing_runner = new MultiCoroutineRunner(this);
        background_runner = new CoroutineRunner(this);
    }

    /// <summary>
    /// Set up a fake visual for the profile to attach to.
    /// </summary>
    /// <param name="_visual"></param>
    public void setUpFakeVisual(SuspectVisual _visual)
    {
        // Create a fake suspect profile that's just the scale
        FakeSuspectVisual _fake = Instantiate(fake_visual_prefab, fake_suspects_parent);
        // For 5 seconds the fake copies the real visual's position each step. The coroutine is
        // started on the fake rather than on this manager.
        CoroutineLibrary.start(CoroutineLibrary.doActionForTime(() => 
        {
            // Allign position with the given fake
            _fake.transform.localPosition = _visual.transform.localPosition;
        }, 
        5f), _fake);

        // Set up the fake visual
        _visual.setUpFakeVisual(_fake);
    }

    /// <summary>
    /// Explain the details of the given suspect.
    /// </summary>
    /// <param name="_suspect"></param>
    /// <param name="_description"></param>
    /// <returns></returns>
    public bool explain(SuspectVisual _suspect, string _description)
    {
        // The plain description is kept so a re-explain after closing does not append the codex
        // hint a second time.
        string _raw_description = _description;
        _description = _description + "\n" + (codex_input.getText(player_input, true) + " for more information.").italics();
        // A close already in progress rejects new explanations.
        if (is_closing) { return false; }

        // If we have a suspect explaintation already
        if (current_suspect.is_some && current_suspect.value != _suspect)
        {
            current_suspect.value.fadeSelectedOutline(false);
        }
        moveBackground(_suspect);

        // If the panel is already open or opening and the suspect is on the other side, it must
        // close and reopen with the other preset. Clicking the suspect already shown instead just
        // closes the panel.
        if (is_open || is_openning)
        {
            if ((_suspect.transform.position.y > 0.4f) != open_bottom) 
            {
                // Cancel explain if clicked on the same one
                if (current_suspect.is_some && current_suspect.value == _suspect)
                {
                    stopExplain();
                    return false;
                }

                close(() =>
                {
                    explain(_suspect, _raw_description);
                });
                return true; 
            }

            // Same side: the text is swapped in place and shaken to show the change.
            current_suspect = _suspect.maybe();

            role_description.text = _description;
            CoroutineLibrary.start(CoroutineLibrary.rotationShake(role_description.transform, 0.2f, 2f), this);

            return true;
        }

        // Set up new if nothing else was going to happen
        current_suspect = _suspect.maybe();
        // The preset comes from the suspect's world height: above 0.4 opens with bottom_anim,
        // otherwise with top_anim.
        open_bottom = _suspect.transform.position.y > 0.4f;

        inside_group.alpha = 0f;
        // The description is written only after the opening motion completes, then the contents
        // fade in over 0.25 seconds.
        open(open_bottom ? bottom_anim : top_anim, () =>
        {
            role_description.text = _description;
            role_description.transform.eulerAngles = new Vector3(0f, 0f, 0f);

            menuing_runner.run(new IEnumerator[]
            {
                CoroutineLibrary.fade(inside_group, 1f, 0.25f, CoroutineExtensions.easeInOutFunc)
            });
        });

        return true;
    }

    private void moveBackground(SuspectVisual _visual)
    {
        // The background moves opposite the suspect at double its offset. A suspect at (100, 50)
        // gives (-200, -100), and adding background_offset (400, 160) gives (200, 60).
        Vector2 _target = _visual.transform.localPosition * -2f;
        
        // If exactly the same skip the animation and saved ourselves a coroutine
        if (_target == background_previous_target) { return; }

        // Stored before the offset is added, so the equality check compares unshifted targets.
        background_previous_target = _target;
        _target += background_offset;

        background_runner.run(CoroutineLibrary.moveTransform(background_trans, _target, opening_duration, CoroutineExtensions.easeInOutFunc));
    }

    public void stopExplain()
    {
        // Only an open or opening panel gets closed.
        if (!is_open && !is_openning) { return; }

        close(() => { });
    }

    private void open(MagnifyingGlassMenuingAnimation _settings, Action _callback)
    {
        open_with = _settings.maybe();

        // Snaps to the preset's closed position and angle so every opening starts from the same
        // pose.
        transform.localPosition = _settings.closed_pos;
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, _settings.closed_rotation);

        inside_group.alpha = 0f;

        // Position and rotation run side by side. The rotation's completion marks the state OPEN
        // and then runs the callback.
        menu_state = MenuState.OPENING;
        menuing_runner.run(new IEnumerator[]
        {
            CoroutineLibrary.moveTransform(transform, _settings.open_pos, opening_duration, CoroutineExtensions.easeInOutFunc),
            CoroutineLibrary.addCallback(CoroutineLibrary.rotateTransformSmart(transform, _settings.open_rotation, opening_duration, CoroutineExtensions.easeInOutFunc), () => 
            {
                menu_state = MenuState.OPEN;
                _callback();
            })
        });
    }

    /// <summary>
    /// Callback for when the current close finishes. A later close during closing replaces it, so
    /// only the latest callback runs.
    /// </summary>
    private Action close_callback;

    private void close(Action _callback)
    {
        if (current_suspect.is_some) { current_suspect.value.fadeSelectedOutline(false); }
        // Already closed: there is nothing to animate, so the callback runs at once.
        if (menu_state == MenuState.CLOSED) { _callback(); return; }
        // Storing the callback before the closing check lets a second close during a running close
        // just swap the callback instead of restarting the motion.
        close_callback = _callback;

        // Wait until it's closed
        if (is_closing && menuing_runner.is_running) { return; }

        MagnifyingGlassMenuingAnimation _settings = open_with.value;

        menu_state = MenuState.CLOSING;
        menuing_runner.run(new IEnumerator[]
        {
            CoroutineLibrary.fade(inside_group, 0f, closing_duration, CoroutineExtensions.easeInOutFunc),

            CoroutineLibrary.moveTransform(transform, _settings.closed_pos, closing_duration, CoroutineExtensions.easeInBackFunc),
            CoroutineLibrary.addCallback(CoroutineLibrary.rotateTransformSmart(transform, _settings.closed_rotation, closing_duration, CoroutineExtensions.easeInBackFunc), () => 
            {
                // The current suspect is cleared only once the panel is fully closed, so clicking
                // that suspect later starts a fresh open.
                menu_state = MenuState.CLOSED;

                current_suspect = new Maybe<SuspectVisual>();

                close_callback();
            })
        });
    }

    public void OnPointerEnter(PointerEventData eventData) { pointer_in_range = true; }
    public void OnPointerExit(PointerEventData eventData) { pointer_in_range = false; }

    public void OnPointerDown(UnityEngine.InputSystem.InputAction.CallbackContext _context)
    {
        // Only the performed phase of the click is handled.
        if (!_context.performed) { return; }

        // If clicked out with no suspect being clicked
        if (!pointer_in_range && is_open && !sus_list_vis_man.getIsPointerOverSuspect())
        {
            // A click outside the panel that is not on any suspect closes the panel.
            close(() => { });
            return;
        }

        // A click outside the panel on the suspect already shown also closes it; clicks on other
        // suspects are left to explain.
        if (!pointer_in_range && is_open && sus_list_vis_man.getIsPointerOverSuspect() && sus_list_vis_man.getIsSuspectVisualWithPointerOverThem().value == current_suspect.value)
        {
            close(() => { });
        }
    }

    /// <summary>
    /// Describes the anchored position of the magnifying glass.
    /// </summary>
    [System.Serializable]
    public struct MagnifyingGlassMenuingAnimation
    {
        /// <summary>
        /// Positions are applied to transform.localPosition, and rotations are z angles in degrees.
        /// </summary>
        public Vector2 closed_pos;
        public Vector2 open_pos;

        public float closed_rotation;
        public float open_rotation;
    }
    public enum MenuState
    {
        CLOSED,
        CLOSING,
        OPENING,
        OPEN
    }
}
}
