/*
 * Animates a ring of casino bulbs. setUp creates both coroutine runners and starts the starting
 * pattern, so it must run before playPattern or renew. playPattern maps each pattern value to an
 * endless coroutine on light_pattern_runner. The swap patterns toggle bulbs in place, and the
 * circle patterns chase lit bulbs around the list. renew answers an arrest with a pattern chosen
 * by the arrested role's alignment, and pattern_swap_runner returns the lights to SWAP_HALF 2.5
 * seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;
using static GaldeRex.Coroutines.CoroutineLibrary;
using GaldeRex;
using GaldeRex.Coroutines;
using static GaldeRex.Coroutines.CoroutineExtensions;

namespace Visual
{
    public class CasinoLightsManager : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private List<CasinoBulb> bulbs;
        // ------------------
        [Header("Settings")]
        [SerializeField] private CasinoLightsPatterns starting_pattern = CasinoLightsPatterns.SWAP_HALF;
        [SerializeField] private CasinoLightsPatterns arresting_evil_pattern = CasinoLightsPatterns.CIRCLE_2;
        [SerializeField] private CasinoLightsPatterns arresting_good_pattern = CasinoLightsPatterns.SWAP_FULL;
        // ------------------
        private CoroutineRunner light_pattern_runner;
        private CoroutineRunner pattern_swap_runner;
        // ------------------
        // Use this for initialization
        public void setUp()
        {
            light_pattern_runner = new CoroutineRunner(this);
            pattern_swap_runner = new CoroutineRunner(this);
            bulbs.ForEach(_b => _b.setUp());
            playPattern(starting_pattern);
        }
        public void checkBulbSettings()
        {
            bulbs.ForEach(_b => _b.checkSettings());
            // Only the DEFAULT bulb setting restarts the half-swap pattern; other settings only
            // update each bulb.
            if (SettingsHandler.casino_lights == CasinoBulb.Settings.DEFAULT)
            {
                playPattern(CasinoLightsPatterns.SWAP_HALF);
            }
        }
        // ------------------
        public void renew(CasinoCaseSnapshot _snap, GaldeRex.Maybe.Maybe<Alignments> _arrested)
        {
            // An empty Maybe means no new arrest was seen, so the current pattern keeps running.
            if (_arrested.is_some)
            {
                if (_arrested.value == Alignments.GOOD)
                {
                    // Good arrests run at 1.2x speed: the switch time becomes 0.05/1.2 ≈ 0.042 s
                    // and the bulbs toggle about every 0.417 s.
                    playPattern(arresting_good_pattern, 1.2f);
                }
                else
                {
                    playPattern(arresting_evil_pattern);
                }
                pattern_swap_runner.run(wait(2.5f, () => { playPattern(CasinoLightsPatterns.SWAP_HALF); }));
            }
        }
        // ------------------
        public void playPattern(CasinoLightsPatterns _pattern, float _speed_multi = 1f)
        {
            switch (_pattern)
            {
                case CasinoLightsPatterns.SWAP_HALF:
                    light_pattern_runner.run(animateSwap(_i => _i % 2 == 0, _speed_multi));
                    break;
                case CasinoLightsPatterns.SWAP_FULL:
                    light_pattern_runner.run(animateSwap(_i => true, _speed_multi));
                    break;
                case CasinoLightsPatterns.CIRCLE:
                    light_pattern_runner.run(animateCircle(true, _speed_multi));
                    break;
                case CasinoLightsPatterns.CIRCLE_2:
                    light_pattern_runner.run(animateCircle(true, _speed_multi, 2));
                    break;
                case CasinoLightsPatterns.CIRCLE_4:
                    light_pattern_runner.run(animateCircle(true, _speed_multi, 4));
                    break;
                // A pattern value without a case here only logs an error and starts no animation.
                default:
                    Debug.LogError($"No animation set up for pattern {_pattern}!");
                    break;
            }
        }
        /// <summary>
        /// Each pass sets every bulb, waits, then flips the phase. The loop has no exit, so it runs
        /// until something outside stops it.
        /// </summary>
        private IEnumerator animateSwap(Func<int, bool> _swap, float _speed_multi = 1f)
        {
            float switch_time = 0.05f / _speed_multi;
            float wait_time = 0.5f / _speed_multi;
            bool swap = true;
            while (true)
            {
                for (int _i = 0; _i < bulbs.Count; _i++)
                {
                    // The predicate decides which bulbs follow the phase and which take the
                    // opposite. With i % 2 == 0, even and odd bulbs alternate. With a predicate
                    // that is always true, all bulbs go on and off together.
                    bulbs[_i].putOn(_swap(_i) ? swap : !swap, switch_time);
                }
                yield return wait(wait_time);
                swap = !swap;
            }
        }
        private IEnumerator animateCircle(bool _direction, float _speed_multi = 1f, int _circle_count = 1, int _first_start = 0)
        {
            float switch_time = 0.07f / _speed_multi;
            float move_time = 0.03f / _speed_multi;
            List<int> starting_bulbs = new List<int> { _first_start };
            if (_circle_count > 1)
            {
                // Spreads the starting bulbs evenly. With 10 bulbs and 4 circles, d = 2.5 and the
                // starts are 0, 2, 5 and 8, because RoundToInt rounds 2.5 to the even 2 and 7.5 to
                // 8.
                float d = (float)bulbs.Count / (float)_circle_count;
                for (int _c = 1; _c < _circle_count; _c++)
                {
                    starting_bulbs.Add(Mathf.RoundToInt(_first_start + d * _c) % bulbs.Count);
                }
            }
            int offset = 0;
            while (true)
            {
                starting_bulbs.ForEach(_i => bulbs[(_i + offset) % bulbs.Count].putOnOff(switch_time));
                // Adding Count - 1 under the modulo steps one bulb backwards. playPattern only
                // passes true, so the patterns it starts all move forward.
                offset = (offset + (_direction ? 1 : (bulbs.Count - 1))) % bulbs.Count;
                yield return wait(move_time);
            }
        }
        // ------------------
        // ------------------
        // ------------------
        // ------------------
        public enum CasinoLightsPatterns { SWAP_HALF = 0, SWAP_FULL = 1, CIRCLE = 10, CIRCLE_2 = 11, CIRCLE_4 = 12 }
    }
}
