/*
 * Animates one rain drop on a UI image. It pops in, waits a random time and slides down in random
 * steps. Then it eases onto a floor line while fading out, and destroys itself. All randomness
 * comes from the System.Random passed to startRain.
 */
using System.Collections;
using System.Collections.Generic;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Random;
using UnityEngine;
using UnityEngine.UI;

namespace TransitionScene {
    public class RainDrop : MonoBehaviour {
        [SerializeField] private Image image;
        [SerializeField] private float y_diff_min = 100;
        [SerializeField] private float y_diff_max = 200;
        [SerializeField] private Vector2 target_pos_left;
        [SerializeField] private Vector2 target_pos_right;

        public void startRain(Sprite _sprite, System.Random _rng) {
            image.sprite = _sprite;
            image.SetNativeSize();
            CoroutineLibrary.start(rainAnimation(_rng), this);
        }

        private IEnumerator rainAnimation(System.Random _rng) {
            yield return CoroutineLibrary.scaleTransform(transform, 1, 0.15f, CoroutineExtensions.easeInOutFunc);
            yield return CoroutineLibrary.wait(_rng.nextFloat(0, 2));
            // The fraction of the way from the left floor point to the right one at the drop's x;
            // the two x values must differ. For example, left (0,-500), right (1000,-300) and x
            // 250 give 0.25 and a floor y of -450.
            float target_x_point = (transform.localPosition.x - target_pos_left.x) /
                                   (target_pos_right.x - target_pos_left.x);
            Vector2 final_target = new Vector2(transform.localPosition.x,
                target_pos_left.y + (target_pos_right.y - target_pos_left.y) * target_x_point);
            Vector2 current_target = new Vector2(transform.localPosition.x,
                transform.localPosition.y - _rng.nextFloat(y_diff_min, y_diff_max));
            System.Func<float, float> ease = CoroutineExtensions.easeInFunc;
            // Steps of 100 to 200 units continue while the next step would still land more than
            // y_diff_min above the floor. Only the first step eases in; later steps move linearly.
            while (current_target.y > final_target.y + y_diff_min) {
                yield return CoroutineLibrary.moveTransform(transform, current_target, _rng.nextFloat(1.25f, 1.75f),
                    ease);
                ease = CoroutineExtensions.noEaseFunc;
                current_target = new Vector2(transform.localPosition.x,
                    transform.localPosition.y - _rng.nextFloat(y_diff_min, y_diff_max));
            }

            float end_duration = _rng.nextFloat(1.65f, 2.15f);
            // The fade runs alongside the final move and may end before it, since its length is
            // drawn between 0 and end_duration.
            CoroutineLibrary.start(
                CoroutineLibrary.fade(image, 0, _rng.nextFloat(0, end_duration), CoroutineExtensions.easeInOutFunc),
                this);
            yield return CoroutineLibrary.moveTransform(transform, final_target, end_duration,
                CoroutineExtensions.easeOutFunc);
            Destroy(gameObject);
        }
    }
}
