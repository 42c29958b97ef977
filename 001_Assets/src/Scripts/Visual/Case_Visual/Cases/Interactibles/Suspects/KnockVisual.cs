/*
 * Plays a knock effect: a circle fills while four particles pop out one after another, and
 * endEarly can cut the effect short by running it backwards. animateKnock resets the circle, makes
 * the group visible, and runs the fill and the particle sequence on knock_runner. Both the
 * fade-out that normally ends the effect and the reverse animation from endEarly run on
 * end_runner. Its running state is what stops endEarly from starting twice. The particle list and
 * the two position lists are indexed together and must each hold at least four entries.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Visual
{
    public class KnockVisual : MonoBehaviour
    {
        [HeaderAttribute("Settings")]

        [SerializeField]
        private float knock_duration = 0.45f;

        [SerializeField]
        private float starting_scale = 0.8f;

        [SerializeField]
        private float ending_scale = 0.9f;

        [HeaderAttribute("References")]

        [SerializeField]
        private CanvasGroup group = null;

        [SerializeField]
        private Image circle = null;

        [SerializeField]
        private List<Image> knock_particles;

        [SerializeField]
        private List<Vector2> starting_positions;

        [SerializeField]
        private List<Vector2> end_positions;

        /// <summary>
        /// Reflects only the main knock, not the fade-out or the early-end animation.
        /// </summary>
        public bool is_running { get { return knock_runner.is_running; } }

        private MultiCoroutineRunner knock_runner;

        private MultiCoroutineRunner end_runner;

        /// <summary>
        /// Holds the elapsed time rotationAnimated last reached, so a reversed run starts from
        /// where the previous run stopped.
        /// </summary>
        private float last_e = 0.0f;

        private void Awake()
        {
           knock_runner = new MultiCoroutineRunner(this);
           end_runner = new MultiCoroutineRunner(this);
        }

        public void animateKnock(Action _callback)
        {
            // Stops any fade or early end still in progress so it cannot hide the new knock.
            end_runner.stop();

            circle.fillAmount = 0.0f;

            // The circle fill is wrapped twice by addCallback: once with the caller's _callback,
            // and once with an action that starts the group fade-out on end_runner.
            List<IEnumerator> animators = CollectionsExtension
                .makeListFromItem(
                    CoroutineLibrary
                        .addCallback(
                            CoroutineLibrary
                                .addCallback(
                                    CoroutineLibrary
                                        .fill(circle, 1.0f, 0.45f, CoroutineExtensions.easeInOutFunc),
                                    _callback),
                                new Action(()=>
                                {
                                    end_runner.run(CoroutineLibrary.fade(group, 0.0f, 0.35f, CoroutineExtensions.easeInOutFunc));
                                })
                         )
                );
            // With the default 0.45 seconds, the impacts are spaced 0.15 seconds apart.
            animators.Add(knockImpacts(knock_duration / 3.0f));

            // Reset to visible in case an earlier fade left the group transparent.
            group.alpha = 1.0f;

            knock_runner.run(animators.ToArray());
        }

        private IEnumerator rotationAnimated(float _duration, bool _reversed = false)
        {
            float e = _reversed ? last_e : 0.0f;

            // Each particle fills over its own slice of the eased progress. Example with four
            // particles, so step is 0.25, and f = 0.6: particle 2 gets (0.6 - 0.5) / 0.25 = 0.4,
            // particles 0 and 1 clamp to 1, and particle 3 clamps to 0.
            float step = (1.0f / knock_particles.Count);

            // Forward runs count up to _duration. Reversed runs count down from last_e to zero,
            // and if last_e is already zero the loop is skipped.
            while (_reversed ? e > 0.0f  : e < _duration)
            {
                e += UnityEngine.Time.deltaTime * (_reversed ? -1 : 1);
                last_e = e;

                float f = CoroutineExtensions.easeInOutFunc(e / _duration);

                for(int i = 0; i < knock_particles.Count; i++)
                {
                    float p = (f - (i * step)) / step;
                    knock_particles[i].fillAmount = Mathf.Clamp(p, 0.0f, 1.0f);
                }

                yield return null;
            }

            // Snaps every particle to its final fill, since the last frame may stop short of 0 or
            // 1.
            knock_particles.ForEach(_p => _p.fillAmount = _reversed ? 0 : 1f); 
        }

        private IEnumerator knockImpacts(float _duration)
        {
            // Every particle is reset to its start position and scale and made fully transparent
            // before any of them appears.
            for (int i = 0; i < knock_particles.Count; i++)
            {
                knock_particles[i].transform.localPosition = starting_positions[i];
                knock_particles[i].transform.localScale = new Vector3(starting_scale, starting_scale, 1.0f);
                knock_particles[i].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            }

            // These tweens are started with this component as owner rather than through
            // knock_runner, so stopping knock_runner alone would not halt them.
            CoroutineLibrary.start(CoroutineLibrary.fade(knock_particles[0], 1.0f, 0.1f, CoroutineExtensions.easeInOutFunc), this);
            CoroutineLibrary.start(CoroutineLibrary.moveTransform(knock_particles[0].transform, end_positions[0], 0.45f, CoroutineExtensions.easeOutFunc), this);
            CoroutineLibrary.start(CoroutineLibrary.scaleTransform(knock_particles[0].transform, ending_scale, 0.45f, CoroutineExtensions.easeOutFunc), this);

            yield return CoroutineLibrary.wait(_duration);

            // The order is particle 0, then 2, then 1 and 3 together; with the default duration
            // they start at 0, 0.15 and 0.30 seconds.
            CoroutineLibrary.start(CoroutineLibrary.fade(knock_particles[2], 1.0f, 0.1f, CoroutineExtensions.easeInOutFunc), this);
            CoroutineLibrary.start(CoroutineLibrary.moveTransform(knock_particles[2].transform, end_positions[2], 0.4f, CoroutineExtensions.easeOutFunc), this);
            CoroutineLibrary.start(CoroutineLibrary.scaleTransform(knock_particles[2].transform, ending_scale, 0.45f, CoroutineExtensions.easeOutFunc), this);

            yield return CoroutineLibrary.wait(_duration);

            CoroutineLibrary.start(CoroutineLibrary.fade(knock_particles[1], 1.0f, 0.1f, CoroutineExtensions.easeInOutFunc), this);
            CoroutineLibrary.start(CoroutineLibrary.moveTransform(knock_particles[1].transform, end_positions[1], 0.35f, CoroutineExtensions.easeOutFunc), this);
            CoroutineLibrary.start(CoroutineLibrary.scaleTransform(knock_particles[1].transform, ending_scale, 0.45f, CoroutineExtensions.easeOutFunc), this);

            CoroutineLibrary.start(CoroutineLibrary.fade(knock_particles[3], 1.0f, 0.1f, CoroutineExtensions.easeInOutFunc), this);
            CoroutineLibrary.start(CoroutineLibrary.moveTransform(knock_particles[3].transform, end_positions[3], 0.35f, CoroutineExtensions.easeOutFunc), this);
            CoroutineLibrary.start(CoroutineLibrary.scaleTransform(knock_particles[3].transform, ending_scale, 0.45f, CoroutineExtensions.easeOutFunc), this);
        }

        public void endEarly()
        {
            // Does nothing while a fade-out or an earlier endEarly is still running.
            if(end_runner.is_running == true)
            {
                return;
            }

            knock_runner.stop();
            // Also halts the particle tweens launched in knockImpacts.
            StopAllCoroutines();

            // All reverse pieces run together: the particle fills unwind, the particles return to
            // their start positions, the circle empties, and the group fades out.
            List<IEnumerator> animator = CollectionsExtension
                .makeListFromItem(rotationAnimated(0.3f, true));

            for (int i = 0; i < knock_particles.Count; i++)
            {
                animator.Add(CoroutineLibrary.moveTransform(knock_particles[i].transform, starting_positions[i], 0.35f, CoroutineExtensions.easeInOutFunc));
            }

            animator.Add(CoroutineLibrary.fill(circle, 0.0f, 0.25f, CoroutineExtensions.easeInOutFunc));
            animator.Add(CoroutineLibrary.fade(group, 0.0f, 0.35f, CoroutineExtensions.easeInOutFunc));

            end_runner.run(animator.ToArray());
        }
    }
}
