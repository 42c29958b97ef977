/*
 * Chimes the clock tower on the board when the case records a new ring. renew compares the latest
 * recorded ring and the hours passed in the clock snapshot with the last ring it saw, then starts
 * or stops a looping ring animation. The animation uses two coroutine runners created in
 * setUpLocation, one for the jiggle loop and one for typing the ring text, so setUpLocation must
 * run before renew.
 */
using Audio;
using System;
using System.Collections;
using System.Linq;
using GaldeRex.Coroutines;
using GaldeRex.TextAnimation;
using BraleRo;
using Localisation;
using UnityEngine;

namespace Visual
{
    /// <summary>
    /// A Visual representation of the Clock Tower.
    /// </summary>
    public class ClockTowerVisual : LocationVisual, IAmLocalised
    {
        [Header("References")]
        [SerializeField] private TMPro.TMP_Text ring_text;

        /// <summary>
        /// Sets up the visual manager.
        /// </summary>
        /// <param name="_data"></param>
        /// <param name="_use_ability"></param>
        public override void setUpLocation(LocationData _data, Action<LocationData> _use_ability)
        {
            base.setUpLocation(_data, _use_ability);

            ring_runner = new CoroutineRunner(this);
            ring_text_runner = new CoroutineRunner(this);
        }
        /// <summary>
        /// Renews the state of the visual. Happens everytime the case updates.
        /// </summary>
        /// <param name="_data"></param>
        /// <param name="_snap"></param>
        /// <param name="_replace_location"></param>
        public override void renew(LocationData _data, CaseSnapshot _snap, Action<LocationData, Vector3> _replace_location)
        {
            base.renew(_data, _snap, _replace_location);

            // Both the location data and the snapshot must be the clock types; otherwise this logs
            // an error and leaves the ring state unchanged.
            if (_data is not ClockTower _clock || _snap is not ClockCaseSnapshot _clock_snap) { Debug.LogError("No clocktower/snapshot is not a clock case snapshot!! this is not allowed for the CLOCK tower!"); return; }

            if (_clock.recorded_rings.Count == 0) { return; }

            int _recent_ring = _clock.recorded_rings.Last<int>();

            // No new ring: keep ringing until more than one hour has passed since the last ring,
            // then stop. For example, with the last ring at 5, ringing stops once hours passed
            // reaches 7.
            if (_recent_ring <= last_ring) 
            { 
                if (_clock_snap.clock_payload.hour_passed > last_ring + 1)
                {
                    ring(false);
                }
                last_time = _clock_snap.clock_payload.hour_passed;
                return; 
            }

            last_ring = _recent_ring;
            last_time = _clock_snap.clock_payload.hour_passed;

            // A new ring only chimes if it is less than two hours old. A ring at 5 with 6 hours
            // passed gives 1 and rings; with 7 hours passed it gives 2 and stops instead.
            if (last_time - last_ring < 2)
            {
                ring(true);
                return;
            }

            ring(false);
        }

        /// <summary>
        /// Both start at -1, so the first recorded ring at hour 0 or later counts as new.
        /// </summary>
        private int last_ring = -1;
        private int last_time = -1;

        private CoroutineRunner ring_runner;
        private CoroutineRunner ring_text_runner;

        private void ring(bool _start = true)
        {
            // Ring
            if (_start)
            {
                ring_runner.run(ringAnimation());
                return;
            }
            
            // Stop ring
            if (ring_runner.is_running)
            {
                // The jiggle can be cut off mid-motion, so scale and rotation are put back before
                // the text fades out over 0.25 seconds.
                ring_runner.stop();

                transform.localScale = new Vector3(1f, 1f, 1f);
                transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                CoroutineLibrary.start(CoroutineLibrary.fade(ring_text, 0f, 0.25f, CoroutineExtensions.easeInOutFunc), this);
            }
        }

        private IEnumerator ringAnimation()
        {
            AudioHandler.Sfx.playSfx(Sfx.CLOCK_TOWER_CHIME, 1f);

            ring_text.text = "";
            ring_text.alpha = 1f;

            // Loops until ring_runner is stopped. Each pass retypes the ring text on its own
            // runner, jiggles the tower, then waits half a second.
            while (true)
            {
                TextHelper.bakeText(ring_text, getRingText(), true);
                ring_text_runner.run(DialogueTextWriter.writeDialogueToTextNoFade(ring_text, 0.03f, false));

                yield return Jiggler.jiggle(transform);
                yield return CoroutineLibrary.wait(0.5f);
            }
        }

        // LOCALISATION
        private AssetKey localisation_asset => LocalisationHelper.ui_asset;

        private string loc_ring_key => "ClockTower [ring]";

        private string getRingText()
        {
            // Falls back to the English text when no translation is needed or when the lookup
            // fails.
            if (BraleRoHandler.needs_translation)
            {
                if (BraleRoHandler.instance.translate(localisation_asset, loc_ring_key, out string _result, true))
                {
                    return _result;
                }
            }

            return ringEnglish();
        }

        private string ringEnglish()
        {
            return "RING RING!";
        }
    }
}
