/*
 * Drives the codex's open and close animations by running the inherited parallax object animations
 * and, in parallel, easing the background's scale. Awake records the background's editor-set scale
 * so that closing can return to it, which means Awake must run before either animation is called.
 */
using UnityEngine;
using GaldeRex.Coroutines;

namespace Codex {
    public class CodexAnimationManager : ParalaxAnimationManager
    {
        [Header("Codex References")]
        [SerializeField]
        private RectTransform background;

        private CoroutineRunner scale_runner;
        private Vector2 start_scale = new Vector2(0.9f, 0.9f);


        protected override void Awake()
        {
            base.Awake();
            scale_runner = new CoroutineRunner(this);
            // Replaces the field's initial value, so the scale set on the background in the scene
            // is what closing restores.
            start_scale = background.localScale;
        }

        public void openAnimation()
        {
            animateObjects("open");
            // Opening eases the background up to a scale of 1 over half a second. All scale tweens
            // share one runner.
            scale_runner.run(CoroutineLibrary.scaleTransform(background, 1f, 0.5f, CoroutineExtensions.easeOutFunc));
        }
        public void closeAnimation()
        {
            animateObjects("close");
            scale_runner.run(CoroutineLibrary.scaleTransform(background, (Vector3)start_scale, 0.5f, CoroutineExtensions.easeOutFunc));
        }
    }
}
