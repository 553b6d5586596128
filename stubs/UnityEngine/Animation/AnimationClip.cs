// Stand-in for the Unity engine (UnityEngine.AnimationClip): own code written from the game's callers.
namespace UnityEngine
{
	/// <summary>A blank animation asset: a name and a length, no curves.</summary>
	public class AnimationClip : Object
	{
		[SerializeField] private float m_Length = 1f;
		[SerializeField] private float m_FrameRate = 60f;

		public AnimationClip() { }

		/// <summary>Seconds; a placeholder the host may set (Unity derives it from the curves), default 1 s.</summary>
		public float length
		{
			get { return m_Length; }
			set { m_Length = value < 0f ? 0f : value; }
		}

		public float frameRate { get { return m_FrameRate; } set { m_FrameRate = value; } }
	}
}
