/*
 * Shows a single shared popup with the error text of whatever the pointer is over, either an error
 * marker or a suspect. Each open call does nothing when its source has no error. Otherwise it
 * claims the menu for that source, moves it to the source's world position, shifts it in local
 * space and sets the text.
 */
using GaldeRex.Extensions.Vector;
using GaldeRex.Menus;
using TMPro;
using UnityEngine;

namespace LevelEditor
{
    public class LEProblemHighlighter : HoverMenu
    {
        #region References

        [SerializeField, Header("References")] private TMP_Text text;

        #endregion

        #region Opening

        public void openFromErrorMarker(LEErrorMarker _marker)
        {
            if (!_marker.current_error.is_some) return;

            tryOpen(_marker);
            transform.position = _marker.transform.position;
            // Setting the world position first and then adding the marker's offset locally places
            // the popup relative to the marker. xy() drops z before the 2D offset is added.
            transform.localPosition = transform.localPosition.xy() + _marker.highlighter_offset;
            text.text = _marker.current_error.value;
        }

        public void openFromSuspect(LESuspect _suspect)
        {
            if (!_suspect.error_string.is_some) return;
            tryOpen(_suspect);
            transform.position = _suspect.transform.position;
            // Moves the popup left by the suspect's width plus 50 and down by 50, so a suspect 200
            // wide gives a shift of (-250, -50).
            transform.localPosition = transform.localPosition.xy() - new Vector2(((RectTransform)_suspect.transform).sizeDelta.x + 50, 50);
            text.text = _suspect.error_string.value;
        }

        #endregion
    }
}
