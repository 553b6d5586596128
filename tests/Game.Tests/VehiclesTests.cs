using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class VehiclesTests : GameTest
	{
		/// <summary>The game scene with a stand-in for what the player area places (the transform the player controls).</summary>
		private static Transform LoadGame()
		{
			Load(GameScenes.Game);
			if (Player.CurrentObjectPlayerControl == null)
				Player.CurrentObjectPlayerControl = new GameObject("PlayerStandIn").transform;
			return Player.CurrentObjectPlayerControl;
		}

		[Fact]
		public void SceneRuns()
		{
			LoadGame();
			Frames(10);
		}
	}
}
