// Stand-in for the Unity engine (UnityEngine.ForceMode): own code written from the game's callers.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
}
