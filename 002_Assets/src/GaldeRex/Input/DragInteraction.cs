/*
 * Exposes the click, drag and hover hooks of DragInput as inspector-assigned UnityEvents, so scene
 * objects can react to pointer input without subclassing. DragInput's pointer handlers decide
 * which hook fires. Each override here only forwards its argument to the matching event and keeps
 * no state of its own.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace GaldeRex.Input
{
    [AddComponentMenu("GaldeRex/Input/DragInteraction")]
    public class DragInteraction : DragInput
    {
        /// <summary>
        /// Drag start carries only the button held past the drag delay, not the pointer data,
        /// because DragInput's delayed conversion passes on only the button.
        /// </summary>
        [SerializeField, Header("Callbacks")] private UnityEvent<PointerEventData.InputButton> start_drag;
        [SerializeField] private UnityEvent<PointerEventData> end_drag;
        [SerializeField] private UnityEvent<PointerEventData> left_click;
        [SerializeField] private UnityEvent<PointerEventData> right_click;
        [SerializeField] private UnityEvent<PointerEventData> start_hover;
        [SerializeField] private UnityEvent<PointerEventData> end_hover;

        protected override void onDragStart(PointerEventData.InputButton _input)
        {
            start_drag.Invoke(_input);
        }

        protected override void onDragEnd(PointerEventData eventData)
        {
            end_drag.Invoke(eventData);
        }

        protected override void onLeftClick(PointerEventData eventData)
        {
            left_click.Invoke(eventData);
        }

        protected override void onRightClick(PointerEventData eventData)
        {
            right_click.Invoke(eventData);
        }

        protected override void onStartHover(PointerEventData eventData)
        {
            start_hover.Invoke(eventData);
        }

        protected override void onEndHover(PointerEventData eventData)
        {
            end_hover.Invoke(eventData);
        }
    }
}
