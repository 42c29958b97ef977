/*
 * Drives a fuel gauge: a needle rotated between two configured angles, and a number that counts
 * between values and changes colour by the margin over the fuel estimated to reach home. setUp
 * must run first; it creates the runners, places the needle and starts its shake. renew either
 * hides the reading, showing "?" and swinging the needle across the full range, or shows it by
 * counting, recolouring and moving the needle. A needle move uses two runners:
 * pointer_shake_runner jitters the shared moving_angle, while pointer_runner rotates the needle
 * toward it and then hands over to shakePointer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Mono;
using GaldeRex.Generic;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Random;
using TMPro;
using static GaldeRex.Coroutines.CoroutineExtensions;

namespace Visual
{
    public class FuelVisualManager : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private TMP_Text fuel_number;
        [SerializeField]
        private RectTransform pointer;

        [Header("Pointer Settings")]
        [SerializeField]
        private float move_speed = 50;
        [SerializeField]
        private MinMaxFloat pointer_extremes;
        [SerializeField]
        private float shake_strength = 2;
        [SerializeField]
        private float shake_speed = 5;

        [Header("Text Settings")]
        [SerializeField]
        private Color normal_colour;
        [SerializeField]
        private Color warning_colour;
        [SerializeField]
        private Color red_colour;

        /// <summary>
        /// Only ever grows: renew raises it when more fuel is reported than the current maximum.
        /// </summary>
        private int max_fuel;

        /// <summary>
        /// Start value for the next count animation; also updated while hidden, so a reveal counts
        /// from the last real value.
        /// </summary>
        private int previous_fuel;
        /// <summary>
        /// Starts at 10, which lies in the normal band. Colours fade only when the band changes: ≤0
        /// red, 1–2 warning, &gt;2 normal.
        /// </summary>
        private int previous_diff_to_home = 10;
        /// <summary>
        /// Shared target read each step by the needle rotation and written by movePointerAndShake's
        /// jitter loop.
        /// </summary>
        private float moving_angle;

        private System.Random random = GaldeRex.Extensions.Random.RandomExtensions.freshRandom();
        /// <summary>
        /// Makes repeated hidden renews no-ops, so the wobble is not restarted every time.
        /// </summary>
        private bool hidden_previously = false;

        private CoroutineRunner pointer_runner;
        private CoroutineRunner pointer_shake_runner;
        private CoroutineRunner text_runner;
        private CoroutineRunner text_colour_runner;

        public void setUp(int _fuel, int _max_fuel)
        {
            pointer_runner = new CoroutineRunner(this);
            pointer_shake_runner = new CoroutineRunner(this);
            text_runner = new CoroutineRunner(this);
            text_colour_runner = new CoroutineRunner(this);

            previous_fuel = _fuel;
            // Zero is replaced by 1 because getWantedAngle divides by the maximum.
            max_fuel = _max_fuel == 0 ? 1 : _max_fuel;
            fuel_number.text = _fuel.ToString();
            fuel_number.color = normal_colour;

            float angle = getWantedAngle(_fuel, max_fuel);
            pointer.localEulerAngles = new Vector3(0f, 0f, angle);
            pointer_runner.run(shakePointer(angle));
        }

        public void renew(int _fuel, int _estimate_fuel_home, bool _hidden)
        {
            if (_fuel > max_fuel)
                max_fuel = _fuel;

            if (_hidden)
            {
                // Only the first hidden renew in a row does any work.
                if (hidden_previously)
                    return;
                else
                    hidden_previously = true;

                text_runner.stop();
                pointer_runner.stop();
                fuel_number.text = "?";
                previous_fuel = _fuel;

                // Inputs of -1 and max_fuel + 1 give fractions 1 + 1/max and -1/max (for max 10:
                // 1.1 and -0.1), one past each end of the scale.
                pointer_shake_runner.run(wobblePointer(getWantedAngle(-1, max_fuel), getWantedAngle(max_fuel + 1, max_fuel)));
            }
            else
            {
                // Clearing the flag lets the next hidden renew start the wobble again.
                hidden_previously = false;

                setText(_fuel, _estimate_fuel_home);

                pointer_shake_runner.run(movePointerAndShake(getWantedAngle(_fuel, max_fuel)));
                previous_fuel = _fuel;
            }
        }

        private void setText(int _fuel, int _estimate_fuel_home)
        {
            text_runner.run(CoroutineLibrary.countDown(fuel_number, previous_fuel, _fuel, 0.35f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc));

            // Example: fuel 5 with an estimate of 4 gives diff 1, the warning band; the fade runs
            // only if the previous band was normal.
            int diff = _fuel - _estimate_fuel_home;

            if (diff <= 0)
            {
                if (previous_diff_to_home <= 0)
                    return;
                else
                {
                    text_colour_runner.run(CoroutineLibrary.fadeToColour(fuel_number, red_colour, 0.5f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc));
                    previous_diff_to_home = diff;
                    return;
                }
            }
            else if (diff <= 2)
            {
                if (previous_diff_to_home <= 2)
                    return;
                else
                {
                    text_colour_runner.run(CoroutineLibrary.fadeToColour(fuel_number, warning_colour, 0.5f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc));
                    previous_diff_to_home = diff;
                    return;
                }
            }
            else
            {
                if (previous_diff_to_home > 2)
                    return;
                else
                {
                    previous_diff_to_home = diff;
                    text_colour_runner.run(CoroutineLibrary.fadeToColour(fuel_number, normal_colour, 0.5f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc));
                }
            }
        }

        /// <summary>
        /// Full fuel maps to fraction 0 and empty to 1. Example: fuel 3 of 12 gives 0.75.
        /// </summary>
        private float getWantedAngle(float _fuel, float _max)
        {
            return pointer_extremes.estimate(1f - _fuel / _max);
        }

        /// <summary>
        /// Alternates sides of _angle by a random amount up to shake_strength, keeping the needle
        /// trembling at rest.
        /// </summary>
        private IEnumerator shakePointer(float _angle)
        {
            bool inverse = false;
            while (true)
            {
                float strength = random.nextFloat(0f, shake_strength) * (inverse ? -1 : 1);
                float time = strength / shake_speed;

                yield return CoroutineLibrary.rotateTransformSmart(pointer, _angle + strength, time, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc);

                inverse = !inverse;
            }
        }

        private IEnumerator movePointerAndShake(float _angle)
        {
            // Example: a needle at 30° moving to 80° with move_speed 50 takes 0.25 + 50/50 =
            // 1.25s.
            float move_time = 0.25f + Mathf.Abs(_angle - pointer.eulerAngles.z) / move_speed;

            moving_angle = _angle;
            // The rotation reads moving_angle on every step, so it follows the jitter below; when
            // it ends, pointer_runner switches to a steady shake around the final angle.
            pointer_runner.run(CoroutineLibrary.addCallback(StaticHelper.rotateTransformToSmartMovingTarget(pointer, () => { return moving_angle; }, move_time, GaldeRex.Coroutines.CoroutineExtensions.easeOutFunc),
            () =>
            {
                pointer_runner.run(shakePointer(_angle));
            }));

            float e = 0f;

            bool inverse = false;
            // Over the same move_time, eases moving_angle from its last value to _angle plus a
            // random offset that alternates sign. Each ease lasts strength/shake_speed seconds.
            while (e < move_time)
            {
                float last = moving_angle;
                float strength = random.nextFloat(0f, shake_strength) * (inverse ? -1 : 1);
                float diff = _angle + strength - last;
                float time = strength / shake_speed;

                // A zero or negative strength gives no positive duration, so the offset is applied
                // directly for a single frame.
                if (time <= 0f)
                {
                    e += Time.deltaTime;
                    moving_angle = _angle + strength;
                    yield return null;
                    continue;
                }

                float starting_e = e;

                while (e - starting_e < time)
                {
                    e += Time.deltaTime;

                    moving_angle = last + diff * GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc((e - starting_e) / time);

                    yield return null;
                }
            }
        }

        /// <summary>
        /// Swings the needle between both ends for as long as the reading stays hidden.
        /// </summary>
        private IEnumerator wobblePointer(float _min_angle, float _max_angle)
        {
            while (true)
            {
                yield return CoroutineLibrary.rotateTransformSmart(pointer, _min_angle, 1.5f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc);
                yield return CoroutineLibrary.rotateTransformSmart(pointer, _max_angle, 1.5f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc);
            }
        }
    }
}
