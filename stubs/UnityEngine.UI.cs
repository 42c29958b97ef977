// Stand-in for UnityEngine.UI (uGUI): the components hold their values (text, sprite, colour,
// interactable) and raise their events; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public virtual Material material { get; set; }
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => transform as RectTransform;
		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void CrossFadeAlpha(float _alpha, float _duration, bool _ignore_time_scale) => color = new Color(color.r, color.g, color.b, _alpha);
		public virtual void CrossFadeColor(Color _colour, float _duration, bool _ignore_time_scale, bool _use_alpha) => color = _colour;
	}

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable { get; set; } = true;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get => sprite; set => sprite = value; }
		public Type type { get; set; }
		public FillMethod fillMethod { get; set; }
		public float fillAmount { get; set; } = 1f;
		public bool fillClockwise { get; set; } = true;
		public int fillOrigin { get; set; }
		public bool preserveAspect { get; set; }
		public void SetNativeSize() { }
	}

	public class Selectable : UIBehaviour
	{
		bool m_interactable = true;
		public bool interactable { get => m_interactable; set => m_interactable = value; }
		public Graphic targetGraphic { get; set; }
		public Navigation navigation { get; set; } = Navigation.defaultNavigation;
		public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
		public virtual bool IsInteractable() => m_interactable;
		public virtual void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);
		public virtual void OnSelect(BaseEventData _event_data) { }
		public virtual void OnDeselect(BaseEventData _event_data) { }
		public virtual void OnPointerEnter(PointerEventData _event_data) { }
		public virtual void OnPointerExit(PointerEventData _event_data) { }
		public virtual void OnPointerDown(PointerEventData _event_data) { }
		public virtual void OnPointerUp(PointerEventData _event_data) { }
		public virtual Selectable FindSelectableOnUp() => navigation.selectOnUp;
		public virtual Selectable FindSelectableOnDown() => navigation.selectOnDown;
		public virtual Selectable FindSelectableOnLeft() => navigation.selectOnLeft;
		public virtual Selectable FindSelectableOnRight() => navigation.selectOnRight;
	}

	[Serializable]
	public struct Navigation
	{
		[Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode { get; set; }
		public bool wrapAround { get; set; }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
		public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		public virtual void OnPointerClick(PointerEventData _event_data) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
		public virtual void OnSubmit(BaseEventData _event_data) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
	}
}
