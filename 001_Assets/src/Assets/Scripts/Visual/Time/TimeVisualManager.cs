/*
 * Animates a clock for hours spent. progressTime spins the minute hand to a random angle and then
 * leaves it creeping. It turns the hour hand to the angle configured for the hour modulo 12 and
 * counts the label up from the previous total. Awake builds the runners and the random source that
 * progressTime needs, and Start writes the localised title.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Numbers;
using GaldeRex.Extensions.Random;
using GaldeRex.Serializable;
using BraleRo;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Visual
{
    public class TimeVisualManager : MonoBehaviour, IAmLocalised
    {
        [Header("References")]
        [SerializeField] private TMP_Text title_text;
        [SerializeField] private TMP_Text time_passed;
        [SerializeField] private RectTransform hour_hand;
        [SerializeField] private RectTransform min_hand;

        /// <summary>
        /// Hand angle per hour, keyed by the value of modNoNegative(12) that progressTime looks up,
        /// so each key it can produce needs an entry.
        /// </summary>
        [SerializeField] private SerializableDictionary<int, float> hour_pos = new SerializableDictionary<int, float>();

        private int current_hours_spent;

        private CoroutineRunner time_string_runner;
        private CoroutineRunner hour_runner;
        private CoroutineRunner min_runner;

        private System.Random random;

        private void Awake()
        {
            hour_runner = new CoroutineRunner(this);
            min_runner = new CoroutineRunner(this);
            random = RandomExtensions.freshRandom();
            time_string_runner = new CoroutineRunner(this);
        }

        private void Start()
        {
            string title = Localisation.LocalisationHelper.checkTranslation(localisation_asset, loc_time_passed_key, getTimePassEnglish, false);

            // The text marker is removed from the title and {h} is replaced with a newline and
            // indent, so the English title reads Hours, then Passed on the next line.
            title_text.text = title.Replace(Localisation.LocalisationHelper.text_marker_1, "").Replace("{h}", offsetString);
        }

        public void progressTime(int _total_hours_spent)
        {
            progressMinuteNeedle(_total_hours_spent - current_hours_spent);
            progressHourNeedle(_total_hours_spent.modNoNegative(12));

            time_string_runner.run(CoroutineLibrary.countDown(time_passed, "", "", current_hours_spent, _total_hours_spent, 0.4f, CoroutineExtensions.easeInOutFunc));

            // Stored after the countdown starts, so the label counts from the previous total to
            // the new one.
            current_hours_spent = _total_hours_spent;
        }

        private void progressMinuteNeedle(int _hours_passed)
        {
            // Picks a random target between -360 and 0 degrees. After the 1 s eased turn, the
            // callback leaves the hand creeping at -0.1 degrees per second until the next call
            // replaces it.
            float target_angle = random.nextFloat(-360f, 0f);

            // When the current z reads negative, the target is pushed a further full turn down.
            if (min_hand.transform.localEulerAngles.z < 0f) target_angle -= 360f;

            min_runner.run(CoroutineLibrary.addCallback(
                CoroutineLibrary.rotateTransformDirection(min_hand.transform, target_angle, 1f, true, CoroutineExtensions.easeInOutFunc),
                () => min_runner.run(rotateContinuous(min_hand, -0.1f))));
        }

        private void progressHourNeedle(int _hours_12)
        {
            float target_angle = hour_pos[_hours_12];

            // A target more than a full turn below the current angle is raised by 360: from 350
            // with a target of -20 the difference is -370, so the target becomes 340.
            if (target_angle - hour_hand.transform.localEulerAngles.z < -360f) target_angle += 360f;

            hour_runner.run(CoroutineLibrary.rotateTransformDirection(hour_hand.transform, target_angle, 1f, true, CoroutineExtensions.easeInOutFunc));
        }

        private IEnumerator rotateContinuous(Transform _trans, float _speed)
        {
            // Never ends by itself; it runs until min_runner is given another coroutine.
            while (true)
            {
                _trans.localEulerAngles += new Vector3(0f, 0f, _speed * Time.deltaTime);
                yield return null;
            }
        }

        private string getTimePassEnglish()
        {
            return "Hours{h}Passed";
        }

        private string offsetString => "\n    ";

        private string loc_time_passed_key => "Time [pass]";

        private AssetKey localisation_asset => Localisation.LocalisationHelper.ui_asset;
    }
}
