using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PlayerDebugTests : PlayerTestBase
	{
		[Fact]
		public void Debug()
		{
			LoadGame();
			Frames(5);
			Assert.True(StandIn.Engine.Exceptions.Count == 0, string.Join("\n-----\n", StandIn.Engine.Exceptions));
		}
	}
}
