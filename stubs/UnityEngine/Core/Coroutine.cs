// Stand-in for the Unity engine (coroutines and yield instructions): own code written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Root;
		internal string MethodName;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal StandIn.YieldPhase Phase;
		internal Func<bool> Condition;
		internal bool Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSecondsRealtime(float time) { m_Seconds = time; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		private float m_Progress;

		public bool isDone { get { return m_Progress >= 1f; } }
		public float progress { get { return m_Progress; } }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }

		/// <summary>
		/// A handler added after progress has reached 1 is not called here, unlike Unity, which
		/// calls such a handler at once.
		/// </summary>
		public event Action<AsyncOperation> completed;

		internal void SetProgress(float value)
		{
			m_Progress = value;
			if (isDone && completed != null) completed(this);
		}
	}
}
