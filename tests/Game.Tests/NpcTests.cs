using System.Collections.Generic;
using System.Linq;
using Host;
using MasterAI;
using PrilaVan;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Pedestrians, NPC reactions, crime rating and stars, police on foot, the police HUD and siren, the squad.</summary>
	public class NpcTests : GameTest
	{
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

		private static List<GroundVehicle> PoliceCars()
		{
			return Object.FindObjectsOfType<GroundVehicle>()
				.Where(v => v.gameObject.activeInHierarchy && ((GroundVehDetails)v.Details).Police)
				.ToList();
		}

		private static float Dist(Component c) { return Vector3.Distance(c.transform.position, PlayerPos); }

		private static void Hurt(Component target, float damage)
		{
			target.GetComponent<LifeControl>().SetDamage(new IncomeDamageInfo(damage, PlayerArea.Player, PlayerArea.Info));
		}

		/// <summary>Fires the pistol (given a clip) with the HUD's attack button held for the given frames, along the camera's view (at the target, set 18 m ahead).</summary>
		private static void Shoot(int frames, Component target = null)
		{
			PlayerController.I.ControlWeapon.AddWeaponAmmo(WeaponsKinds.G_17, 5);
			var panel = HudArea.GamePanel.CharacterPanel;
			panel.ControlButtons.Click(0, true);
			panel.ControlButtons.Click(0, false);
			Frames(2);
			var cam = Camera.main.transform;
			var at = cam.position + cam.forward * 18f;
			if (target != null) target.transform.position = new Vector3(at.x, 0f, at.z);
			var attack = (UIPointerDownUpElements)typeof(ButtonAttack).GetField("Button", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(panel.ButtonAttack);
			attack.Click(ButtonAttack.Char, true);
			Frames(frames);
			attack.Click(ButtonAttack.Char, false);
		}

		/// <summary>The game scene with the saved player data, as the menu leaves it.</summary>
		private static void Game()
		{
			// The tutorial stops the police cars in a static that outlives its scene; a fresh start has them on.
			FMPoliceTraffic.StopSpawn(false);
			StaticData.LoadPlayerData();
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
		public void AnAggressivePedestrianHitByThePlayerShootsHim()
		{
			// Behaviour and arms are rolled at random: starts until one is armed and aggressive and the hit makes it
			// fight (the shot's panic makes it flee in some), with no traffic car driving into the line of fire.
			WalkerController npc;
			do
			{
				StaticData.LoadPlayerData();
				Load(GameScenes.Game);
				VehiclesArea.Traffic.enabled = false;
				Frames(3);
				npc = Pedestrians().FirstOrDefault(w => w.Character.NPC_AI.npc_main.npc_AI_Behavior == NPC_AI_MBehavior.Aggresive && w.Character.NPC_AI.haveWeapon);
				if (npc == null) continue;
				Shoot(30, npc);
			}
			while (npc == null || npc.Character.NPC_AI.currState != AI_NPC_States.FightingState);
			Frames(90);
			Assert.Same(PlayerArea.Player.transform, npc.Character.CombatControl.Target);
			Assert.True(PlayerArea.Info.LifeControl.CurrentHealth < PlayerArea.Info.LifeControl.MaxHealth);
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
		public void HurtingAndKillingPeopleRaisesTheCrimeRatingAndTheStars()
		{
			Game();
			var police = NpcArea.Police;
			var people = Pedestrians();
			Hurt(people[0], 10f);
			Frames(12);
			Assert.Equal((int)EventIncreasePoliceRating.CivFire, police.CrimeRating.CurrentRating);
			Assert.Equal(0, police.Stars);

			Hurt(people[1], 1000f);
			Frames(12);
			Assert.Equal(12, police.CrimeRating.CurrentRating);
			Assert.Equal(1, police.Stars);
		}

		[Fact]
		public void TheRatingRulesDependOnTheStarsTheCulpritAndTheSwitch()
		{
			Game();
			var police = NpcArea.Police;
			var people = Pedestrians();

			// Only the player's damage counts.
			people[0].GetComponent<LifeControl>().SetDamage(new IncomeDamageInfo(10f, people[1].gameObject, people[1].Character));
			Frames(12);
			Assert.Equal(0, police.CrimeRating.CurrentRating);

			// While rating is not taken, points are dropped.
			police.IsTakeRating = false;
			Hurt(people[0], 1000f);
			Frames(12);
			Assert.Equal(0, police.CrimeRating.CurrentRating);
			police.IsTakeRating = true;

			// From 3 stars on, hurting a civilian adds nothing.
			police.Stars = 3;
			Hurt(people[1], 10f);
			Frames(12);
			Assert.Equal(100, police.CrimeRating.CurrentRating);

			// From 4 stars on, a civilian's death weighs more.
			police.Stars = 4;
			Hurt(people[2], 1000f);
			Frames(12);
			Assert.Equal(500 + (int)EventIncreasePoliceRating.CivKillHighRating, police.CrimeRating.CurrentRating);
		}

		[Fact]
		public void HurtingACopSetsTwoStarsAndThePoliceComeByTheStars()
		{
			Game();
			// The player beside the road (along x at z = 0), with its civil traffic.
			PlayerArea.Player.transform.position = new Vector3(0f, 0f, 15f);
			var police = NpcArea.Police;
			police.Stars = 1;
			Frames(75);
			var cops = Cops();
			Assert.Equal(2, cops.Count);
			Assert.Empty(PoliceCars());

			Hurt(cops[0], 5f);
			Assert.Equal(2, police.Stars);
			// From two stars a police car with a cop aboard and the siren on chases the player: it steers to his side and comes closer.
			GroundVehicle car = null;
			for (int i = 0; i < 150 && (car == null || car.AI.Mode != TSTrafficAI.AIMode.Chaser); i++, Frames(1)) car = PoliceCars().SingleOrDefault();
			Assert.Equal(3, Cops().Count);
			Assert.True(car.Details.IsAnyPassenger());
			Assert.True(((GroundVehDetails)car.Details).PoliceFlasher.IsActive);
			Assert.True(car.AI.CarIOData.steerInput * Vector3.Cross(car.transform.forward, PlayerPos - car.transform.position).y > 0f);
			float far = Dist(car);
			Frames(120);
			Assert.True(Dist(car) < far - 2f);

			police.Stars = 0;
			Frames(35);
			Assert.Equal(TSTrafficAI.AIMode.Traffic, car.AI.Mode);
			Assert.False(((GroundVehDetails)car.Details).PoliceFlasher.IsActive);
		}

		[Fact]
		public void CopsAtOneStarFightThroughThePlayersShotsAndCalmAfterHisDeath()
		{
			Game();
			NpcArea.Police.Stars = 1;
			Frames(120);
			var cops = Cops();
			// Each cop hears the shots: a fearing one would panic in about every second run.
			Shoot(30);
			Assert.All(cops, c => Assert.Equal(AI_NPC_States.FightingState, c.Character.NPC_AI.currState));

			PlayerArea.Info.LifeControl.SetDamage(PlayerArea.Info.LifeControl.MaxHealth * 2f);
			Frames(60);
			Assert.All(cops, c => Assert.Null(c.Character.CombatControl.Target));
			Assert.All(cops, c => Assert.Equal(AI_NPC_States.FreedomState, c.Character.NPC_AI.currState));
		}

		[Fact]
		public void TheStarsFlashAndDropBackWhenThePoliceLoseThePlayer()
		{
			Game();
			var police = NpcArea.Police;
			var star = NpcArea.PoliceUI.Stars.Sprites[0];
			NpcArea.Cops.Active(false);
			police.Stars = 1;
			Frames(35);
			Assert.True(police.IsMissTarget);
			Frames(5);
			Assert.True(star.color.a < 1f);

			Frames(30 * 4);
			Assert.Equal(1, police.Stars);
			Frames(30 * 7);
			Assert.Equal(0, police.Stars);
		}

		[Fact]
		public void AResprayAndThePlayersDeathClearTheStars()
		{
			Game();
			var police = NpcArea.Police;
			var car = VehiclesMiscStaticData.CreateVehicle((int)CategoryVehicle.CAR, (int)CarsKinds.SUV, PlayerPos + new Vector3(3f, 0f, 0f), Quaternion.identity);
			// the new car lands before the player takes it
			Frames(15);
			PlayerArea.Controller.VehicleControl.ForceSeatInVehicle(car);
			PlayerArea.Controller.ControlCurrency.Money = 5000;
			police.Stars = 2;
			car.TF.position = VehiclesArea.SprayPosition;
			Frames(10);
			Assert.Equal(2, police.Stars);
			// The dialog offers the paint for 5000 (its first button).
			var buttons = Object.FindObjectsOfType<UserMessages.UIUserDialogMessage>().First(d => d.gameObject.activeInHierarchy).GetComponentInChildren<UIPointerDownUpElements>();
			buttons.Click(0, true);
			buttons.Click(0, false);
			Frames(2);
			Assert.Equal(0, PlayerArea.Controller.ControlCurrency.Money);
			Assert.Equal(0, police.Stars);

			police.Stars = 2;
			PlayerArea.Info.LifeControl.SetDamage(PlayerArea.Info.LifeControl.MaxHealth * 2f);
			Frames(1);
			Assert.Equal(0, police.Stars);
		}

		[Fact]
		public void CopsNearThePlayerKeepTheStars()
		{
			Game();
			var police = NpcArea.Police;
			police.Stars = 1;
			Frames(30 * 3);
			foreach (var cop in Cops()) cop.transform.position = PlayerPos + new Vector3(10f, 0f, 0f);
			// The cops shoot him: he stays alive (as a mission keeps him) so that his death does not clear the stars.
			PlayerArea.Info.LifeControl.Immortal = true;
			Frames(30 * 20);
			Assert.False(police.IsMissTarget);
			Assert.Equal(1, police.Stars);
		}

		[Fact]
		public void DeadOrFarCopsAreTakenBackAndCalmedWhenTheStarsAreGone()
		{
			// the cops on foot only: no police car drives up and lets its cop out, and no civil car runs a cop over
			StaticData.LoadPlayerData();
			Load(GameScenes.Game);
			FMPoliceTraffic.StopSpawn();
			VehiclesArea.Traffic.enabled = false;
			Frames(2);
			var police = NpcArea.Police;
			police.Stars = 2;
			Frames(30 * 4);
			var cops = Cops();
			Assert.Equal(3, cops.Count);

			Hurt(cops[0], 1000f);
			cops[1].transform.position = PlayerPos + new Vector3(100f, 0f, 0f);
			Frames(35);
			Assert.False(cops[0].Character.LifeControl.Lived);
			Assert.True(cops[0].gameObject.activeSelf);
			Assert.True(!cops[1].gameObject.activeSelf || Dist(cops[1]) < 41f);
			Frames(30 * 11);
			Assert.True(!cops[0].gameObject.activeSelf || cops[0].Character.LifeControl.Lived);
			Assert.Equal(3, Cops().Count);
			Assert.All(Cops(), c => Assert.True(c.Character.LifeControl.Lived));

			police.Stars = 0;
			Frames(35);
			Assert.All(Cops(), c => Assert.Null(c.Character.CombatControl.Target));
			Assert.All(Cops(), c => Assert.Equal(AI_NPC_States.FreedomState, c.Character.NPC_AI.currState));
		}

		[Fact]
		public void ADeadPedestrianLiesTenSecondsThenComesBackOnALane()
		{
			Game();
			Frames(1);
			var dead = Pedestrians()[0];
			dead.GetComponent<LifeControl>().SetDamage(1000f);
			Frames(30 * 9);
			Assert.True(dead.gameObject.activeSelf);
			Assert.False(dead.Character.LifeControl.Lived);
			Frames(30 * 3);
			Assert.True(dead.Character.LifeControl.Lived);
			Assert.Equal(15, Pedestrians().Count);
		}

		[Fact]
		public void AKilledPedestrianDropsMoneyThatThePlayerPicksUp()
		{
			Game();
			Frames(1);
			var dead = Pedestrians()[0];
			Hurt(dead, 1000f);
			Frames(2);
			var money = Object.FindObjectsOfType<TriggerZone>().Single(z => z.gameObject.activeInHierarchy && z.name.StartsWith("DefaultPickup"));
			Assert.InRange(Vector3.Distance(money.transform.position, dead.transform.position), 0f, 2.1f);
			PlayerArea.Player.transform.position = money.transform.position;
			Frames(2);
			Assert.InRange(PlayerArea.Controller.ControlCurrency.Money, 10, 29);
			Assert.False(money.gameObject.activeInHierarchy);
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

		[Fact]
		public void TheSquadFightsBackWhenHurtAndTheNextInRankLeadsWhenTheCommanderDies()
		{
			Game();
			var squad = NpcArea.Squad;
			var members = squad.GetComponentsInChildren<MemberAI>().OrderBy(m => m.Rank).ToArray();
			Hurt(members[2], 10f);
			Assert.Equal(GroupBehavior.Combat, squad.GroupBehavior);

			members[0].GetComponent<LifeControl>().SetDamage(1000f);
			Frames(1);
			Assert.Same(members[1].GetComponent<CharacterInfo>(), members[2].Commander);
		}

		[Fact]
		public void AfterTheCommanderDiesAHitStillRaisesThePlayersInterestForTheGroupByFive()
		{
			Game();
			var squad = NpcArea.Squad;
			var members = squad.GetComponentsInChildren<MemberAI>().OrderBy(m => m.Rank).ToArray();
			var interest = PlayerArea.Player.GetComponent<PrilaVan.GroupInterestingLevel>();
			members[0].GetComponent<LifeControl>().SetDamage(1000f);
			Frames(1);
			int before = interest.GetRating(squad.GroupType);
			Hurt(members[2], 5f);
			Assert.Equal(before + 5, interest.GetRating(squad.GroupType));
		}

		[Fact]
		public void AHurtSquadMembersGroupTakesThePlayerForItsTargetAndShootsHim()
		{
			Game();
			var members = NpcArea.Squad.GetComponentsInChildren<MemberAI>().OrderBy(m => m.Rank).ToArray();
			PlayerArea.Player.transform.position = members[2].transform.position + new Vector3(0f, 0f, -15f);
			Shoot(1);
			// Each hit raises the player's interest for the group by 5; over 15 its members take him for their target.
			for (int i = 0; i < 4; i++) Hurt(members[2], 5f);
			Frames(30);
			Assert.All(members, m => Assert.Same(PlayerArea.Player.transform, m.FightTarget));
			Frames(30);
			Assert.True(PlayerArea.Info.LifeControl.CurrentHealth < PlayerArea.Info.LifeControl.MaxHealth);
		}
	}
}
