// Stand-in for the Unity engine (UnityEngine.JointSpring): own code written from the game's callers.
namespace UnityEngine
{
	/// <summary>The settings of a spring (a wheel's suspension): kept as values.</summary>
	public struct JointSpring
	{
		public float spring;
		public float damper;
		public float targetPosition;
	}
}
