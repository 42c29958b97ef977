/*
 * Draws a string on the board as a UI Image stretched and rotated between two points. The rect
 * sits at the start point, its width becomes the distance to the end point, and its z rotation
 * turns it toward that point. recalculateString follows the two pins, the start and end setters
 * place it freely, and retractString shrinks it away.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Vector;
using UnityEngine;
using UnityEngine.UI;

namespace Visual
{
    /// <summary>
    /// Visual representation of a String on the board.
    /// </summary>
    public class ConnectionString : ConnectionStringBase
    {
        [Header("References")]
        [SerializeField] private Image string_image;

        /// <summary>
        /// The point the string is measured from: a base string uses its own position, and any
        /// other string uses the starting pin's position.
        /// </summary>
        private Vector2 anchor_position => is_base_string ? rect_trans.localPosition : starting_pin.value.rect_trans.localPosition;

        private RectTransform rect_trans => transform as RectTransform;

        /// <summary>
        /// The tuple stores the colour index and yields the colour in one expression, so both are
        /// always set together.
        /// </summary>
        public override void setStringColour(int _colour_index, Color _colour) { string_image.color = (colour_index = _colour_index, _colour).Item2; }
        public override Color getStringColour() { return string_image.color; }

        protected override void retractString(bool _destroy = true)
        {
            // Shrinks the width to 1 over 0.35 seconds while keeping the height, and destroys the
            // object afterwards only when _destroy is set.
            CoroutineLibrary.start
                (
                    CoroutineLibrary.addCallback(
                        CoroutineLibrary.expandSizeDelta(rect_trans, new Vector2(1f, rect_trans.sizeDelta.y), 0.35f, CoroutineExtensions.easeInOutFunc)
                    ,
                        () => 
                        { 
                            if (_destroy) { Destroy(gameObject); } 
                        }
                    )
                , this);
        }

        private void stringToPosition(Vector2 _position)
        {
            // The width is the distance from the anchor to the target. For example, anchor (0,0)
            // and target (30,40) give width 50.
            Vector2 _difference = anchor_position - _position;
            rect_trans.sizeDelta = new Vector2(_difference.magnitude, rect_trans.sizeDelta.y);

            float _rot = _difference.normalized.toDegrees();
            rect_trans.localEulerAngles = new Vector3(0f, 0f, 180f + _rot);
        }

        public override void recalculateString()
        {
            rect_trans.localPosition = starting_pin.value.transform.localPosition;

            stringToPosition(ending_pin.value.transform.localPosition);
        }

        public override void setStringStartPosition(Vector2 _pos) { rect_trans.localPosition = _pos; }
        public override void setStringEndPosition(Vector2 _pos) { stringToPosition(_pos); }
    }
}
