/*
 * Marks an error on one editor element and keeps the current error text while the marker is open.
 * openWithError stores the text and then opens the menu, and closing clears it, so current_error
 * has a value only while the marker is shown. Hovering asks the problem highlighter to show or
 * hide the text.
 */
using GaldeRex.Maybe;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LevelEditor
{
    public class LEErrorMarker : MenuBase
    {
        #region Parameters

        public Maybe<string> current_error { get; private set; } = new Maybe<string>();
        [SerializeField] private LEProblemHighlighter problem_highlighter;
        /// <summary>
        /// Set by the owner to place the popup away from the marker in local space.
        /// </summary>
        public Vector2 highlighter_offset = Vector2.zero;
        #endregion

        #region Set Up

        /// <summary>
        /// Replaces the inspector reference, so one highlighter can serve markers made at runtime.
        /// </summary>
        public void setReference(LEProblemHighlighter _highlighter) => problem_highlighter = _highlighter;

        #endregion

        #region Open/Close

        public void openWithError(string _error)
        {
            // Stored before opening, so anything that reacts to the open already sees the new
            // text.
            current_error = _error.maybe();
            base.openMenu();
        }

        protected override void onMenuClosing()
        {
            current_error = new Maybe<string>();
            base.onMenuClosing();
        }

        #endregion

        #region Hover

        public void onHover(bool _start)
        {
            // Opening has no effect while there is no error, because the highlighter checks
            // current_error first.
            if (_start) problem_highlighter.openFromErrorMarker(this);
            else problem_highlighter.tryClose(this);
        }

        #endregion
    }
}
