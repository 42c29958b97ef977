/*
 * Combines the text label of ProgressBarText with the two-bar motion of ProgressBarDoubled by
 * reusing its static routines. Unlike ProgressBarDoubled, it starts its animation itself instead
 * of through bar_runner. It tracks the running animation in progress_animation, so a new value
 * stops the previous animation before starting its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GaldeRex.Coroutines;
using GaldeRex.Maybe;
using GaldeRex.PropertyDrawers;

namespace GaldeRex.UI {
    [AddComponentMenu("GaldeRex/UI/ProgressBarTextDoubled")]
    public class ProgressBarTextDoubled : ProgressBarText {
        [Header("Second Bar Settings")]
        [SerializeField] protected RectTransform second_bar;
        [SerializeField] protected bool smooth_transition = true;
        [SerializeField] [ConditionalField(nameof(smooth_transition))] private float bar_1_duration = 1.0f;
        [SerializeField] [ConditionalField(nameof(smooth_transition))] private float bar_2_duration = 1.0f;
        [SerializeField] protected float second_bar_delay = 0.5f;

        /// <summary>
        /// Holds the running animation; the animation's completion callback empties it again.
        /// </summary>
        private Maybe<Coroutine> progress_animation = new Maybe<Coroutine>();

        protected override void setBarProgress(float _value, float _min, float _max) {
            // The same fraction as getMaxAnchor; for example, value 3 in 0..4 on a horizontal bar
            // gives (0.75, 1).
            Vector2 anchor_target = horizontal_bar ? new Vector2(((_value - _min) / (_max - _min)), 1.0f) : new Vector2(1.0f, ((_value - _min) / (_max - _min)));
            // Stopping first keeps two animations from driving the bars towards different targets
            // at once.
            CoroutineLibrary.stopCoroutineIfSome(progress_animation, this);
            progress_animation = CoroutineLibrary.start((smooth_transition ? smoothProgressAnimation(anchor_target, bar_1_duration, bar_2_duration) : noneSmoothProgressAnimation(anchor_target)).addCallback(
                () => progress_animation = new Maybe<Coroutine>()
            ), this).maybe();
        }

        protected override void setBarProgressInstant(float _value, float _min, float _max) {
            base.setBarProgressInstant(_value, _min, _max);
            // Instant updates leave both bars at the same fill.
            second_bar.anchorMax = bar.anchorMax;
        }

        private System.Collections.IEnumerator smoothProgressAnimation(Vector2 _anchor_target, float _duration_1, float _duration_2) {
            return ProgressBarDoubled.smoothProgress(second_bar, bar, _anchor_target, _duration_1, _duration_2, second_bar_delay);
        }

        private System.Collections.IEnumerator noneSmoothProgressAnimation(Vector2 _anchor_target) {
            return ProgressBarDoubled.noneSmoothProgress(second_bar, bar, _anchor_target, second_bar_delay);
        }
    }
}
