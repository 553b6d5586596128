// The start: what the areas of the game scene share while it is built (the canvas, the camera).
using UnityEngine;

namespace Host
{
	public sealed class GameWorld
	{
		public Camera Camera;
		public Transform Canvas;
	}
}
