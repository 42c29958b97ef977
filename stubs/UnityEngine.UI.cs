// Stand-in for UnityEngine.UI (uGUI): the components hold their values (text, sprite, colour,
// interactable) and raise their events; nothing is drawn. At the end, the UI module's types of namespace
// UnityEngine (Canvas, CanvasGroup, CanvasRenderer, RectTransformUtility).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		protected static Texture2D s_WhiteTexture => Texture2D.whiteTexture;

		public virtual Color color { get; set; } = Color.white;
		Material m_material;
		/// With none set, a graphic has the default material, as in Unity (never null).
		public virtual Material material { get => m_material ??= new Material((Shader)null); set => m_material = value; }
		public virtual Texture mainTexture => s_WhiteTexture;
		public RectTransform rectTransform => transform as RectTransform;
		public Canvas canvas => GetComponentInParent<Canvas>();
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		protected virtual void UpdateMaterial() { }
		public virtual void SetNativeSize() { }

		/// Unity fills the mesh from here when the graphic is dirty; nothing is drawn here.
		protected virtual void OnPopulateMesh(VertexHelper _vh) => _vh.Clear();
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
		/// Sprite pixels per canvas unit, as Unity works it out (the canvas's reference is 100 by default).
		public float pixelsPerUnit
		{
			get
			{
				float reference = canvas != null ? canvas.referencePixelsPerUnit : 100f;
				return (sprite != null ? sprite.pixelsPerUnit : 100f) / reference;
			}
		}
		/// The rectangle takes the sprite's size in canvas units.
		public override void SetNativeSize()
		{
			if (sprite == null || rectTransform == null) return;
			float ppu = pixelsPerUnit;
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = new Vector2(sprite.rect.width / ppu, sprite.rect.height / ppu);
		}
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		bool m_interactable = true;
		public bool interactable { get => m_interactable; set => m_interactable = value; }
		public Navigation navigation { get; set; } = Navigation.defaultNavigation;
		public enum Transition { None, ColorTint }
		public Transition transition { get; set; } = Transition.ColorTint;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

		/// Interactable when the selectable is, and every CanvasGroup above it (up to one that ignores
		/// its parents) is.
		public virtual bool IsInteractable()
		{
			if (!m_interactable) return false;
			for (var t = transform; t != null; t = t.parent)
			{
				foreach (var g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) return true;
				}
			}
			return true;
		}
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
		[Flags] public enum Mode { None = 0, Automatic = 3 }
		public Mode mode { get; set; }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
		public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	[Serializable]
	public struct ColorBlock : IEquatable<ColorBlock>
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color selectedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }
		public float fadeDuration { get; set; }
		public static ColorBlock defaultColorBlock => new ColorBlock
		{
			normalColor = new Color(1f, 1f, 1f, 1f),
			highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
			pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f),
			selectedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
			disabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5f),
			colorMultiplier = 1f,
			fadeDuration = 0.1f,
		};
		public bool Equals(ColorBlock _o) => normalColor == _o.normalColor && highlightedColor == _o.highlightedColor && pressedColor == _o.pressedColor
			&& selectedColor == _o.selectedColor && disabledColor == _o.disabledColor && colorMultiplier == _o.colorMultiplier && fadeDuration == _o.fadeDuration;
		public override bool Equals(object _o) => _o is ColorBlock b && Equals(b);
		public override int GetHashCode() => HashCode.Combine(normalColor, highlightedColor, pressedColor, selectedColor, disabledColor, colorMultiplier, fadeDuration);
	}

	public class Toggle : Selectable { }

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }

		// what a scene holds of a slider (Unity's serialized fields)
		[SerializeField] float m_MinValue = 0f;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] protected float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		public float minValue { get => m_MinValue; set { m_MinValue = value; set(m_Value, true); } }
		public float maxValue { get => m_MaxValue; set { m_MaxValue = value; set(m_Value, true); } }
		public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; set(m_Value, true); } }

		/// Setting the value clamps it to [minValue, maxValue] (rounded when wholeNumbers) and raises
		/// onValueChanged when it changed.
		public virtual float value { get => wholeNumbers ? Mathf.Round(m_Value) : m_Value; set => set(value, true); }
		public virtual void SetValueWithoutNotify(float _input) => set(_input, false);

		protected virtual void set(float _input, bool _send_callback)
		{
			float v = Mathf.Clamp(_input, Mathf.Min(minValue, maxValue), Mathf.Max(minValue, maxValue));
			if (wholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (_send_callback) onValueChanged.Invoke(v);
		}

		public virtual void OnDrag(PointerEventData _event_data) { }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
		public override Texture mainTexture => texture != null ? texture : s_WhiteTexture;
	}

	#region [Layout]

	/// Layout groups hold their settings; nothing is laid out.
	public abstract class LayoutGroup : UIBehaviour { }

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	#endregion

	#region [Mesh]

	[Serializable]
	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Vector4 tangent;
		public Color32 color;
		public Vector4 uv0;
		public Vector4 uv1;
		public Vector4 uv2;
		public Vector4 uv3;

		public static UIVertex simpleVert => new UIVertex
		{
			position = Vector3.zero,
			normal = new Vector3(0f, 0f, -1f),
			tangent = new Vector4(1f, 0f, 0f, -1f),
			color = new Color32(255, 255, 255, 255),
			uv0 = Vector4.zero, uv1 = Vector4.zero, uv2 = Vector4.zero, uv3 = Vector4.zero,
		};
	}

	/// The vertices and triangles a graphic fills; held, never drawn.
	public class VertexHelper : IDisposable
	{
		readonly List<UIVertex> m_vertices = new List<UIVertex>();
		readonly List<int> m_indices = new List<int>();

		public void Clear() { m_vertices.Clear(); m_indices.Clear(); }
		public void AddVert(UIVertex _v) => m_vertices.Add(_v);
		public void AddTriangle(int _idx0, int _idx1, int _idx2) { m_indices.Add(_idx0); m_indices.Add(_idx1); m_indices.Add(_idx2); }
		public void Dispose() => Clear();
	}

	#endregion
}

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		// what a scene holds of a canvas: the camera it renders through (Screen Space - Camera)
		[SerializeField] Camera m_Camera;
		public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
		public float referencePixelsPerUnit { get; set; } = 100f;
	}

	/// Alpha, interactable and blocksRaycasts of a group; interactable is read by the group's
	/// selectables through Selectable.IsInteractable.
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get => m_alpha; set => m_alpha = Mathf.Clamp01(value); }
		float m_alpha = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	/// Draws a graphic in Unity; here only required by the line renderers.
	public sealed class CanvasRenderer : Component { }

	public static class RectTransformUtility
	{
		/// With no camera (an overlay canvas) screen and world points are one; with a camera the point
		/// goes through the camera's ScreenToWorldPoint on the rectangle's plane.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform _rect, Vector2 _screen_point, Camera _camera, out Vector2 _local_point)
		{
			ScreenPointToWorldPointInRectangle(_rect, _screen_point, _camera, out Vector3 world);
			_local_point = _rect.InverseTransformPoint(world);
			return true;
		}
		public static bool ScreenPointToWorldPointInRectangle(RectTransform _rect, Vector2 _screen_point, Camera _camera, out Vector3 _world_point)
		{
			if (_camera == null) { _world_point = new Vector3(_screen_point.x, _screen_point.y, _rect.position.z); return true; }
			float depth = _rect.position.z - _camera.transform.position.z;
			_world_point = _camera.ScreenToWorldPoint(new Vector3(_screen_point.x, _screen_point.y, depth));
			_world_point.z = _rect.position.z;
			return true;
		}
	}
}
