/*
 * Base for components that reshape a TextMeshPro text's geometry, leaving the actual warping to
 * subclasses. Every change goes through the public warpText, which regenerates the mesh, skips
 * empty text and passes the text info on with the scale multiplied by five. setScale and setText
 * warp again only when their value actually changes.
 */
using UnityEngine;
using TMPro;
using GaldeRex.PropertyDrawers;

namespace GaldeRex.UI {
    public abstract class CustomShapeText : MonoBehaviour {
        [SerializeField] protected TMP_Text text;

        [Header("Settings")]
        [SerializeField] private bool set_on_start = true;
        [SerializeField] [Range(0.1f, 100.0f)] protected float curve_scale = 1.0f;

        public float CurveScale {
            get { return curve_scale; }
            set { setScale(value); }
        }
        /// <summary>
        /// The scale handed to subclasses; for example, a curve_scale of 1.0 reaches warpText(info,
        /// scale) as 5.0.
        /// </summary>
        protected virtual float actual_curve_scale { get { return curve_scale * 5.0f; } }

        protected abstract void warpText(TMP_TextInfo _text_info, float _scale);

        protected virtual void Start() {
            if (!set_on_start) {
                return;
            }
            warpText();
        }

        public void setScale(float _curve_scale) {
            if (curve_scale == _curve_scale) {
                return;
            }
            curve_scale = _curve_scale;
            warpText();
        }

        public void setText(string _text) {
            if (_text == text.text) {
                return;
            }
            text.text = _text;
            warpText();
        }

        public void warpText() {
            // Regenerating first makes textInfo reflect the current text, so warping starts from
            // fresh geometry.
            text.ForceMeshUpdate();
            TMP_TextInfo text_info = text.textInfo;
            if (text_info.characterCount == 0) return;

            warpText(text_info, actual_curve_scale);
        }

        protected virtual void Reset() {
            // Runs when the component is added or reset in the editor and picks up a TMP_Text on
            // the same object.
            text = GetComponent<TMP_Text>();
        }
    }
}
