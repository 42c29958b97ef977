/*
 * Shows progress by setting a bar RectTransform's anchorMax to the filled fraction of a range,
 * either at once or through an animated coroutine. Both public variants pass through the private
 * setProgress, which guards the range, caps the value, calls the chosen bar setter and then calls
 * the onProgressSet hook for subclasses. Animated changes run on bar_runner, which is created in
 * Awake, so Awake must have run before they are used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GaldeRex.Coroutines;

namespace GaldeRex.UI {
    [RequireComponent(typeof(RectTransform))]
    [AddComponentMenu("GaldeRex/UI/ProgressBar")]
    public class ProgressBar : MonoBehaviour {
        [Header("Reference")]
        [SerializeField] protected RectTransform bar;

        [Header("Settings")]
        [SerializeField] protected bool horizontal_bar = true;

        protected CoroutineRunner bar_runner;

        protected virtual void Awake() {
            bar_runner = new CoroutineRunner(this);
        }

        public void setProgressInstant(float _value, float _max) {
            setProgressInstant(_value, 0.0f, _max);
        }

        public void setProgressInstant(float _value, float _min, float _max) {
            setProgress(_value, _min, _max, setBarProgressInstant);
        }

        public void setProgress(float _value, float _max) {
            setProgress(_value, 0, _max);
        }

        public void setProgress(float _value, float _min, float _max) {
            setProgress(_value, _min, _max, setBarProgress);
        }

        private void setProgress(float _value, float _min, float _max, System.Action<float, float, float> _set_bar) {
            // A zero range would make normalisedProgress divide by zero, so after logging the
            // error max is widened by 0.1 and the call still completes.
            if (_max - _min == 0.0f) {
                Debug.LogError("Trying to set progress bar with a (max - min) value of 0! This is not allowed!");
                _max += 0.1f;
            }
            // Only the upper bound is capped; a value below min gives a negative fraction.
            if (_value > _max) _value = _max;
            _set_bar(_value, _min, _max);
            onProgressSet(_value, _min, _max);
        }

        protected virtual void setBarProgressInstant(float _value, float _min, float _max) {
            bar.anchorMax = getMaxAnchor(_value, _min, _max);
        }

        protected virtual void setBarProgress(float _value, float _min, float _max) {
            bar_runner.run(setProgressAnimation(bar, getMaxAnchor(_value, _min, _max)));
        }

        protected virtual void onProgressSet(float _value, float _min, float _max) { }

        protected virtual System.Collections.IEnumerator setProgressAnimation(RectTransform _bar, Vector2 _anchor_max) {
            yield return CoroutineLibrary.anchoredMaxScale(_bar, _anchor_max, 0.35f, CoroutineExtensions.easeInOutFunc);
        }

        /// <summary>
        /// Only the filling axis changes and the other anchor stays 1; for example, value 30 in
        /// 10..50 on a horizontal bar gives (0.5, 1).
        /// </summary>
        protected Vector2 getMaxAnchor(float _value, float _min, float _max) {
            if (!horizontal_bar) {
                return new Vector2(1.0f, normalisedProgress(_value, _min, _max));
            } else {
                return new Vector2(normalisedProgress(_value, _min, _max), 1.0f);
            }
        }

        public static float normalisedProgress(float _value, float _min, float _max) {
            return (_value - _min) / (_max - _min);
        }
    }
}
