/*
 * Animates a menu background between closed, open and named custom layouts and tracks its phase in
 * state. Opening and closing move the slant on one runner and every extra moving or rotating
 * element together on a second runner. The slant's callback sets the final OPEN or CLOSED state.
 * Custom animations also use the second runner, set state to CUSTOM and return their duration so
 * that callers can wait for them.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Serializable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundMenuAnimationManager : MonoBehaviour
{
    [Serializable]
    public struct TransformAnimationTarget
    {
        public RectTransform transform;
        public Vector2 target;
        public float rotation;

        public IEnumerator animateMovement(float _duration, Func<float, float> _ease) => CoroutineLibrary.anchoredMove(transform, target, _duration, _ease);
        public IEnumerator animatedRotation(float _duration, Func<float, float> _ease) => CoroutineLibrary.rotateTransformSmart(transform, rotation, _duration, _ease);
    }

    /// <summary>
    /// OPENING and CLOSING last until the slant move's callback sets OPEN or CLOSED. CUSTOM does
    /// not block either call.
    /// </summary>
    public enum BackgroundState { CLOSED, CLOSING, OPENING, OPEN, CUSTOM }

    public BackgroundState state { get; private set; }

    [Header("Animation Settings")]
    [SerializeField] private CanvasGroup group;

    [SerializeField] private float animation_in_duration = 0.5f;
    [SerializeField] private float animation_out_duration = 0.5f;

    [SerializeField] private RectTransform slant;

    [SerializeField] private Vector2 start_slant_position;

    [SerializeField] private List<STupple<RectTransform, Vector2>> to_move;
    [SerializeField] private List<STupple<RectTransform, float>> to_rotate;

    [SerializeField] private SerializableDictionary<string, STupple<float, List<TransformAnimationTarget>>> custom_animations;

    /// <summary>
    /// Runs only the slant move. optional_runner runs the batched element moves and rotations for
    /// open, close and custom.
    /// </summary>
    private CoroutineRunner menuing_extra_runner;
    private MultiCoroutineRunner optional_runner;

    protected void Awake()
    {
        menuing_extra_runner = new(this);
        optional_runner = new(this);
    }

    public void openingMenuAnimation()
    {
        // Repeated open requests during or after opening are ignored, which keeps the slant from
        // restarting.
        if (state is BackgroundState.OPENING || state is BackgroundState.OPEN) { return; }

        state = BackgroundState.OPENING;

        // Alpha is raised before any motion so that the elements are visible as they move in.
        // Closing drops it to 0 only after the slant finishes.
        group.alpha = 1;

        menuing_extra_runner.run(CoroutineLibrary.addCallback(CoroutineLibrary.moveTransform(slant, Vector3.zero, animation_in_duration, CoroutineExtensions.easeOutBackFunc), () => state = BackgroundState.OPEN));

        // Builds one anchored move per to_move entry to its target, appends one rotation per
        // to_rotate entry, and runs them all at once with the in duration.
        optional_runner.run(to_move.
            Aggregate(new List<IEnumerator>(), (_a, _tm) => _a.
            add(CoroutineLibrary.anchoredMove(_tm.Item1, _tm.Item2, animation_in_duration, CoroutineExtensions.easeOutBackFunc))).
            addRange(to_rotate.
            Aggregate(new List<IEnumerator>(), (_a, _tr) => _a.
            add(CoroutineLibrary.rotateTransformSmart(_tr.Item1, _tr.Item2, animation_in_duration, CoroutineExtensions.easeOutBackFunc)))).ToArray());
    }

    public void closingMenuAnimation()
    {
        if(state is BackgroundState.CLOSING || state is BackgroundState.CLOSED) { return; }

        state = BackgroundState.CLOSING;

        // The slant goes back to start_slant_position. Only when it arrives is the group hidden
        // and state set to CLOSED.
        menuing_extra_runner.run(CoroutineLibrary.addCallback(CoroutineLibrary.moveTransform(slant, start_slant_position, animation_out_duration, CoroutineExtensions.easeInOutBackFunc), () => { group.alpha = 0; state = BackgroundState.CLOSED; }));

        // On close, every moved element returns to anchored (0,0) and every rotated one returns to
        // 0 degrees, whatever its open targets were.
        optional_runner.run(to_move.
            Aggregate(new List<IEnumerator>(), (_a, _tm) => _a.
            add(CoroutineLibrary.anchoredMove(_tm.Item1, new(0, 0, 0), animation_out_duration, CoroutineExtensions.easeInOutBackFunc))).
            addRange(to_rotate.
            Aggregate(new List<IEnumerator>(), (_a, _tr) => _a.
            add(CoroutineLibrary.rotateTransformSmart(_tr.Item1, 0, animation_out_duration, CoroutineExtensions.easeInOutBackFunc)))).ToArray());
    }

    public float getAnimationDuration(bool _in) => _in switch
    {
        true => animation_in_duration,
        false => animation_out_duration,
    };

    /// <summary>
    /// Looks up the entry by key. Item1 is the shared duration, and each target gets a movement and
    /// a rotation coroutine with that duration.
    /// </summary>
    public float animateBackground(string _animation_key)
    {
        state = BackgroundState.CUSTOM;

        float duration = custom_animations[_animation_key].Item1;

        optional_runner.run(custom_animations[_animation_key].Item2.
            Aggregate(new List<IEnumerator>(), (_a, _anim) =>
            _a.
            add(_anim.animateMovement(duration, CoroutineExtensions.easeOutBackFunc)).
            add(_anim.animatedRotation(duration, CoroutineExtensions.easeOutBackFunc))).ToArray());

        // Returning the duration lets a caller wait exactly as long as the animation takes.
        return duration;
    }
}
