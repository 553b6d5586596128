// The start: story missions, dialogs and side jobs (issue 7), built in the game scene.
using UnityEngine;

namespace Host
{
	public static class MissionsArea
	{
		/// <summary>Builds this area's part of the game scene (scene 2; the tutorial scene 3 holds it too).</summary>
		public static void Build(GameWorld world)
		{
		}
	}
}
