// Stand-in for FMOD's C# wrapper (namespaces FMOD and FMOD.Studio), the audio engine that the
// game's sound goes through, which these machines lack. It is silent: nothing is loaded and nothing
// is heard, but an event instance holds its state (playback state, paused, volume, parameters)
// until it is released, and the studio system holds its global parameters.
// There are no banks, so no event can be looked up by path.
using System;
using System.Collections.Generic;

namespace FMOD
{
	public enum RESULT
	{
		OK,
		ERR_BADCOMMAND,
		ERR_INVALID_PARAM,
		ERR_INVALID_HANDLE,
		ERR_EVENT_NOTFOUND,
	}

	[Serializable]
	public struct GUID : IEquatable<GUID>
	{
		public int Data1;
		public int Data2;
		public int Data3;
		public int Data4;

		public bool IsNull => Data1 == 0 && Data2 == 0 && Data3 == 0 && Data4 == 0;

		public bool Equals(GUID _other) => Data1 == _other.Data1 && Data2 == _other.Data2 && Data3 == _other.Data3 && Data4 == _other.Data4;
		public override bool Equals(object _other) => _other is GUID g && Equals(g);
		public override int GetHashCode() => HashCode.Combine(Data1, Data2, Data3, Data4);
		public static bool operator ==(GUID _a, GUID _b) => _a.Equals(_b);
		public static bool operator !=(GUID _a, GUID _b) => !_a.Equals(_b);
		public override string ToString() => $"{{{(uint)Data1:x8}-{(uint)Data2:x8}-{(uint)Data3:x8}-{(uint)Data4:x8}}}";
	}
}

namespace FMOD.Studio
{
	public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED }
	public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

	/// <summary>A handle to a silent event instance; copies of the handle share one state, as FMOD's handles do.</summary>
	public struct EventInstance
	{
		internal sealed class State
		{
			public PLAYBACK_STATE playback_state = PLAYBACK_STATE.STOPPED;
			public bool paused;
			public bool released;
			public float volume = 1f;
			public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		}

		readonly State m_state;

		internal EventInstance(State _state) { m_state = _state; }

		public bool isValid() => m_state != null && !m_state.released;

		public RESULT start()
		{
			if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
			m_state.playback_state = PLAYBACK_STATE.PLAYING;
			return RESULT.OK;
		}

		public RESULT stop(STOP_MODE _mode)
		{
			if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
			m_state.playback_state = PLAYBACK_STATE.STOPPED;
			return RESULT.OK;
		}

		/// <summary>Marks the instance for release: once it is stopped the handle is no longer valid.
		/// A silent instance that still plays (a one-shot) is stopped at once, as if it had ended.</summary>
		public RESULT release()
		{
			if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
			m_state.playback_state = PLAYBACK_STATE.STOPPED;
			m_state.released = true;
			return RESULT.OK;
		}

		public RESULT getPlaybackState(out PLAYBACK_STATE _state)
		{
			_state = PLAYBACK_STATE.STOPPED;
			if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
			_state = m_state.playback_state;
			return RESULT.OK;
		}

		public RESULT setPaused(bool _paused)
		{
			if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
			m_state.paused = _paused;
			return RESULT.OK;
		}

		public RESULT setVolume(float _volume)
		{
			if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
			if (float.IsNaN(_volume) || _volume < 0f) return RESULT.ERR_INVALID_PARAM;
			m_state.volume = _volume;
			return RESULT.OK;
		}

		public RESULT setParameterByName(string _name, float _value, bool _ignore_seek_speed = false)
		{
			if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
			if (string.IsNullOrEmpty(_name)) return RESULT.ERR_INVALID_PARAM;
			m_state.parameters[_name] = _value;
			return RESULT.OK;
		}

		/// <summary>A parameter that was never set reads as 0, the value it would have before any is set.</summary>
		public RESULT getParameterByName(string _name, out float _value)
		{
			_value = 0f;
			if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
			if (string.IsNullOrEmpty(_name)) return RESULT.ERR_INVALID_PARAM;
			m_state.parameters.TryGetValue(_name, out _value);
			return RESULT.OK;
		}

		public RESULT setTimelinePosition(int _position)
		{
			if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
			return _position < 0 ? RESULT.ERR_INVALID_PARAM : RESULT.OK;
		}
	}

	/// <summary>An event's description; with no banks loaded none is ever found, so it is never valid.</summary>
	public struct EventDescription
	{
		public bool isValid() => false;
	}

	/// <summary>The studio system: holds the global parameters.</summary>
	public struct System
	{
		static readonly Dictionary<string, float> s_parameters = new Dictionary<string, float>();

		public RESULT setParameterByName(string _name, float _value, bool _ignore_seek_speed = false)
		{
			if (string.IsNullOrEmpty(_name)) return RESULT.ERR_INVALID_PARAM;
			s_parameters[_name] = _value;
			return RESULT.OK;
		}

		public RESULT getEvent(string _path, out EventDescription _description)
		{
			_description = default;
			return RESULT.ERR_EVENT_NOTFOUND;
		}
	}
}
