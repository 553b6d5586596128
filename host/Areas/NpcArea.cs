// The start: pedestrians and police (issue 6), built in the game scene.
using UnityEngine;

namespace Host
{
	public static class NpcArea
	{
		/// <summary>Builds this area's part of the game scene (scene 2; the tutorial scene 3 holds it too).</summary>
		public static void Build(GameWorld world)
		{
		}
	}
}
