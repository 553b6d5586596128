using Host;
using StandIn;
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

		/// <summary>The base class resets the engine (which clears the list) before it checks it, so the check is made here first.</summary>
		public override void Dispose()
		{
			var thrown = Engine.Exceptions.Count == 0 ? null : Engine.Exceptions[0].ToString();
			base.Dispose();
			Assert.Null(thrown);
		}
	}
}
