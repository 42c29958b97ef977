/*
 * Places a gavel effect at the crime scene, fades its canvas group in over 0.35 seconds and shakes
 * it in an endless loop. Stopping fades it out over 0.15 seconds and destroys the object once that
 * fade finishes.
 */
using System.Collections;
using GaldeRex.Coroutines;
using UnityEngine;

namespace Visual {
    public class JudgeGavelAnimationEffect : WorldAnimationEffect {
        [Header("References")]
        [SerializeField] private CanvasGroup group;
        private CoroutineRunner group_runner;

        public override void startAnimation(RoleData _role, CaseSnapshot _snap, BoardVisualManager _board_visual) {
            this.transform.position = _board_visual.getPositionOfCrimeScene();
            // The runner is created here, so stopAnimation must only be called after
            // startAnimation.
            this.group_runner = new(this);
            this.group_runner.run(CoroutineLibrary.fade(this.group, 1f, 0.35f));
            CoroutineLibrary.start(this.shakeContinuous(), this);
        }
        public override void stopAnimation() {
            this.group_runner.run(CoroutineLibrary.fade(this.group, 0, 0.15f)
                .addCallback(() => {
                    Object.Destroy(this.gameObject);
                })
            );
        }

        private IEnumerator shakeContinuous() {
            while (true) {
                yield return CoroutineLibrary.shake(this.transform, 1, 1);
            }         
        }
    }
}
