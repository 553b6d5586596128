using System.Collections.Generic;
using System.Linq;
using Host;
using MasterAI;
using PrilaVan;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Pedestrians, NPC reactions, crime rating and stars, police on foot, the police HUD and siren, the squad (issue 6).</summary>
	public class NpcTests : GameTest
	{
		public override void Dispose()
		{
			foreach (var e in StandIn.Engine.Exceptions) System.IO.File.AppendAllText("/tmp/npc-ex.txt", GetType().Name + " EX " + e.GetType().Name + ": " + e.Message + " @ " + (e.StackTrace ?? "").Split('\n')[0].Trim() + "\n");
			base.Dispose();
		}

		private static Vector3 PlayerPos { get { return PlayerArea.Player.transform.position; } }

		/// <summary>The live pedestrians the spawner placed (townspeople clones, not the squad, not cops).</summary>
		private static List<WalkerController> Pedestrians()
		{
			return Object.FindObjectsOfType<WalkerController>()
				.Where(w => w.gameObject.activeInHierarchy && w.GetComponent<MemberAI>() == null && !w.GetComponent<NPC_HumanAI_Townspeople>().IsCop)
				.ToList();
		}

		private static List<WalkerController> Cops()
		{
			return Object.FindObjectsOfType<WalkerController>()
				.Where(w => w.gameObject.activeInHierarchy && w.GetComponent<NPC_HumanAI_Townspeople>().IsCop)
				.ToList();
		}

		private static float Dist(Component c) { return Vector3.Distance(c.transform.position, PlayerPos); }

		private static void Hurt(Component target, float damage)
		{
			target.GetComponent<LifeControl>().SetDamage(new IncomeDamageInfo(damage, PlayerArea.Player, PlayerArea.Info));
		}

		private static void Game()
		{
			Load(GameScenes.Game);
			Frames(2);
		}

		[Fact]
		public void PedestriansSpawnInTheRingAroundThePlayerAndDespawnWhenFarAway()
		{
			Game();
			Frames(1);
			var spawned = Pedestrians();
			Assert.Equal(15, spawned.Count);
			Assert.All(spawned, w => Assert.InRange(Dist(w), 29f, 41f));

			PlayerArea.Player.transform.position = new Vector3(110f, 0f, 110f);
			Frames(35);
			Assert.All(spawned.Where(w => w.gameObject.activeInHierarchy), w => Assert.InRange(Dist(w), 0f, 85f));
			Assert.Equal(15, Pedestrians().Count);
		}

		[Fact]
		public void APedestrianWalksItsLaneAndReactsWhenThePlayerHurtsIt()
		{
			Game();
			Frames(1);
			var walker = Pedestrians().First(w => w.Character.NPC_AI.npc_main.npc_AI_Behavior != NPC_AI_MBehavior.Aggresive);
			var start = walker.transform.position;
			Frames(10);
			Assert.Equal(AI_NPC_States.FreedomState, walker.Character.NPC_AI.currState);
			var agent = walker.AI.Agent;
			Assert.Equal(walker.Info.lane.points[walker.Info.curPoint], agent.destination);
			Assert.Equal(NpcArea.PointStep, Vector3.Distance(start, agent.destination), 3);
			Assert.Equal(agent.speed, agent.desiredVelocity.magnitude, 3);

			Hurt(walker, 80f);
			Frames(1);
			Assert.Contains(walker.Character.NPC_AI.currState, new[] { AI_NPC_States.FearState, AI_NPC_States.FightingState });
		}

		[Fact]
		public void ShotsNearPedestriansMakeThemFlee()
		{
			Game();
			Frames(1);
			var calm = Pedestrians().Where(w => w.Character.NPC_AI.npc_main.npc_AI_Behavior == NPC_AI_MBehavior.Cowardly).ToList();
			Assert.NotEmpty(calm);
			NpcArea.Shoots.CheckPedestriansAfterShooting(PlayerArea.Player);
			Frames(1);
			Assert.All(calm, w => Assert.Equal(AI_NPC_States.FearState, w.Character.NPC_AI.currState));
		}

		[Fact]
		public void HurtingPeopleRaisesTheCrimeRatingAndTheStars()
		{
			Game();
			Frames(1);
			var police = NpcArea.Police;
			Hurt(Pedestrians()[0], 10f);
			Frames(12);
			Assert.True(police.CrimeRating.CurrentRating > 0);
			Assert.Equal(0, police.Stars);

			PlayerArea.Player.transform.position += Vector3.zero;
			foreach (var w in Pedestrians().Take(3)) Hurt(w, 1000f);
			Frames(12);
			Assert.True(police.Stars >= 1);
		}

		[Fact]
		public void HurtingACopSetsTwoStarsAndThePoliceComeByTheStars()
		{
			Game();
			var police = NpcArea.Police;
			police.Stars = 1;
			Frames(75);
			var cops = Cops();
			Assert.Equal(2, cops.Count);
			Assert.All(cops, c => Assert.InRange(Dist(c), 29f, 41f));

			Hurt(cops[0], 5f);
			Assert.Equal(2, police.Stars);
			Frames(75);
			Assert.Equal(3, Cops().Count);
		}

		[Fact]
		public void CopsChaseThePlayerWhileThereAreStars()
		{
			Game();
			NpcArea.Police.Stars = 1;
			Frames(120);
			var cop = Cops()[0];
			Assert.Equal(AI_NPC_States.FightingState, cop.Character.NPC_AI.currState);
		}

		[Fact]
		public void TheStarsDropBackWhenThePoliceLoseThePlayer()
		{
			Game();
			var police = NpcArea.Police;
			NpcArea.Cops.Active(false);
			police.Stars = 1;
			Frames(35);
			Assert.True(police.IsMissTarget);
			Frames(30 * 12);
			Assert.Equal(0, police.Stars);
		}

		[Fact]
		public void TheHudStarsAndTheSirenFollowTheLevel()
		{
			Game();
			var stars = NpcArea.PoliceUI.Stars;
			var siren = NpcArea.Siren.GetComponent<AudioSource>();
			Assert.False(siren.isPlaying);

			NpcArea.Police.Stars = 3;
			Assert.Equal(3, stars.Sprites.Count(s => s.sprite == stars.OnSprite));
			Assert.True(siren.isPlaying);

			NpcArea.Police.Stars = 0;
			Assert.All(stars.Sprites, s => Assert.Same(stars.OffSprite, s.sprite));
			Assert.False(siren.isPlaying);
		}

		[Fact]
		public void ASquadFollowsItsCommanderInLineFormation()
		{
			Game();
			var members = NpcArea.Squad.GetComponentsInChildren<MemberAI>();
			var commander = members.Single(m => m.Rank == 0).transform;
			commander.position += new Vector3(0f, 0f, 20f);
			Frames(35);
			foreach (var m in members.Where(m => m.Rank > 0))
			{
				var place = new LineFormation().Position(commander, m.Rank);
				Assert.Equal(place, m.GetComponent<ImprovedAICharacterControl>().Agent.destination);
			}
		}
	}
}
