// Stand-in for the Unity engine (UnityEngine.AI.NavMeshPathStatus): own code written from the game's callers.
namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
}
