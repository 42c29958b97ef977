// Stand-in for UnityEngine.Events: persistent-less events that hold their listeners and call them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 _arg0);
	public delegate void UnityAction<T0, T1>(T0 _arg0, T1 _arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 _arg0, T1 _arg1, T2 _arg2);

	[Serializable]
	public abstract class UnityEventBase
	{
		public abstract void RemoveAllListeners();
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> m_calls = new List<UnityAction>();
		/// <summary>
		/// These events have no RemoveListener, unlike Unity's. A listener can leave only through
		/// RemoveAllListeners, which drops every listener.
		/// </summary>
		public void AddListener(UnityAction _call) => m_calls.Add(_call);
		public override void RemoveAllListeners() => m_calls.Clear();
		public void Invoke() { foreach (var c in m_calls.ToArray()) c(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> _call) => m_calls.Add(_call);
		public override void RemoveAllListeners() => m_calls.Clear();
		public void Invoke(T0 _arg0) { foreach (var c in m_calls.ToArray()) c(_arg0); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		readonly List<UnityAction<T0, T1>> m_calls = new List<UnityAction<T0, T1>>();
		public void AddListener(UnityAction<T0, T1> _call) => m_calls.Add(_call);
		public override void RemoveAllListeners() => m_calls.Clear();
		public void Invoke(T0 _arg0, T1 _arg1) { foreach (var c in m_calls.ToArray()) c(_arg0, _arg1); }
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		readonly List<UnityAction<T0, T1, T2>> m_calls = new List<UnityAction<T0, T1, T2>>();
		/// <summary>
		/// Unlike Unity's, this event has no AddListener or Invoke, so no listener can ever be
		/// added to it or called.
		/// </summary>
		public override void RemoveAllListeners() => m_calls.Clear();
	}
}
