/*
 * Hover panel that explains a quirk or clue next to the hovered element. explainText sets the
 * text, grows the panel's height to fit it and moves the panel, then asks the hover menu base to
 * open for that element. With set_pos, the panel flies to a fixed spot with a tilt and flies back
 * to close_position when closing. Without it, the panel follows the hovered element by an offset
 * and stays where it is on closing.
 */
using UnityEngine;
using TMPro;
using GaldeRex.Coroutines;

using GaldeRex.Menus;
using BraleRo;
using GaldeRex.PropertyDrawers;
using static GaldeRex.Extensions.Vector.VectorExtensions;

namespace Visual
{
    public class CaseQuirkExplanation : HoverMenu
    {
        [Header("References"), SerializeField] private TMP_Text explanation_text = null;

        [Header("Settings"), SerializeField] private bool set_pos = false;
        /// <summary>
        /// hover_offset is used only when set_pos is off; the three fields below are used only when
        /// it is on.
        /// </summary>
        [ConditionalField("set_pos", false, false), SerializeField] private Vector2 hover_offset = new Vector2(0, 625);
        [ConditionalField("set_pos"), SerializeField] private Vector2 hover_position = new Vector2(0, 625);
        [ConditionalField("set_pos"),SerializeField] private Vector2 close_position = new Vector2(0, 625);
        [ConditionalField("set_pos"), SerializeField] private Vector2 rotation_off_on = new Vector2(0, 5);

        public RectTransform rect_trans => transform as RectTransform;

        private CoroutineRunner movement_runner = null; 
        private CoroutineRunner rotation_runner = null;

        private CoroutineRunner scale_runner = null;

        protected override void Awake()
        {
            base.Awake();
            movement_runner = new CoroutineRunner(this);
            rotation_runner = new CoroutineRunner(this);
            scale_runner = new CoroutineRunner(this);
        }

        public void explainText(MonoBehaviour _mono, string _explanation)
        {
            explanation_text.text = _explanation;

            // The mesh is rebuilt first so that renderedHeight reflects the new text.
            explanation_text.ForceMeshUpdate();

            // The target height is the rendered height plus the text's bottom inset minus its top
            // offset. For example, 200 rendered with offsetMin.y 20 and offsetMax.y -20 gives 240,
            // while the width stays as it is.
            scale_runner.run(CoroutineLibrary.expandSizeDelta(rect_trans, new Vector2(rect_trans.sizeDelta.x, explanation_text.renderedHeight + (explanation_text.transform as RectTransform).offsetMin.y - (explanation_text.transform as RectTransform).offsetMax.y), 0.35f, CoroutineExtensions.easeInOutFunc));


            if (set_pos)
            {
                movement_runner.run(CoroutineLibrary.anchoredMove(rect_trans, hover_position, 0.5f, CoroutineExtensions.easeOutBackFunc));
                // rotation_off_on.y is the open angle and .x is the closed angle used in
                // onMenuClosing.
                rotation_runner.run(CoroutineLibrary.rotateTransformSmart(rect_trans, rotation_off_on.y, 0.5f, CoroutineExtensions.easeOutBackFunc));
            }
            else 
            {
                movement_runner.run(CoroutineLibrary.anchoredMove(rect_trans, _mono.transform.localPosition.addVector2(hover_offset), 0.35f, CoroutineExtensions.easeInOutFunc));
            }
            //Try to open this hover window
            tryOpen(_mono);
        }

        protected override void onMenuClosing()
        {
            if (!set_pos) return;

            movement_runner.run(CoroutineLibrary.anchoredMove(rect_trans, close_position, 0.5f, CoroutineExtensions.easeInBackFunc));
            rotation_runner.run(CoroutineLibrary.rotateTransformSmart(rect_trans, rotation_off_on.x, 0.5f, CoroutineExtensions.easeInBackFunc));
        }
    }
}
