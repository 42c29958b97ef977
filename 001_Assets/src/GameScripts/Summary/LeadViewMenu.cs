/*
 * Slides the summary scene's current lead facade in when this menu opens and out when it closes.
 * It reads the facade from SummarySceneManager.current_facade and does nothing if none exists.
 * Both movements go through the one CoroutineRunner created in Awake and take 0.85 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using GaldeRex.UI;
using UnityEngine;
using UnityEngine.UI;
using Audio;
using GaldeRex.Coroutines;

namespace Summary {
    public class LeadViewMenu : MenuBase {
        [Header("Lead View Settings")]
        [SerializeField] private SummarySceneManager scene_manager;
        [SerializeField] private Vector3 starting_lead_pos;
        private CoroutineRunner lead_runner;

        protected override void Awake() {
            base.Awake();
            lead_runner = new CoroutineRunner(this);
        }

        protected override void onMenuOpening() {
            base.onMenuOpening();
            if (!scene_manager.current_facade.is_some) {
                return;
            }

            // The facade is reset to the start position first, so every opening plays the full
            // ease-out-back slide to (101,0), even after an earlier close.
            scene_manager.current_facade.value.transform.localPosition = starting_lead_pos;
            lead_runner.run(CoroutineLibrary.moveTransform(scene_manager.current_facade.value.transform, new Vector3(101,0),0.85f, CoroutineExtensions.easeOutBackFunc));
        }

        protected override void onMenuClosing() {
            base.onMenuClosing();
            if (!scene_manager.current_facade.is_some) {
                return;
            }
            
            // Exits toward the start position mirrored in y. For example, a start of (101,-600)
            // leaves toward (101,600).
            lead_runner.run(CoroutineLibrary.moveTransform(scene_manager.current_facade.value.transform, new Vector3(starting_lead_pos.x,-starting_lead_pos.y,0),0.85f, CoroutineExtensions.easeInBackFunc));
        }

        /// <summary>
        /// Waits 0.4 seconds before the base close animation, so part of the facade's exit is seen
        /// first.
        /// </summary>
        protected override IEnumerator closingMenuAnimation() {
            yield return CoroutineLibrary.wait(0.4f);
            yield return base.closingMenuAnimation();
        }
    }
}
