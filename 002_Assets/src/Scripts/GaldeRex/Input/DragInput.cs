/*
 * Turns raw pointer events into click, drag and hover hooks for subclasses. A left or right press
 * starts a per-button coroutine that waits 0.15 and then calls onDragStart. A release while that
 * coroutine is still running stops it and counts as a click, while a later release ends the drag.
 * Hover enter and exit pass straight through.
 */
using System.Collections;
using UnityEngine;

using GaldeRex.Coroutines;
using UnityEngine.EventSystems;

namespace GaldeRex.Input
{
    public abstract class DragInput : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// One runner per button, so left and right presses make their click-or-drag decisions
        /// independently.
        /// </summary>
        protected CoroutineRunner left_drag_convert;
        protected CoroutineRunner right_drag_convert;

        private void Awake()
        {
            left_drag_convert = new CoroutineRunner(this);
            right_drag_convert = new CoroutineRunner(this);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            onStartHover(eventData);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            onEndHover(eventData);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Middle and other buttons start no conversion, so they produce neither clicks nor
            // drags.
            if(eventData.button == PointerEventData.InputButton.Left)
            {
                left_drag_convert.run(convertToDrag(eventData.button));
            }
            else if (eventData.button == PointerEventData.InputButton.Right)
            {
                right_drag_convert.run(convertToDrag(eventData.button));
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                // Example: press and release within 0.15 and the coroutine is still running, which
                // gives a click. Hold longer and onDragStart fires first, so the release then
                // calls onDragEnd.
                if (left_drag_convert.is_running)
                {
                    left_drag_convert.stop();
                    onLeftClick(eventData);
                }
                else
                {
                    onDragEnd(eventData);
                }
            }
            else if (eventData.button == PointerEventData.InputButton.Right)
            {
                if (right_drag_convert.is_running)
                {
                    right_drag_convert.stop();
                    onRightClick(eventData);
                }
                else
                {
                    onDragEnd(eventData);
                }
            }
        }

        /// <summary>
        /// onDragEnd receives the release event, so subclasses read which button ended the drag
        /// from eventData.button.
        /// </summary>
        abstract protected void onDragStart(PointerEventData.InputButton _input);
        abstract protected void onDragEnd(PointerEventData eventData);

        protected virtual IEnumerator convertToDrag(PointerEventData.InputButton _input)
        {
            yield return CoroutineLibrary.wait(0.15f);
            onDragStart(_input);
        }

        protected virtual void onLeftClick(PointerEventData eventData)
        {
        }
        
        protected virtual void onRightClick(PointerEventData eventData)
        {
        }

        protected virtual void onStartHover(PointerEventData eventData)
        {
        }

        protected virtual void onEndHover(PointerEventData eventData)
        {
        }
    }
}
