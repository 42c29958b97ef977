/*
 * Adds a second bar that reaches the new fill first, with the main bar following after
 * second_bar_delay. Instant updates give both bars the same anchorMax. Animated updates still run
 * through the base class's bar_runner, but setProgressAnimation ignores the bar it is given and
 * drives both bars through the static routines, which ProgressBarTextDoubled also reuses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GaldeRex.Coroutines;
using GaldeRex.PropertyDrawers;

namespace GaldeRex.UI {
    [AddComponentMenu("GaldeRex/UI/ProgressBarDoubled")]
    public class ProgressBarDoubled : ProgressBar {
        [Header("Second Bar Settings")]
        [SerializeField] protected RectTransform second_bar;
        [SerializeField] protected bool smooth_transition;
        /// <summary>
        /// Duration in seconds of the second bar's animation; bar_2_duration times the main bar.
        /// </summary>
        [SerializeField] [ConditionalField(nameof(smooth_transition))] private float bar_1_duration;
        [SerializeField] [ConditionalField(nameof(smooth_transition))] private float bar_2_duration;
        [SerializeField] protected float second_bar_delay;

        protected override void setBarProgressInstant(float _value, float _min, float _max) {
            base.setBarProgressInstant(_value, _min, _max);
            // Copied after the base call so the second bar matches the main bar exactly.
            second_bar.anchorMax = bar.anchorMax;
        }

        protected override System.Collections.IEnumerator setProgressAnimation(RectTransform _bar, Vector2 _target) {
            if (!smooth_transition) {
                return noneSmoothProgressAnimation(_target);
            } else {
                return smoothProgressAnimation(_target, bar_1_duration, bar_2_duration);
            }
        }

        private System.Collections.IEnumerator smoothProgressAnimation(Vector2 _anchor_target, float _duration_1, float _duration_2) {
            return smoothProgress(second_bar, bar, _anchor_target, _duration_1, _duration_2, second_bar_delay);
        }

        private System.Collections.IEnumerator noneSmoothProgressAnimation(Vector2 _anchor_target) {
            return noneSmoothProgress(second_bar, bar, _anchor_target, second_bar_delay);
        }

        /// <summary>
        /// Runs three steps in sequence: the second bar animates over duration_1, then waits for
        /// the delay, then the main bar animates over duration_2. The total time is the sum of all
        /// three.
        /// </summary>
        public static System.Collections.IEnumerator smoothProgress(RectTransform _second_bar, RectTransform _bar, Vector2 _anchor_target, float _duration_1, float _duration_2, float _second_bar_delay) {
            yield return CoroutineLibrary.anchoredMaxScale(_second_bar, _anchor_target, _duration_1, CoroutineExtensions.easeInOutFunc);
            yield return CoroutineLibrary.wait(_second_bar_delay);
            yield return CoroutineLibrary.anchoredMaxScale(_bar, _anchor_target, _duration_2, CoroutineExtensions.easeInOutFunc);
        }

        public static System.Collections.IEnumerator noneSmoothProgress(RectTransform _second_bar, RectTransform _bar, Vector2 _anchor_target, float _second_bar_delay) {
            // Snaps the second bar, waits, then snaps the main bar, so only the delay between them
            // remains visible.
            _second_bar.anchorMax = _anchor_target;
            yield return CoroutineLibrary.wait(_second_bar_delay);
            _bar.anchorMax = _anchor_target;
        }
    }
}
