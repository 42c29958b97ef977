/*
 * Adds a text label that is rewritten on every progress change through the onProgressSet hook,
 * using the value after capping and the range.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GaldeRex.PropertyDrawers;

namespace GaldeRex.UI {
    [AddComponentMenu("GaldeRex/UI/ProgressBarText")]
    public class ProgressBarText : ProgressBar {
        [Header("Reference")]
        [SerializeField] private TMP_Text text;

        [Header("Settings")]
        [SerializeField] private string text_format = "{V}/{M}";

        /// <summary>
        /// When on, the values are floored to integers and both format strings are ignored.
        /// </summary>
        [SerializeField] private bool floor_values;
        [SerializeField] [ConditionalField(nameof(floor_values), false, false)] private string value_format = "0.0";
        [SerializeField] [ConditionalField(nameof(floor_values), false, false)] private string min_max_format = "0";

        protected override void onProgressSet(float _value, float _min, float _max) {
            base.onProgressSet(_value, _min, _max);
            string value = floor_values ? Mathf.FloorToInt(_value).ToString() : _value.ToString(value_format);
            string max = floor_values ? Mathf.FloorToInt(_max).ToString() : _max.ToString(min_max_format);
            string min = floor_values ? Mathf.FloorToInt(_min).ToString() : _min.ToString(min_max_format);

            // The placeholders are case-sensitive: {V} is the value, {M} the max and {m} the min.
            // For example, the default {V}/{M} with value 7.6, max 10 and floor_values on gives
            // 7/10.
            text.text = text_format.Replace("{V}", value).Replace("{M}", max).Replace("{m}", min);
        }
    }
}
