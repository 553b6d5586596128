// Stand-in for the Unity engine (UnityEngine.AnimatorStateInfo, AnimatorControllerParameter): own code written from the game's callers.
namespace UnityEngine
{
	/// <summary>The state an Animator layer is in; default (all zero) when none was played.</summary>
	public struct AnimatorStateInfo
	{
		internal int m_FullPathHash;
		internal int m_ShortNameHash;
		internal float m_NormalizedTime;
		internal float m_Length;
		internal float m_Speed;

		public int fullPathHash { get { return m_FullPathHash; } }
		public int shortNameHash { get { return m_ShortNameHash; } }
		/// <summary>Whole part: loops done; fraction: progress in the current loop. Keeps growing past 1.</summary>
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return m_Length; } }
		public float speed { get { return m_Speed; } }

		/// <summary>Matches the state's short name ("Idle") or full path ("Base Layer.Idle").</summary>
		public bool IsName(string name)
		{
			if (name == null) return false;
			int h = Animator.StringToHash(name);
			return (h == m_FullPathHash || h == m_ShortNameHash) && (m_FullPathHash != 0 || m_ShortNameHash != 0);
		}
	}

	/// <summary>A parameter the animator knows (here: one the game or host has set).</summary>
	public class AnimatorControllerParameter
	{
		private string m_Name = string.Empty;
		internal int m_NameHash;

		public string name
		{
			get { return m_Name; }
			set
			{
				m_Name = value ?? string.Empty;
				m_NameHash = Animator.StringToHash(m_Name);
			}
		}

		public int nameHash { get { return m_NameHash; } }
	}
}
