// Stand-in for the Unity engine (UnityEngine.QueryTriggerInteraction): own code written from the game's callers.
namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
}
