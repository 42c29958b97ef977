/*
 * Scrolls this object horizontally in a loop, starting from its scene position. Start computes the
 * wrap point target_x and runs slide2. slide2 begins at three times the set speed and slows down,
 * then keeps a constant speed. Whenever the object reaches target_x, slide2 snaps it back to
 * target_start.
 */
using GaldeRex.Coroutines;
using System.Collections;
using UnityEngine;

namespace MainMenu
{
    public class BackgroundSmoke : MonoBehaviour
    {
        [SerializeField]
        [Header("Settings")]
        private float target_start;
        [SerializeField]
        private float target_offset = 3940f;
        [SerializeField]
        private float speed = 10f;
        [SerializeField]
        private bool direction = true;

        private float target_x;

        private RectTransform rect_transform => transform as RectTransform;

        void Start()
        {
            // With target_start 0 and the default offset 3940, target_x is 3940 when direction is
            // true and -3940 when it is false.
            target_x = target_start + (direction ? target_offset : -target_offset);
            CoroutineLibrary.start(slide2(), this);
        }

        private IEnumerator slide()
        {
            yield return CoroutineLibrary.moveTransform(transform, new Vector3(target_start, transform.localPosition.y, transform.localPosition.z),
                2, CoroutineExtensions.easeOutFunc);

            var current_speed = 0f;
            while (true)
            {
                if (current_speed < speed)
                {
                    current_speed += Time.deltaTime * 0.5f;
                    if (current_speed > speed)
                    {
                        current_speed = speed;
                    }
                }

                transform.localPosition += new Vector3(current_speed * Time.deltaTime * (direction ? 1 : -1), 0f, 0f);
                if ((direction && transform.localPosition.x >= target_x) || (!direction && transform.localPosition.x <= target_x))
                {
                    transform.localPosition = new Vector3(target_start, transform.localPosition.y, transform.localPosition.z);
                }

                yield return null;
            }
        }

        private IEnumerator slide2()
        {
            // Starts at triple speed, for example 30 for the default speed of 10.
            var current_speed = speed * 3;
            var deceleration_rate = 1.5f;

            while(current_speed > speed)
            {
                // Loses speed * deceleration_rate per second while the rate itself shrinks. The
                // loop exits once speed is reached, so the kept value may be slightly below speed.
                current_speed -= Time.deltaTime * speed * deceleration_rate;
                transform.localPosition += new Vector3(current_speed * Time.deltaTime * (direction ? 1 : -1), 0f, 0f);

                // The rate drops by 1.25 per second until it is no longer above 0.1, so it can end
                // a little below 0.1.
                if(deceleration_rate > 0.1f)
                {
                    deceleration_rate -= Time.deltaTime * 1.25f;
                }

                yield return null;
            }

            while (true)
            {
                transform.localPosition += new Vector3(current_speed * Time.deltaTime * (direction ? 1 : -1), 0f, 0f);

                // Snapping to target_start discards any overshoot past target_x.
                if ((direction && transform.localPosition.x >= target_x) || (!direction && transform.localPosition.x <= target_x))
                {
                    transform.localPosition = new Vector3(target_start, transform.localPosition.y, transform.localPosition.z);
                }

                yield return null;
            }
        }
    }
}
