/*
 * Lays out a description text with an icon beside it. setUp fills both and sets a minimum height
 * of the icon's height plus 5. sizeText sets the text box to its rendered height, never below that
 * minimum, and adds it to a running total so that callers can stack sections. When space runs
 * short, calculateMaxHeightChange and reduceTextHeightBy shrink the box and switch on auto-sizing.
 */
using GaldeRex.Extensions.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Codex {
    public class CodexPageText : MonoBehaviour {

        [Header("References")]
        [SerializeField] protected TMP_Text description;
        [SerializeField] protected Image description_icon;

        /// <summary>
        /// Stays 100 until setUp replaces it with a value based on the icon.
        /// </summary>
        private float min_text_size = 100;

        public TMP_Text getText() {
            return description;
        }

        public void setUp(string _description, Sprite _icon) {
            description.text = _description;
            // Forces layout now, so that renderedHeight read in sizeText matches the new text.
            description.ForceMeshUpdate();
            description_icon.sprite = _icon;
            description_icon.sizeToFit();
            min_text_size = description_icon.rectTransform.sizeDelta.y + 5;
        }

        public float sizeText(float _total_height) {
            float text_height = description.renderedHeight;
            // Text shorter than the icon is padded to the minimum and left-aligned. For example,
            // an icon 60 tall gives a minimum of 65, so text rendering 40 tall becomes 65.
            if (text_height < min_text_size) {
                text_height = min_text_size;
                description.alignment = TextAlignmentOptions.Left;
            }

            description.rectTransform.sizeDelta = new Vector2(description.rectTransform.sizeDelta.x, text_height);
            return _total_height + text_height;
        }

        public float calculateMaxHeightChange() {
            // Half the slack above the minimum: a height of 165 with a minimum of 65 gives 50.
            return (description.rectTransform.sizeDelta.y - min_text_size) / 2f;
        }

        public void reduceTextHeightBy(float _size) {
            description.rectTransform.sizeDelta = new Vector2(description.rectTransform.sizeDelta.x, description.rectTransform.sizeDelta.y - _size);

            // Auto-sizing is set up only once, letting the font shrink to half its current size to
            // fit the smaller box.
            if (!description.enableAutoSizing) {
                description.fontSizeMax = description.fontSize;
                description.fontSizeMin = description.fontSize * 0.5f;
                description.enableAutoSizing = true;
            }
        }

        private void Reset() {
            description = GetComponent<TMP_Text>();
            description_icon = GetComponentInChildren<Image>();
        }

    }
}
