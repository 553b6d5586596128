// Stand-in for the Unity engine (UnityEngine.Events): own code written from the game's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>
	/// Base of the events: the listeners added at run time. They are not serialized, so a cloned object's
	/// event starts with none, as in the engine.
	/// </summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] private List<Delegate> m_Calls;

		private List<Delegate> Calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

		internal void AddCall(Delegate call)
		{
			if (call != null) Calls.Add(call);
		}

		internal void RemoveCall(Delegate call)
		{
			if (call != null) Calls.RemoveAll(c => c.Equals(call));
		}

		/// <summary>The listeners as they are when the invoke starts: one added or removed by a listener counts from the next invoke.</summary>
		internal Delegate[] Snapshot() { return m_Calls == null ? new Delegate[0] : m_Calls.ToArray(); }

		/// <summary>Removes the listeners added from code.</summary>
		public void RemoveAllListeners()
		{
			if (m_Calls != null) m_Calls.Clear();
		}

		public int GetPersistentEventCount() { return 0; }

		public override string ToString() { return base.ToString() + " " + GetType().FullName; }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public UnityEvent() { }

		public void AddListener(UnityAction call) { AddCall(call); }

		public void RemoveListener(UnityAction call) { RemoveCall(call); }

		public void Invoke()
		{
			foreach (var call in Snapshot()) ((UnityAction)call)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public UnityEvent() { }

		public void AddListener(UnityAction<T0> call) { AddCall(call); }

		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (var call in Snapshot()) ((UnityAction<T0>)call)(arg0);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public UnityEvent() { }

		public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }

		public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (var call in Snapshot()) ((UnityAction<T0, T1>)call)(arg0, arg1);
		}
	}
}
