/*
 * A base for map polaroid cards: it slides a set of extension panels out and back, and turns
 * controller button releases into overridable hooks. openExtension and closeExtension each build
 * one fade coroutine and one move coroutine per extension and hand them all together to
 * extension_runner, which Awake creates. Discovery gates both interaction and opening, and
 * selection gates the button hooks. Subclasses set the two flags and override onA, onX, onY and
 * onSelect.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Serializable;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Events;

public abstract class MapPolaroid : MonoBehaviour
{
    [Header("References")]
    [SerializeField] protected CanvasGroup group;
    [SerializeField] protected TMP_Text title;
    [SerializeField] private GameObject hover_block;
    /// <summary>
    /// Each entry pairs an extension with the local position it moves to when opened; closing sends
    /// it back to Vector2.zero.
    /// </summary>
    [SerializeField] private List<STupple<MapExtension, Vector2>> extensions;

    [SerializeField] private UnityEvent<MapPolaroid> on_extensions_open;
    [SerializeField] private UnityEvent<MapPolaroid> on_extensions_close;

    private MultiCoroutineRunner extension_runner;

    public bool discovered { get; protected set; }
    public bool selected { get; protected set; }

    private void Awake()
    {
        extension_runner = new(this);
    }

    /// <summary>
    /// Keeps the discovered flag and the group's interactable state in step.
    /// </summary>
    protected virtual void setDiscovered(bool _true)
    {
        discovered = _true;

        group.interactable = _true;
    }

    public void openExtension()
    {
        // Undiscovered polaroids never open, although closeExtension has no such check.
        if (!discovered) { return; }

        // The hover block stays on while the extensions are out and is switched off in
        // closeExtension.
        hover_block.SetActive(true);

        // Per extension: a 0.35 s fade to full alpha whose callback only then enables clicks and
        // raycasts, plus a 0.65 s eased move to its target position.
        extension_runner.run
            (
                extensions.
                Aggregate(new List<IEnumerator>(),
                (_c, _e) =>
                _c.
                add(CoroutineLibrary.addCallback(CoroutineLibrary.fade(_e.Item1.getGroup(), 1f, 0.35f, CoroutineExtensions.easeInOutFunc),
                () => { _e.Item1.getGroup().interactable = true; _e.Item1.getGroup().blocksRaycasts = true; })).
                add(CoroutineLibrary.moveTransform(_e.Item1.transform, _e.Item2, 0.65f, CoroutineExtensions.easeOutBackFunc)
                )).ToArray()
            );

        on_extensions_open.Invoke(this);
    }

    public void closeExtension()
    {
        hover_block.SetActive(false);

        // Interaction is cut at once rather than after the fade, so a panel that is fading out
        // cannot be clicked.
        extensions.ForEach((_e) => { _e.Item1.getGroup().interactable = false; _e.Item1.getGroup().blocksRaycasts = false; });

        extension_runner.run
            (
                extensions.
                Aggregate(new List<IEnumerator>(),
                (_c, _e) =>
                _c.
                add(CoroutineLibrary.fade(_e.Item1.getGroup(), 0f, 0.65f, CoroutineExtensions.easeInOutFunc)).
                add(CoroutineLibrary.moveTransform(_e.Item1.transform, Vector2.zero, 0.65f, CoroutineExtensions.easeInBackFunc)
                )).ToArray()
            );

        on_extensions_close.Invoke(this);
    }

    public virtual void onPolaroidSelect(bool _select)
    {
        selected = _select;
    }

    /// <summary>
    /// Pushes the current input scheme to every extension, so each one can show the prompt for that
    /// device.
    /// </summary>
    public void onControlsChanged(PlayerInput _input)
    {
        InputType input_type = InputsHelper.getInputType(_input);

        extensions.ForEach((_e) => _e.Item1.setInputAction(input_type));
    }

    public void onControllerSouth(InputAction.CallbackContext _context)
    {
        // Acts on the canceled phase, that is when the button is released, and only while this
        // polaroid is selected.
        if(!selected || !_context.canceled) { return; }

        onA();
    }

    /// <summary>
    /// The empty default lets a subclass skip any button it does not use.
    /// </summary>
    protected virtual void onA() {}

    public void onControllerWest(InputAction.CallbackContext _context)
    {
        if(!selected || !_context.canceled) { return; }

        onX();
    }

    protected virtual void onX() {}

    public void onControllerNorth(InputAction.CallbackContext _context)
    {
        if(!selected || !_context.canceled) { return; }

        onY();
    }

    protected virtual void onY() {}

    public void onControllerSelect(InputAction.CallbackContext _context)
    {
        if(!selected || !_context.canceled) { return; }

        onSelect();
    }

    protected virtual void onSelect() {}
}
