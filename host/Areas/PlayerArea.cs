// The start: the player and the combat managers (issue 4), built in the game scene.
using UnityEngine;

namespace Host
{
	public static class PlayerArea
	{
		/// <summary>Builds this area's part of the game scene (scene 2; the tutorial scene 3 holds it too).</summary>
		public static void Build(GameWorld world)
		{
		}
	}
}
