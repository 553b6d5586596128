// Stand-in for the Unity engine (UnityEngine.Avatar): own code written from the game's callers.
namespace UnityEngine
{
	/// <summary>A rig description; only whether it is humanoid.</summary>
	public class Avatar : Object
	{
		[SerializeField] private bool m_IsHuman = true;

		/// <summary>Stand-in: a humanoid avatar (Unity builds avatars on import).</summary>
		public Avatar() { }

		/// <summary>Humanoid rig; settable here so the host can describe a generic rig (Unity's is read-only).</summary>
		public bool isHuman { get { return m_IsHuman; } set { m_IsHuman = value; } }

		public bool isValid { get { return true; } }
	}
}
