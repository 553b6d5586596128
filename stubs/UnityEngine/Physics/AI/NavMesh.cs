// Stand-in for the Unity engine (UnityEngine.AI.NavMesh): own code written from the game's callers.
namespace UnityEngine.AI
{
	/// <summary>The navigation mesh covers the whole world: every point is on it.</summary>
	public static class NavMesh
	{
		public const int AllAreas = -1;

		/// <summary>Always finds the point it is given.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit(sourcePosition, Vector3.up, 0f, 1, true);
			return true;
		}
	}
}
