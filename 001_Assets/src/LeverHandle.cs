/*
 * Drives a two-state lever handle that the player pulls by dragging the pointer, by holding the
 * gamepad south or shoulder button, or by holding space; when the lever setting is CLICK, one
 * release flips it instead. The handle slides between starting_y (off) and -starting_y (engaged)
 * while the shaft turns from 0 to 150 degrees. Input handlers only mark the handle active and
 * start easing controller_a_value. Update then moves the handle each frame and, when it reaches
 * either end, flips handle_engaged and fires the callbacks. A release short of the end animates
 * back to the current state through lerpHandle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using GaldeRex.Coroutines;
using Visual;
using Audio;

public class LeverHandle : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    #region Variables
    private AbilityVisualManager ability_manager;

    /// <summary>
    /// Set through setDisabled. It blocks starting a pull and click toggles, but a pull already in
    /// progress can still be released.
    /// </summary>
    private bool disabled;
    private bool in_zone;
    /// <summary>
    /// handle_state_changed is true only from a state flip in Update until the next Update clears
    /// it, so pointer handlers ignore a press or release in that window.
    /// </summary>
    private bool handle_active, handle_engaged, handle_state_changed;

    private RectTransform rect_transform;

    private float starting_y;

    private bool using_space_bar;

    private bool handle_selected;
    /// <summary>
    /// Pull progress from 0 (off) to 1 (engaged) for button and space-bar input; Update maps it to
    /// the handle height.
    /// </summary>
    private float controller_a_value;
    private CoroutineRunner holding_a_runner;
    private CoroutineRunner holding_shoulder_runner;
    private CoroutineRunner auto_lerp_runner;
    #endregion

    #region Serialized Fields
    [Header("Callbacks")]
    [SerializeField] private UnityEvent<bool> onHandleStateChanged = new UnityEvent<bool>();
    [SerializeField] private UnityEvent<bool> onHandleActivation = new UnityEvent<bool>();
    [Header("References")]
    [SerializeField] RectTransform shaft_rt = null;
    #endregion

    /// <summary>
    /// Must run before the lever first changes state, since Update calls into ability_manager at
    /// that point.
    /// </summary>
    public void setUp(AbilityVisualManager _ab_manager)
    {
        ability_manager = _ab_manager;
    }

    #region Reaction Methods
    public void OnPointerEnter(PointerEventData eventData) { in_zone = true; }
    public void OnPointerExit(PointerEventData eventData) { in_zone = false; }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (disabled) { return; }
        if (SettingsHandler.docks_boat_lever == (int)InteractableSettings.CLICK) { return; }
        if (in_zone && !handle_state_changed)
        {
            handle_active = true;
            onHandleActivation.Invoke(handle_active);
        }
    }
    
    public void OnPointerUp(PointerEventData eventData)
    {
        // In CLICK mode a release toggles the lever and ends here. When disabled, the toggle is
        // skipped and only an active drag is released.
        if (!disabled && checkForClickSetting()) { return; }

        if (handle_active && !handle_state_changed) 
        {
            handle_active = false;
            onHandleActivation.Invoke(handle_active);
            // A drag released before reaching an end snaps back to the current state's height and
            // angle.
            resetHandle();
        }
    }

    public void onSelect()
    {
        handle_selected = true;
    }

    public void onDeselect()
    {
        handle_selected = false;
    }

    public void onSouthButton(InputAction.CallbackContext _context)
    {
        // South-button input needs the handle selected and no shoulder hold running. onShoulder
        // likewise ignores input while this hold runs, so the two never drive controller_a_value
        // at once.
        if (handle_selected is false || holding_shoulder_runner.is_running) { return; }
        if (_context.canceled)
        {
            if (!disabled && checkForClickSetting()) { return; }
            if (handle_active is false) { return; }
            handle_active = false;
            holding_a_runner.stop();
            // Sets progress to the current state's end so that lerpHandle and Update agree on
            // where the handle returns.
            controller_a_value = handle_engaged ? 1 : 0;
            auto_lerp_runner.run(lerpHandle(handle_engaged));
        }
        else if (_context.performed)
        {
            if (disabled || SettingsHandler.docks_boat_lever == (int)InteractableSettings.CLICK) { return; }
            handle_active = true;
            auto_lerp_runner.stop();
            // Eases toward the opposite end: 0.3 seconds to pull an engaged lever off, 0.5 seconds
            // to engage it.
            holding_a_runner.run(holdA(handle_engaged ? 0 : 1, handle_engaged ? 0.3f : 0.5f));
        }
    }

    

    /// <summary>
    /// Same flow as onSouthButton but with no selection check. using_space_bar makes Update read
    /// controller_a_value instead of the pointer.
    /// </summary>
    public void onSpaceButton(InputAction.CallbackContext _context)
    {
        if (_context.canceled)
        {
            if (!disabled && checkForClickSetting()) { return; }
            using_space_bar = false;
            if (handle_active is false) { return; }
            handle_active = false;
            holding_a_runner.stop();
            controller_a_value = handle_engaged ? 1 : 0;
            auto_lerp_runner.run(lerpHandle(handle_engaged));
        }
        else if (_context.performed)
        {
            if (disabled || SettingsHandler.docks_boat_lever == (int)InteractableSettings.CLICK) { return; }
            handle_active = true;
            using_space_bar = true;
            auto_lerp_runner.stop();
            holding_a_runner.run(holdA(handle_engaged ? 0 : 1, handle_engaged ? 0.3f : 0.5f));
        }
    }

    public void onShoulder(InputAction.CallbackContext _context)
    {
        if (holding_a_runner.is_running) { return; }
        if (_context.canceled)
        {
            if (!disabled && checkForClickSetting()) { return; }
            if (handle_active is false) { return; }
            handle_active = false;
            holding_shoulder_runner.stop();
            controller_a_value = handle_engaged ? 1 : 0;
            auto_lerp_runner.run(lerpHandle(handle_engaged));
        }
        else if (_context.performed)
        {
            if (disabled || SettingsHandler.docks_boat_lever == (int)InteractableSettings.CLICK) { return; }
            handle_active = true;
            auto_lerp_runner.stop();
            holding_shoulder_runner.run(holdA(handle_engaged ? 0 : 1, 0.5f));
        }
    }

    private IEnumerator holdA(float _target, float _duration = 0.5f)
    {
        float e_time = 0;
        float starting_value = controller_a_value;
        float diff = _target - starting_value;
        while (e_time < _duration)
        {
            e_time += Time.deltaTime;
            // Adds the eased share of the gap each frame. From 0 to a target of 1 over 0.5
            // seconds, progress at 0.25 seconds is easeInFunc(0.5).
            controller_a_value = starting_value + (diff * CoroutineExtensions.easeInFunc(e_time / _duration));
            yield return null;
        }
        // Pins the exact target, which lets the equality checks against 0 and 1 in Update succeed.
        controller_a_value = _target;
    }

    #endregion

    private void resetHandle()
    {
        rect_transform.anchoredPosition = new Vector2(rect_transform.anchoredPosition.x, handle_engaged ? -starting_y : starting_y);
        shaft_rt.rotation = Quaternion.Euler(handle_engaged ? 150 : 0, 0, 0);
    }

    public Vector2 getPointerPos()
    {
        return Pointer.current.position.ReadValue();
    }

    private void Awake()
    {
        holding_a_runner = new(this);
        holding_shoulder_runner = new(this);
        auto_lerp_runner = new(this);
        rect_transform = GetComponent<RectTransform>();
        // starting_y is read once from the handle's placed position, so the handle must start at
        // its off height; -starting_y is the engaged height.
        refreshYAnchors();
    }

    private void refreshYAnchors()
    {
        starting_y = rect_transform.anchoredPosition.y;
    }

    public float updateYPos()
    {
        Vector2 pointerPos = getPointerPos();
        Vector2 result;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(), pointerPos, Camera.main, out result);

        float o_pos_on_lever = Mathf.Clamp(result.y, -starting_y, starting_y);
        rect_transform.anchoredPosition = new Vector2(rect_transform.anchoredPosition.x, o_pos_on_lever);

        // Maps height to progress: starting_y gives 0 and -starting_y gives 1. With starting_y 40,
        // a pointer at y 0 gives 0.5.
        return Mathf.InverseLerp(starting_y, -starting_y, o_pos_on_lever);
    }

    public void setDisabled(bool _new_state)
    {
        disabled = _new_state;
    }

    private void Update()
    {
        handle_state_changed = false;
        if (handle_active)
        {
            float lerp;
            // Gamepad and space-bar pulls follow controller_a_value. With starting_y 40, a value
            // of 0.25 puts the handle at 40 - 80 * 0.25 = 20.
            if (GameHandler.instance.using_gamepad || using_space_bar)
            {
                lerp = controller_a_value;
                rect_transform.anchoredPosition = new Vector2(rect_transform.anchoredPosition.x, starting_y + (-2f * starting_y) * lerp);
            }
            else
            {
                lerp = updateYPos();
            }

            shaft_rt.rotation = Quaternion.Euler(Mathf.Lerp(0, 150, lerp), 0, 0);
            
            // The exact comparisons hold because holdA ends on its exact target and InverseLerp
            // returns exactly 0 or 1 at the clamped ends. Reaching the far end ends the pull, so
            // the handle stays put until a new press.
            if (lerp == 1 && !handle_engaged)
            {
                controller_a_value = lerp;
                handle_active = false;
                handle_engaged = true;
                handle_state_changed = true;
                Jiggler.jiggle(transform.parent.GetComponent<MonoBehaviour>());
                
                onHandleStateChanged.Invoke(true);
                ability_manager.cancelIfSelectionExists();
                AudioHandler.Sfx.playSfx(Sfx.BOAT_ACTIVATE, 0.65f);
            }
            else if(lerp == 0 && handle_engaged)
            {
                controller_a_value = lerp;
                handle_active = false;
                handle_engaged = false;
                handle_state_changed = true;
                Jiggler.jiggle(transform.parent.GetComponent<MonoBehaviour>());
                onHandleStateChanged.Invoke(false);
                ability_manager.cancelIfSelectionExists();
                AudioHandler.Sfx.playSfx(Sfx.BOAT_DEACTIVATE, 0.65f);
            }
        }
    }

    /// <summary>
    /// Forces the lever off with animation and reports false even if it was already off.
    /// </summary>
    public void putHandleOff()
    {
        handle_active = false;
        handle_engaged = false;

        auto_lerp_runner.run(lerpHandle(false));
        onHandleStateChanged.Invoke(false);
    }

    private IEnumerator lerpHandle(bool _on)
    {
        // The shaft rotation is started as its own coroutine so that it runs alongside the handle
        // move below.
        CoroutineLibrary.start(CoroutineLibrary.rotateTransform(shaft_rt, _on ? (Quaternion.Euler(150, 0, 0)) : (Quaternion.Euler(0, 0, 0)), 0.25f, CoroutineExtensions.noEaseFunc), this);
        controller_a_value = _on ? 1 : 0;
        yield return CoroutineLibrary.anchoredMove(rect_transform, _on ? new Vector3(rect_transform.anchoredPosition.x, -starting_y, 0) : new Vector3(rect_transform.anchoredPosition.x, starting_y, 0), 0.25f, CoroutineExtensions.noEaseFunc);
        yield return Jiggler.jiggle(this.transform.parent);
        // handle_engaged is written only after the move and the jiggle finish.
        handle_engaged = _on;
    }

    /// <summary>
    /// Returns false outside CLICK mode. Otherwise it flips the state, animates to it, ends any
    /// pull, reports the new state and returns true so the caller stops.
    /// </summary>
    private bool checkForClickSetting()
    {
        if (SettingsHandler.docks_boat_lever != (int)InteractableSettings.CLICK) { return false; }

        handle_engaged = !handle_engaged;
        auto_lerp_runner.run(lerpHandle(handle_engaged));
        handle_active = false;
        onHandleStateChanged.Invoke(handle_engaged);
        

        return true;
    }

    /// <summary>
    /// These values are compared as ints with SettingsHandler.docks_boat_lever, so DRAG is 0 and
    /// CLICK is 1 and their order matters.
    /// </summary>
    enum InteractableSettings
    {
        DRAG,
        CLICK
    }
}
