/*
 * Gently sways two shadow layers back and forth around their starting angles forever, and
 * sometimes flickers a full-screen dark image. Each half swing picks a duration of 6 to 8 seconds
 * and an offset of 0.5 to 1.25 degrees, then rotates both layers to the starting angle plus that
 * offset and, on the next half swing, minus a new offset. After every half swing a flicker roll
 * starts alongside the sway, and at most one flicker ever plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Random;
using System;
using UnityEngine.UI;

namespace Visual {
    public class WorldDecorManager : MonoBehaviour {
        // References
        [Header("References")]
        [SerializeField] private RectTransform top_layer_shadow;
        [SerializeField] private RectTransform bottom_layer_shadow;
        [SerializeField] private Image         full_dark;
        // State
        private System.Random rng = RandomExtensions.freshRandom();
        /// <summary>
        /// Set as soon as a flicker begins, so later rolls exit immediately, even while that
        /// flicker is still running.
        /// </summary>
        private bool flickered;
        public void Start() {
            CoroutineLibrary.start(this.moveLightsSlightly(), this);
        }

        private IEnumerator moveLightsSlightly() {
            // Targets are measured from these fixed starting angles, so the swings do not drift
            // over time.
            float top_starting_pivot = this.top_layer_shadow.localEulerAngles.z;
            float bot_starting_pivot = this.bottom_layer_shadow.localEulerAngles.z;
            while (true) {
                float time = rng.nextFloat(6, 8);
                float rot = rng.nextFloat(0.5f, 1.25f);
                // Both layers share the same duration and offset, so they move together.
                CoroutineLibrary.start(CoroutineLibrary.rotateTransformSmart(this.top_layer_shadow, top_starting_pivot + rot, time, CoroutineExtensions.easeInOutFunc), this);
                CoroutineLibrary.start(CoroutineLibrary.rotateTransformSmart(this.bottom_layer_shadow, bot_starting_pivot + rot, time, CoroutineExtensions.easeInOutFunc), this);
                yield return CoroutineLibrary.wait(time);

                // Started without waiting, so the sway continues during a flicker.
                CoroutineLibrary.start(this.rollDark(), this);

                time = rng.nextFloat(6, 8);
                rot = rng.nextFloat(0.5f, 1.25f);
                CoroutineLibrary.start(CoroutineLibrary.rotateTransformDirection(this.top_layer_shadow, top_starting_pivot - rot, time, true, CoroutineExtensions.easeInOutFunc), this);
                CoroutineLibrary.start(CoroutineLibrary.rotateTransformSmart(this.bottom_layer_shadow, bot_starting_pivot - rot, time, CoroutineExtensions.easeInOutFunc), this);
                yield return CoroutineLibrary.wait(time);

                CoroutineLibrary.start(this.rollDark(), this);
            }
        }

        private IEnumerator rollDark() {
            if (this.flickered) { yield break; }
            // Next(0, 100) returns 0 to 99, so only 0, 1 or 2 continue, a 3 in 100 chance per
            // roll.
            if (this.rng.Next(0, 100) > 2) { yield break; }
            this.flickered = true;
            // Four dark flashes made of 0.05 second fades with pauses between them, ending
            // transparent. The whole sequence takes about 2.15 to 3.4 seconds, depending on the
            // random waits.
            yield return CoroutineLibrary.fade(this.full_dark, 1, 0.05f, CoroutineExtensions.easeInOutFunc);
            yield return CoroutineLibrary.wait(0.1f);
            yield return CoroutineLibrary.fade(this.full_dark, 0, 0.05f, CoroutineExtensions.easeInOutFunc);
            yield return CoroutineLibrary.wait(0.2f);
            yield return CoroutineLibrary.fade(this.full_dark, 1, 0.05f, CoroutineExtensions.easeInOutFunc);
            yield return CoroutineLibrary.wait(0.25f);
            yield return CoroutineLibrary.fade(this.full_dark, 0, 0.05f, CoroutineExtensions.easeInOutFunc);
            yield return CoroutineLibrary.wait(this.rng.nextFloat(0.5f, 1f));
            yield return CoroutineLibrary.fade(this.full_dark, 1, 0.05f, CoroutineExtensions.easeInOutFunc);
            yield return CoroutineLibrary.wait(this.rng.nextFloat(0.5f, 1.25f));
            yield return CoroutineLibrary.fade(this.full_dark, 0, 0.05f, CoroutineExtensions.easeInOutFunc);
            yield return CoroutineLibrary.wait(0.1f);
            yield return CoroutineLibrary.fade(this.full_dark, 1, 0.05f, CoroutineExtensions.easeInOutFunc);
            yield return CoroutineLibrary.wait(0.1f);
            yield return CoroutineLibrary.fade(this.full_dark, 0, 0.05f, CoroutineExtensions.easeInOutFunc);
        }
    }
}
