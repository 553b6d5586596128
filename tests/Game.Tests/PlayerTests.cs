using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PlayerTests : GameTest
	{
		[Fact]
		public void TheGameSceneHoldsThePlayer()
		{
			Load(GameScenes.Game);
			Frames(5);
			Assert.Same(PlayerArea.Info, Player.Info);
			Assert.NotNull(PlayerController.I.ControlWeapon.CurrentWeapon);
		}
	}
}
