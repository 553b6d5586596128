// The start: what every game scene holds: GameController, GameMenu's canvas roots, SaveDataController, ControllerFocusApplication, BlackScreen, AudioSettings, TimerController (issues 2, 3, 10), built in the game scene.
using UnityEngine;

namespace Host
{
	public static class CoreArea
	{
		/// <summary>Builds this area's part of the game scene (scene 2; the tutorial scene 3 holds it too).</summary>
		public static void Build(GameWorld world)
		{
		}
	}
}
