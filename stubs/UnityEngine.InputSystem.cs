// Stand-in for Unity's Input System package (UnityEngine.InputSystem and the sub-namespaces the project
// names). No device is connected on this machine: Keyboard.current, Mouse.current, Pointer.current,
// Touchscreen.current and Gamepad.current are null, device lists are empty and controls read their
// resting values. Actions, maps and assets are real objects that keep their enabled state; nothing
// raises an action here, since no control is bound. A device object holds its controls and their values
// (setValue); a mouse is plugged in (MakeCurrent) only where the start drags as a player does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
	using UnityEngine.InputSystem.Controls;
	using UnityEngine.InputSystem.LowLevel;
	using UnityEngine.InputSystem.Utilities;

	#region [Actions]

	public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

	public class InputAction
	{
		public struct CallbackContext
		{
			readonly object m_value;

			public InputActionPhase phase { get; }
			public bool started => phase == InputActionPhase.Started;
			public bool performed => phase == InputActionPhase.Performed;
			public bool canceled => phase == InputActionPhase.Canceled;
			/// <summary>
			/// The package throws when the control's value is of another type. Here a mismatched or
			/// missing value quietly gives default(TValue), for example Vector2.zero.
			/// </summary>
			public TValue ReadValue<TValue>() where TValue : struct => m_value is TValue v ? v : default;
		}

		object m_value;
		bool m_pressed;

		public InputAction(string _name = null) { name = _name ?? ""; }

		public string name { get; }
		public InputActionMap actionMap { get; internal set; }
		public bool enabled { get; private set; }
		public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;

		public void Enable()
		{
			if (enabled) return;
			enabled = true;
			phase = InputActionPhase.Waiting;
		}

		public void Disable()
		{
			if (!enabled) return;
			enabled = false;
			m_pressed = false;
			m_value = null;
			phase = InputActionPhase.Disabled;
		}

		public override string ToString() => actionMap == null ? name : $"{actionMap.name}/{name}";
	}

	public class InputActionMap
	{
		readonly List<InputAction> m_actions = new List<InputAction>();

		public InputActionMap(string _name = null) { name = _name ?? ""; }

		public string name { get; }
		public bool enabled { get; private set; }

		public void Enable() { enabled = true; foreach (var a in m_actions) a.Enable(); }
		public void Disable() { enabled = false; foreach (var a in m_actions) a.Disable(); }
	}

	public class InputActionAsset : ScriptableObject
	{
		readonly List<InputActionMap> m_maps = new List<InputActionMap>();
		bool m_enabled;

		/// <summary>Enables every map, and the maps made later.</summary>
		public void Enable() { m_enabled = true; foreach (var m in m_maps) m.Enable(); }
		public void Disable() { m_enabled = false; foreach (var m in m_maps) m.Disable(); }
	}

	#endregion

	#region [PlayerInput]

	public class PlayerInput : MonoBehaviour
	{
		InputActionAsset m_actions;
		InputActionMap m_current_map;
		InputDevice[] m_devices = new InputDevice[0];

		/// <summary>The player's actions; made empty on first use, its actions made when named.</summary>
		public InputActionAsset actions
		{
			get
			{
				if (m_actions == null) m_actions = ScriptableObject.CreateInstance<InputActionAsset>();
				return m_actions;
			}
			set => m_actions = value;
		}

		public string currentControlScheme { get; private set; } = "Keyboard&Mouse";
		public ReadOnlyArray<InputDevice> devices => new ReadOnlyArray<InputDevice>(m_devices);

		public event Action<PlayerInput> onControlsChanged;

		void OnEnable()
		{
			if (m_current_map != null) m_current_map.Enable();
			else actions.Enable();
		}

		void OnDisable() => actions.Disable();

		/// <summary>Makes that scheme (and those devices) the player's; raises onControlsChanged when either changes.</summary>
		public bool SwitchCurrentControlScheme(string _control_scheme, params InputDevice[] _devices)
		{
			_devices = _devices ?? new InputDevice[0];
			bool changed = currentControlScheme != _control_scheme || !m_devices.SequenceEqual(_devices);
			currentControlScheme = _control_scheme;
			m_devices = _devices.ToArray();
			if (changed) onControlsChanged?.Invoke(this);
			return true;
		}
	}

	#endregion

	#region [Devices]

	public abstract class InputControl
	{
		protected InputControl(InputDevice _device, string _name, string _display_name = null)
		{
			device = _device ?? this as InputDevice;
			name = _name;
			displayName = _display_name ?? _name;
		}

		public string name { get; }
		public string displayName { get; protected set; }
		public InputDevice device { get; }
		public override string ToString() => device == null || device == this ? name : $"{device.name}/{name}";
	}

	/// <summary>A control holding a value: its resting value until setValue moves it.</summary>
	public abstract class InputControl<TValue> : InputControl where TValue : struct
	{
		TValue m_value;

		protected InputControl(InputDevice _device, string _name, string _display_name = null) : base(_device, _name, _display_name) { }

		public TValue ReadValue() => m_value;

		public virtual void setValue(TValue _value) => m_value = _value;
	}

	public abstract class InputDevice : InputControl
	{
		protected InputDevice(string _name) : base(null, _name) { }

		/// <summary>
		/// The package gives true when the device's state changed this frame. This stub gives false
		/// even after setValue moves one of its controls.
		/// </summary>
		public bool wasUpdatedThisFrame => false;

		public virtual void MakeCurrent() { }
	}

	public class Pointer : InputDevice
	{
		public Pointer() : this("Pointer") { }
		protected Pointer(string _name) : base(_name) { position = new Vector2Control(this, "position"); }

		public static Pointer current { get; private set; }
		public Vector2Control position { get; }

		public override void MakeCurrent() => current = this;
	}

	public class Mouse : Pointer
	{
		public Mouse() : base("Mouse")
		{
			scroll = new Vector2Control(this, "scroll");
			leftButton = new ButtonControl(this, "leftButton", "Left Button");
		}

		public static new Mouse current { get; private set; }
		public Vector2Control scroll { get; }
		public ButtonControl leftButton { get; }

		public override void MakeCurrent() { base.MakeCurrent(); current = this; }
	}

	public enum TouchPhase { None, Began, Moved, Ended, Canceled, Stationary }

	public class Touchscreen : Pointer
	{
		public Touchscreen() : base("Touchscreen")
		{
			var all = new TouchControl[10];
			for (int i = 0; i < all.Length; i++) all[i] = new TouchControl(this, "touch" + i);
			touches = new ReadOnlyArray<TouchControl>(all);
			primaryTouch = new TouchControl(this, "primaryTouch");
		}

		/// <summary>
		/// There is no setter, so a touchscreen's MakeCurrent sets only Pointer.current and this
		/// property stays null. In the package, MakeCurrent makes the touchscreen current too.
		/// </summary>
		public static new Touchscreen current { get; }
		public TouchControl primaryTouch { get; }
		public ReadOnlyArray<TouchControl> touches { get; }
	}

	public class Gamepad : InputDevice
	{
		public Gamepad() : this("Gamepad") { }
		protected Gamepad(string _name) : base(_name) { }

		/// <summary>
		/// Gamepad keeps InputDevice's empty MakeCurrent, and this property has no setter.
		/// Gamepad.current therefore stays null even after MakeCurrent, unlike the package.
		/// </summary>
		public static Gamepad current { get; }
	}

	public class Keyboard : InputDevice
	{
		readonly Dictionary<Key, KeyControl> m_keys = new Dictionary<Key, KeyControl>();

		public Keyboard() : base("Keyboard")
		{
			foreach (Key k in Enum.GetValues(typeof(Key)))
				if (k != Key.None && !m_keys.ContainsKey(k)) m_keys[k] = new KeyControl(this, k);
		}

		/// <summary>
		/// Keyboard.current has no setter and Keyboard keeps the empty MakeCurrent, so a keyboard
		/// built here can never become current, unlike in the package.
		/// </summary>
		public static Keyboard current { get; }

		public KeyControl this[Key _key] => m_keys.TryGetValue(_key, out var c) ? c : throw new ArgumentOutOfRangeException(nameof(_key));

		/// <summary>The key whose label on the current layout is that text (case-insensitive), or null.</summary>
		public KeyControl FindKeyOnCurrentKeyboardLayout(string _display_name) =>
			m_keys.Values.FirstOrDefault(k => string.Equals(k.displayName, _display_name, StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>Keys by their place on a US layout, numbered as the package numbers them (serialized data holds these numbers).</summary>
	public enum Key
	{
		None, Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash, LeftBracket, RightBracket, Minus, Equals,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
		LeftShift, RightShift, LeftAlt, RightAlt, LeftCtrl, RightCtrl, LeftMeta, RightMeta, ContextMenu, Escape,
		LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, PageDown, PageUp, Home, End, Insert, Delete, CapsLock, NumLock, PrintScreen, ScrollLock, Pause,
		NumpadEnter, NumpadDivide, NumpadMultiply, NumpadPlus, NumpadMinus, NumpadPeriod, NumpadEquals,
		Numpad0, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, OEM1, OEM2, OEM3, OEM4, OEM5, IMESelected,
		AltGr = RightAlt, LeftWindows = LeftMeta, LeftApple = LeftMeta, LeftCommand = LeftMeta,
		RightWindows = RightMeta, RightApple = RightMeta, RightCommand = RightMeta,
	}

	#endregion
}

namespace UnityEngine.InputSystem.Controls
{
	using UnityEngine.InputSystem.LowLevel;

	public class Vector2Control : InputControl<Vector2>
	{
		public Vector2Control(InputDevice _device, string _name) : base(_device, _name) { }
	}

	public class ButtonControl : InputControl<float>
	{
		int m_released_frame = -1;

		public ButtonControl(InputDevice _device, string _name, string _display_name = null) : base(_device, _name, _display_name) { }

		public bool wasReleasedThisFrame => m_released_frame == Time.frameCount;

		public override void setValue(float _value)
		{
			if (ReadValue() >= 0.5f && _value < 0.5f) m_released_frame = Time.frameCount;
			base.setValue(_value);
		}
	}

	public class KeyControl : ButtonControl
	{
		public KeyControl(InputDevice _device, Key _key) : base(_device, _key.ToString(), label(_key)) { }

		/// <summary>The key's label on a US layout: "1" for Digit1, "Num 1" for Numpad1, else its name.</summary>
		static string label(Key _key)
		{
			string n = _key.ToString();
			if (n.StartsWith("Digit")) return n.Substring(5);
			if (n.StartsWith("Numpad") && n.Length == 7) return "Num " + n.Substring(6);
			return n;
		}
	}

	public class TouchControl : InputControl<TouchState>
	{
		/// <summary>
		/// In the package, a touch's position control reads the same state as the touch itself.
		/// Here it is a separate control, so setValue on the touch leaves position unchanged, and
		/// the two must be set one by one.
		/// </summary>
		public TouchControl(InputDevice _device, string _name) : base(_device, _name) { position = new Vector2Control(_device, _name + "/position"); }

		public Vector2Control position { get; }
		public bool isInProgress => ReadValue().isInProgress;
	}
}

namespace UnityEngine.InputSystem.LowLevel
{
	public struct TouchState
	{
		public Vector2 position;
		public TouchPhase phase;

		public bool isInProgress => phase == TouchPhase.Began || phase == TouchPhase.Moved || phase == TouchPhase.Stationary;
	}
}

namespace UnityEngine.InputSystem.Utilities
{
	/// <summary>A read-only view of an array; the default one is empty.</summary>
	public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
	{
		readonly TValue[] m_array;

		public ReadOnlyArray(TValue[] _array) { m_array = _array; }

		public int Count => m_array?.Length ?? 0;
		public TValue this[int _index] => Count > _index && _index >= 0 ? m_array[_index] : throw new ArgumentOutOfRangeException(nameof(_index));
		public TValue[] ToArray() => m_array == null ? new TValue[0] : (TValue[])m_array.Clone();

		public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)(m_array ?? new TValue[0])).GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}

namespace UnityEngine.InputSystem.UI
{
	/// <summary>The UI input module; with no devices it sends no events.</summary>
	public class InputSystemUIInputModule : UnityEngine.EventSystems.BaseInputModule { }
}

namespace UnityEngine.InputSystem.DualShock
{
	public class DualShockGamepad : Gamepad
	{
		public DualShockGamepad() : base("DualShockGamepad") { }
	}
}

namespace UnityEngine.InputSystem.XInput
{
	public class XInputController : Gamepad
	{
		public XInputController() : base("XInputController") { }
	}
}

namespace UnityEngine.InputSystem.Switch
{
	public class SwitchProControllerHID : Gamepad
	{
		public SwitchProControllerHID() : base("SwitchProControllerHID") { }
	}
}
