/*
 * Syndicate decor. setUp starts three parallel coroutines on this component: one moves the
 * background, one scales it, both with ease-in-out, and a separate sequence flashes background_2.
 */
using System.Collections;
using System.Collections.Generic;
using GaldeRex.Coroutines;
using UnityEngine;
using UnityEngine.UI;

namespace TransitionScene {
    public class SyndicateTransitionSceneDecor : TransitionSceneDecor {
        /// <summary>
        /// Seconds to reach destination. scale_duration is timed separately, so the move and the
        /// scale can end at different times.
        /// </summary>
        [SerializeField] private float movement_duration = 4;
        [SerializeField] private float scale = 1;
        [SerializeField] private float scale_duration = 2.5f;
        [Header("References")] [SerializeField]
        private Image background;

        [SerializeField] private Image background_2;
        [Header("Settings")]

        [SerializeField] private Vector2 destination;

        public override void setUp() {
            CoroutineLibrary.start(CoroutineLibrary.moveTransform(background.transform, destination,
                movement_duration, CoroutineExtensions.easeInOutFunc), this);
            CoroutineLibrary.start(CoroutineLibrary.scaleTransform(background.transform, scale, scale_duration,
                CoroutineExtensions.easeInOutFunc), this);
            CoroutineLibrary.start(flashLight(), this);
        }

        /// <summary>
        /// Each step waits for the one before it. Counting from setUp, a dim 0.5 flash ends at 4.35
        /// s and a full blink runs from 4.75 to 4.95 s. Then background_2 fades up to 1 and stays
        /// there, finishing at 5.1 s.
        /// </summary>
        private IEnumerator flashLight() {
            yield return CoroutineLibrary.wait(3.5f);
            //first
            yield return CoroutineLibrary.fade(background_2, 0.5f, 0.5f, CoroutineExtensions.easeInOutFunc);
            yield return CoroutineLibrary.wait(0.1f);
            yield return CoroutineLibrary.fade(background_2, 0, 0.25f, CoroutineExtensions.easeInOutFunc);
            yield return CoroutineLibrary.wait(0.4f);
            //second
            yield return CoroutineLibrary.fade(background_2, 1, 0.1f, CoroutineExtensions.easeInOutFunc);
            yield return CoroutineLibrary.fade(background_2, 0, 0.1f, CoroutineExtensions.easeInOutFunc);
            //final
            yield return CoroutineLibrary.fade(background_2, 1, 0.15f, CoroutineExtensions.easeInOutFunc);
        }
    }
}
