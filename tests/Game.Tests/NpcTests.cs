using Host;
using MasterAI;
using PrilaVan;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class NpcTests : GameTest
	{
		private readonly ITestOutputHelper m_Out;
		public NpcTests(ITestOutputHelper o) { m_Out = o; }

		[Fact]
		public void Smoke()
		{
			Load(GameScenes.Game);
			Frames(60);
			m_Out.WriteLine("police " + (Find<ControllerMiscPolice>() != null) + " ex " + StandIn.Engine.Exceptions.Count);
			foreach (var e in StandIn.Engine.Exceptions) m_Out.WriteLine("EX " + e.GetType().Name + ": " + e.Message + " @ " + (e.StackTrace ?? "").Split('\n')[0].Trim());
			m_Out.WriteLine("walkers " + Object.FindObjectsOfType<WalkerController>().Length);
		}
	}
}
