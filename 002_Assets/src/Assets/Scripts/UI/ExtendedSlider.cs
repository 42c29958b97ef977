/*
 * Extends Unity's Slider with a handle colour that switches between two colours on select and
 * deselect, plus an optional label showing the value. The label is refreshed from Start,
 * SetValueWithoutNotify and OnDrag, each time after the base Slider has handled the call. When
 * has_text is on, the label gets the same colour as the handle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using GaldeRex.Extensions.Collections;
using GaldeRex.PropertyDrawers;

namespace GaldeRex.UI {
    [AddComponentMenu("GaldeRex/UI/ExtendedSlider")]
    public class ExtendedSlider : Slider {
        [Header("Extended Slider")]
        [SerializeField] private Image handle;

        [Header("Handle Text")]
        [SerializeField] private bool has_text;
        [SerializeField] [ConditionalField(nameof(has_text))] private TMP_Text slider_text;
        [SerializeField] [ConditionalField(nameof(has_text))] private bool set_text_to_value = false;
        /// <summary>
        /// Numeric format string passed to float.ToString; for example, 0.00 turns 0.5 into 0.50.
        /// </summary>
        [SerializeField] [ConditionalField(nameof(set_text_to_value))] private string value_format = "0.00";

        [SerializeField] private Color normal_colour;
        [SerializeField] private Color selected_colour;

        protected override void Start() {
            base.Start();
            checkAndSetText(value);
        }

        public override void SetValueWithoutNotify(float input) {
            base.SetValueWithoutNotify(input);
            checkAndSetText(input);
        }

        public override void OnSelect(BaseEventData eventData) {
            base.OnSelect(eventData);
            setColour(selected_colour);
        }

        public override void OnDeselect(BaseEventData eventData) {
            base.OnDeselect(eventData);
            setColour(normal_colour);
        }

        /// <summary>
        /// handle must always be assigned, while slider_text is needed only when has_text is set.
        /// </summary>
        private void setColour(Color _colour) {
            if (has_text) {
                slider_text.color = _colour;
            }
            handle.color = _colour;
        }

        public override void OnDrag(PointerEventData eventData) {
            base.OnDrag(eventData);
            checkAndSetText(value);
        }

        private void checkAndSetText(float _value) {
            // Both flags are required, because has_text on its own lets the label be coloured
            // without showing the value.
            if (has_text && set_text_to_value) {
                slider_text.text = _value.ToString(value_format);
            }
        }
    }
}
