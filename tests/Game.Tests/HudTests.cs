using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HudTests : GameTest
	{
		[Fact]
		public void GameSceneRuns()
		{
			Load(GameScenes.Game);
			Frames(5);
		}
	}
}
