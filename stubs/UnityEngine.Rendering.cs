// Stand-in for UnityEngine.Rendering (the render pipeline core's volume framework) and
// UnityEngine.Rendering.Universal (URP's post-processing overrides), which these machines lack.
// Nothing is drawn: a Volume holds its profile and weight, a VolumeProfile holds its components and
// finds them by type, and each override holds its parameters' values (clamped where Unity clamps).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	/// <summary>The render pipeline's debug-window widgets. One file imports it (`using static`) and uses none of its members.</summary>
	public partial class DebugUI { }

	public partial class Volume : MonoBehaviour
	{
		VolumeProfile m_profile;

		public VolumeProfile sharedProfile;

		/// <summary>The volume's own profile: the shared one until a profile is set, or an empty one when there is none.</summary>
		public VolumeProfile profile
		{
			get => m_profile ??= sharedProfile ?? ScriptableObject.CreateInstance<VolumeProfile>();
			set => m_profile = value;
		}
	}

	public partial class VolumeProfile : ScriptableObject
	{
		public List<VolumeComponent> components = new List<VolumeComponent>();

		public bool TryGet<T>(out T _component) where T : VolumeComponent
		{
			foreach (var c in components)
				if (c is T t) { _component = t; return true; }
			_component = null;
			return false;
		}
	}

	public partial class VolumeComponent : ScriptableObject
	{
		public bool active = true;
	}

	[Serializable]
	public abstract class VolumeParameter
	{
		public bool overrideState;
	}

	[Serializable]
	public class VolumeParameter<T> : VolumeParameter
	{
		[SerializeField] protected T m_Value;

		public VolumeParameter() { }
		public VolumeParameter(T _value, bool _override_state)
		{
			m_Value = _value;
			overrideState = _override_state;
		}

		public virtual T value { get => m_Value; set => m_Value = value; }

		public override string ToString() => $"{value} ({overrideState})";
	}

	[Serializable]
	public class FloatParameter : VolumeParameter<float>
	{
		public FloatParameter(float _value, bool _override_state = false) : base(_value, _override_state) { }
	}

	[Serializable]
	public class ClampedFloatParameter : FloatParameter
	{
		public float min;
		public float max;

		public ClampedFloatParameter(float _value, float _min, float _max, bool _override_state = false) : base(_value, _override_state)
		{
			min = _min;
			max = _max;
		}

		public override float value { get => m_Value; set => m_Value = Mathf.Clamp(value, min, max); }
	}
}

namespace UnityEngine.Rendering.Universal
{
	/// <summary>URP's film grain override.</summary>
	[Serializable]
	public sealed partial class FilmGrain : VolumeComponent
	{
		public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
	}

	/// <summary>URP's chromatic aberration override.</summary>
	[Serializable]
	public sealed partial class ChromaticAberration : VolumeComponent
	{
		public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
	}
}
