// Stand-in for UnityEngine.EventSystems: the UI event system's types. There is no pointer here: events
// reach handlers only when code raises them (ExecuteEvents), and the selection is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnValidate() { }
		protected virtual void OnRectTransformDimensionsChange() { }
		public virtual bool IsActive() => isActiveAndEnabled;
		public bool IsDestroyed() => this == null;
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData _event_data); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData _event_data); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData _event_data); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData _event_data); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData _event_data); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData _event_data); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData _event_data); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData _event_data); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData _event_data); }
	public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData _event_data); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData _event_data); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData _event_data); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData _event_data); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData _event_data); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData _event_data); }

	public class AbstractEventData
	{
		protected bool m_Used;
		public virtual bool used => m_Used;
		public virtual void Use() => m_Used = true;
		public virtual void Reset() => m_Used = false;
	}

	public class BaseEventData : AbstractEventData
	{
		readonly EventSystem m_event_system;
		public BaseEventData(EventSystem _event_system) { m_event_system = _event_system; }
		/// The event system's selection: setting it selects the object.
		public GameObject selectedObject
		{
			get => m_event_system != null ? m_event_system.currentSelectedGameObject : null;
			set { if (m_event_system != null) m_event_system.SetSelectedGameObject(value, this); }
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public PointerEventData(EventSystem _event_system) : base(_event_system) { }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public InputButton button { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public int clickCount { get; set; }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }
		public GameObject firstSelectedGameObject { get; set; }
		public bool sendNavigationEvents { get; set; } = true;
		public bool alreadySelecting { get; private set; }

		protected override void OnEnable() { if (current == null) current = this; }
		protected override void OnDisable() { if (current == this) current = null; }

		public void SetSelectedGameObject(GameObject _selected) => SetSelectedGameObject(_selected, new BaseEventData(this));
		public void SetSelectedGameObject(GameObject _selected, BaseEventData _pointer)
		{
			if (alreadySelecting || _selected == currentSelectedGameObject) return;
			alreadySelecting = true;
			ExecuteEvents.Execute<IDeselectHandler>(currentSelectedGameObject, _pointer, (h, d) => h.OnDeselect(d));
			currentSelectedGameObject = _selected;
			ExecuteEvents.Execute<ISelectHandler>(currentSelectedGameObject, _pointer, (h, d) => h.OnSelect(d));
			alreadySelecting = false;
		}
		public bool IsPointerOverGameObject() => false;
		public void RaycastAll(PointerEventData _event_data, List<RaycastResult> _results) => _results.Clear();
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public abstract class BaseInputModule : UIBehaviour { }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 _handler, BaseEventData _event_data);

		public static bool Execute<T>(GameObject _target, BaseEventData _event_data, EventFunction<T> _functor) where T : IEventSystemHandler
		{
			if (_target == null) return false;
			var handlers = _target.GetComponents<T>();
			foreach (var h in handlers) if (!(h is Behaviour b) || b.isActiveAndEnabled) _functor(h, _event_data);
			return handlers.Length > 0;
		}
	}
}
