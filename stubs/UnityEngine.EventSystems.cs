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
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData _event_data); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData _event_data); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData _event_data); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData _event_data); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData _event_data); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData _event_data); }

	public class AbstractEventData
	{
	}

	public class BaseEventData : AbstractEventData
	{
		readonly EventSystem m_event_system;
		public BaseEventData(EventSystem _event_system) { m_event_system = _event_system; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public PointerEventData(EventSystem _event_system) : base(_event_system) { }
		public InputButton button { get; set; }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }
		public bool alreadySelecting { get; private set; }

		protected override void OnEnable() { if (current == null) current = this; }
		/// <summary>
		/// In Unity, another enabled event system then becomes current. Here current stays null
		/// until some event system is enabled again.
		/// </summary>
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
			// Unity counts only the handlers it actually called. Here disabled handlers count too,
			// so true can come back when no handler was called.
			return handlers.Length > 0;
		}
	}
}
