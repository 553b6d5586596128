/*
 * Tests that each build this area's slice of the game scene with Scene(), add their own objects,
 * run the engine some frames and then check doors, teleports onto the ground, free parking spots,
 * distance culling, phone calls, the race course and particle effects. The frame counts stand for
 * time at about 30 frames a second, as the phone's 9 * 30 frames for nine seconds shows. Many
 * parts are reached through static singletons (I) and static events, so what one test sets can
 * still be there for the next.
 */
using Doors;
using Host;
using OptimizeOnDistance;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The world's doors, the ground, culling, the phone, the race course and the one-shot effects.</summary>
	public class MiscTests : GameTest
	{
		/// <summary>
		/// This area's part of the game scene on its own (a camera, the canvas and what MiscArea builds), with a stand-in
		/// for what the player area places: the transform the player controls.
		/// </summary>
		private static void Scene()
		{
			if (Player.CurrentObjectPlayerControl == null)
				Player.CurrentObjectPlayerControl = new GameObject("PlayerStandIn").transform;
			MiscArea.Build(new GameWorld { Camera = GameScenes.Camera("Main Camera"), Canvas = GameScenes.Canvas("Canvas") });
		}

		/// <summary>
		/// Found by name on each use, so it reaches the gate of the scene that is loaded now.
		/// </summary>
		private static Transform Leaf { get { return GameObject.Find("HangarGate").transform.Find("Leaf"); } }

		[Fact]
		public void TheHangarGateClosesAtOnceAndOpensOverTwoSecondsByItsName()
		{
			Scene();
			// One frame first: the gate is not found before its controller has started, as the
			// next test shows.
			Frames(1);
			// The true argument moves the leaf at once: opened and closed at once, it ends at zero
			// with its collider on.
			Assert.True(WorldDoorController.OpenDoor(MiscArea.HangarId, true));
			Assert.True(WorldDoorController.CloseDoor(MiscArea.HangarId, true));
			var block = Leaf.GetComponent<BoxCollider>();
			Assert.Equal(Vector3.zero, Leaf.localPosition);
			Assert.True(block.enabled);

			// Without the flag the leaf rises over time: after 30 frames (about a second) it is
			// between 1.5 and 2.5 of its 4 m and still blocks; after 62 frames it is at 4 and its
			// collider is off.
			Assert.True(WorldDoorController.OpenDoor(MiscArea.HangarId));
			Frames(30);
			Assert.InRange(Leaf.localPosition.y, 1.5f, 2.5f);
			Assert.True(block.enabled);
			Frames(32);
			Assert.Equal(4f, Leaf.localPosition.y, 3);
			Assert.False(block.enabled);
		}

		[Fact]
		public void AnUnknownDoorIdOrADoorNotYetStartedIsNotFound()
		{
			Scene();
			// Before the first frame even the hangar's id is unknown; after it, only an id that
			// was never registered fails.
			Assert.False(WorldDoorController.OpenDoor(MiscArea.HangarId));
			Frames(1);
			Assert.False(WorldDoorController.OpenDoor("Nowhere"));
			Assert.True(WorldDoorController.OpenDoor(MiscArea.HangarId));
		}

		[Fact]
		public void TeleportOnTheSurfaceLandsOnTheGroundTheHillOrARoof()
		{
			Scene();
			var roof = new GameObject("Roof");
			roof.transform.position = new Vector3(50f, 5f, 50f);
			roof.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
			var target = new GameObject("Target").transform;
			var man = new GameObject("Man");

			// No collider under this spot and no hill here, so the man lands at height 0.
			target.position = new Vector3(-20f, 7f, 15f);
			man.TeleportOnSurface(target);
			Assert.Equal(new Vector3(-20f, 0f, 15f), man.transform.position);

			// The hill gives height 3 at this offset from its centre, and GetHeight gives 3 at the
			// centre as well.
			target.position = MiscArea.HillCenter + new Vector3(30f, 0f, -20f);
			man.TeleportOnSurface(target);
			Assert.Equal(MiscArea.HillCenter + new Vector3(30f, 3f, -20f), man.transform.position);
			Assert.Equal(3f, ControllerTerrain.GetHeight(MiscArea.HillCenter + new Vector3(0f, 50f, 0f)));

			target.position = new Vector3(50f, 0f, 50f);
			target.rotation = Quaternion.Euler(0f, 90f, 0f);
			// The roof box sits at 5 with a height of 10, so its top is at 10; with the flag the
			// man lands on it and takes the target's 90° turn. GetHeight still gives 0 there, so
			// that landing comes from the collider and not from the terrain.
			man.transform.TeleportOnSurface(target, true);
			Assert.Equal(new Vector3(50f, 10f, 50f), man.transform.position);
			Assert.Equal(90f, man.transform.eulerAngles.y, 3);
			Assert.True(man.activeSelf);
			Assert.Equal(0f, ControllerTerrain.GetHeight(new Vector3(50f, 30f, 50f)));
		}

		[Fact]
		public void WithoutTheTerrainControllerTheSurfaceIsAtZero()
		{
			Scene();
			// Destroy takes effect at the end of the frame, hence the frame before teleporting.
			Object.Destroy(Find<ControllerTerrain>().gameObject);
			Frames(1);
			var man = new GameObject("Man");
			man.TeleportOnSurface(MiscArea.HillCenter + new Vector3(0f, 40f, 0f), Quaternion.identity);
			Assert.Equal(MiscArea.HillCenter, man.transform.position);
		}

		/// <summary>A car to place: its body collider measured by TotalBounds when it wakes, as a vehicle's bounds are.</summary>
		private static GameObject GiftCar()
		{
			var car = new GameObject("GiftCar");
			// Kept inactive until both caches are set, so TotalBounds measures the body only once
			// it is activated.
			car.SetActive(false);
			car.transform.position = new Vector3(500f, 0f, 500f);
			var body = new GameObject("Body");
			body.transform.SetParent(car.transform, false);
			var box = body.AddComponent<BoxCollider>();
			// Centre 0.75 with height 1.5 puts the body from the ground up to 1.5 m, 2 m wide and
			// 4.5 m long.
			box.center = new Vector3(0f, 0.75f, 0f);
			box.size = new Vector3(2f, 1.5f, 4.5f);
			var bounds = car.AddComponent<TotalBounds>();
			var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
			var visual = typeof(TotalBounds).GetField("m_Visual", flags).GetValue(bounds);
			// Private fields are reached by reflection: the visual cache is made on Awake and the
			// physics bounds are read from the children, where the Body collider is.
			visual.GetType().GetField("IsCache").SetValue(visual, TypeCache.OnAwake);
			Build.Set(typeof(TotalBounds).GetField("m_Physics", flags).GetValue(bounds), "ReceiveTarget", TypeTargetComponents.Childs);
			car.SetActive(true);
			return car;
		}

		[Fact]
		public void ASpawnedCarGetsAFreeSpotBesideTheNearestLane()
		{
			Scene();
			// A single lane along x from -100 to 100 at z 0; the frame lets the manager start with
			// it.
			new GameObject("Roads").AddComponent<TSMainManager>().lanes = new[] { VehiclesArea.Lane(new Vector3(-100f, 0f, 0f), new Vector3(100f, 0f, 0f), 5f) };
			Frames(1);
			var car = GiftCar();
			Vector3 pos;
			Quaternion rot;
			// Asked near (-79, 0, 3), the spot is (-80, 0, -4.75) facing 90°, that is along the
			// lane towards +x.
			Assert.True(FindFreeArea.Static_GetArea(new Vector3(-79f, 0f, 3f), car, out pos, out rot));
			Assert.True((pos - new Vector3(-80f, 0f, -4.75f)).magnitude < 0.001f);
			Assert.Equal(90f, rot.eulerAngles.y, 3);

			var parked = new GameObject("Parked");
			parked.transform.position = new Vector3(-80f, 0.75f, -4.75f);
			// A box 5 m long along x on that spot: the next answer keeps z -4.75 and moves 5 m
			// along the lane, to one side or the other.
			parked.AddComponent<BoxCollider>().size = new Vector3(5f, 1.5f, 2f);
			Assert.True(FindFreeArea.Static_GetArea(new Vector3(-79f, 0f, 3f), car, out pos, out rot));
			Assert.Equal(-4.75f, pos.z, 3);
			Assert.Equal(5f, Mathf.Abs(pos.x + 80f), 3);
		}

		[Fact]
		public void NoSpotIsFoundWithoutBoundsOrWithoutLanes()
		{
			Scene();
			Vector3 pos;
			Quaternion rot;
			// An object without TotalBounds gets no spot; a measured car gets none either while no
			// lane manager is in the scene, though a roof spot is still found.
			Assert.False(FindFreeArea.Static_GetArea(Vector3.zero, new GameObject("NoBounds"), out pos, out rot));
			Assert.False(FindFreeArea.Static_GetArea(Vector3.zero, GiftCar(), out pos, out rot));
			Assert.True(FindFreeArea.Static_GetAreaOnRoofBuilding(Vector3.zero, out pos, out rot));
		}

		[Fact]
		public void RenderersFarFromThePlayerAreCulledOnceHeMoves()
		{
			Scene();
			var player = new GameObject("Player").transform;
			DisableRenderOnDistance.I.Target = player;
			var blocks = MiscArea.CityBlocks;
			Frames(1);
			// Nothing is culled on the first frame after the target is set; moving the player to
			// (5, 0, 0) keeps only block 0 on, and moving to (250, 0, -100) switches block 0 off
			// and block 1 back on.
			Assert.True(blocks[1].enabled);
			player.position = new Vector3(5f, 0f, 0f);
			Frames(1);
			Assert.True(blocks[0].enabled);
			Assert.False(blocks[1].enabled);
			Assert.False(blocks[2].enabled);
			player.position = new Vector3(250f, 0f, -100f);
			Frames(1);
			Assert.False(blocks[0].enabled);
			Assert.True(blocks[1].enabled);
		}

		[Fact]
		public void AMovingObjectRegisteredAtRunTimeIsCulledWhereItIsNow()
		{
			Scene();
			var player = new GameObject("Player").transform;
			DisableRenderOnDistance.I.Target = player;
			var car = new GameObject("Car");
			car.AddComponent<MeshFilter>();
			var body = car.AddComponent<MeshRenderer>();
			car.AddComponent<Rigidbody>();
			var view = car.AddComponent<RenderOnDistance>();
			view.DontRegister = true;
			view.Dist = 50f;
			var unregistered = new GameObject("Prop");
			unregistered.AddComponent<MeshRenderer>();
			unregistered.AddComponent<RenderOnDistance>();
			Frames(1);
			// After a frame the car's component is kept as non-static, while the component of the
			// prop is removed.
			Assert.False(view.IsStatic);
			Assert.Null(unregistered.GetComponent<RenderOnDistance>());

			// Car at z 100 and player at z 4 are 96 m apart, beyond Dist 50, so the renderer is
			// off; at 30 and 8 they are 22 m apart and it is on again, so the car is measured
			// where it is now.
			car.transform.position = new Vector3(0f, 0f, 100f);
			player.position = new Vector3(0f, 0f, 4f);
			Frames(1);
			Assert.False(body.enabled);
			car.transform.position = new Vector3(0f, 0f, 30f);
			player.position = new Vector3(0f, 0f, 8f);
			Frames(1);
			Assert.True(body.enabled);
		}

		private static MobilePhoneControl Phone()
		{
			Scene();
			// The phone reads HaveMission from this controller, so one is made if the scene has
			// none; the frame lets MobilePhoneControl.I be set.
			if (MiniKostilMissionController.I == null) new GameObject("MiniKostilMissionController").AddComponent<MiniKostilMissionController>();
			Frames(1);
			return MobilePhoneControl.I;
		}

		private static GameObject PhonePanel { get { return GameObject.Find("MobilePhoneUI").transform.Find("Panel").gameObject; } }

		[Fact]
		public void ACallRingsAfterTenSecondsAndIsAnsweredByATouch()
		{
			var phone = Phone();
			int started = 0, answered = 0;
			// A static event: the handler stays subscribed after this test.
			MobilePhoneControl.AnswerToCallEvent += () => answered++;
			// A second controller steps aside and leaves the first one's call events.
			new GameObject("SecondPhone").AddComponent<MobilePhoneControl>();
			phone.AddCallerToList(new Caller("Boss", 1) { OnStart = () => started++ });
			Assert.False(PhonePanel.activeSelf);
			// Still silent after nine seconds; the panel shows within the next 32 frames, just
			// after ten.
			Frames(9 * 30);
			Assert.False(PhonePanel.activeSelf);
			Frames(32);
			Assert.True(PhonePanel.activeSelf);
			Assert.Equal("Boss", PhonePanel.transform.Find("CallerName").GetComponent<UnityEngine.UI.Text>().text);

			var buttons = (UnityEngine.EventSystems.IPointerDownHandler)PhonePanel.GetComponent<UIPointerDownUpElements>();
			// The touch falls on the Answer button's position; down and up together make the tap
			// that answers and hides the panel.
			var touch = new UnityEngine.EventSystems.PointerEventData { pointerId = 3, position = PhonePanel.transform.Find("Answer").position };
			buttons.OnPointerDown(touch);
			((UnityEngine.EventSystems.IPointerUpHandler)buttons).OnPointerUp(touch);
			Assert.False(PhonePanel.activeSelf);
			Assert.Equal(1, started);
			Assert.Equal(1, answered);
			Assert.Equal(MobilePhoneControl.MobileState.InMission, phone.State);
		}

		[Fact]
		public void AnUnansweredCallIsRejectedAfterFifteenSecondsAndRingsAgainLater()
		{
			var phone = Phone();
			int cancelled = 0;
			// The second argument brings the first ring down to about a second; unanswered for
			// fifteen seconds, the call is rejected and OnCancel runs once.
			phone.AddCallerToList(new Caller("Boss", 1) { OnCancel = () => cancelled++ }, 1f);
			phone.AddCallerToList(new Caller("Boss", 1));
			phone.AddCallerToList(new Caller("Skype", 2));
			Frames(32);
			Assert.True(PhonePanel.activeSelf);
			Frames(15 * 30 + 2);
			Assert.False(PhonePanel.activeSelf);
			Assert.Equal(1, cancelled);
			// Silent for the next 29 seconds, the phone rings again about thirty seconds after the
			// rejection.
			Frames(29 * 30);
			Assert.False(PhonePanel.activeSelf);
			Frames(32);
			Assert.True(PhonePanel.activeSelf);
		}

		[Fact]
		public void NoCallRingsWhileAMissionIsOnOrThePhoneIsOff()
		{
			var phone = Phone();
			// A running mission keeps the call from ringing; once it ends, a switched-off phone
			// reports Busy and stays silent too.
			MiniKostilMissionController.I.HaveMission = true;
			phone.AddCallerToList(new Caller("Boss", 1));
			Frames(11 * 30);
			Assert.False(PhonePanel.activeSelf);
			MiniKostilMissionController.I.HaveMission = false;
			phone.gameObject.SetActive(false);
			Assert.True(phone.Busy);
			phone.AddCallerToList(new Caller("Sister", 1));
			Frames(11 * 30);
			Assert.False(PhonePanel.activeSelf);
		}

		[Fact]
		public void TheRaceCourseLeadsThroughItsCheckpointsToTheFinish()
		{
			Scene();
			var course = CheckpointsCars.I;
			int finished = 0;
			course.Finish += () => finished++;
			course.GetNewCourse();
			// A new course counts as finished until its main checkpoint is activated.
			Assert.True(course.IsFinish());
			course.ActivateMainCheckPoint();
			var first = course.MainCheckPoint;
			Assert.True(first.gameObject.activeInHierarchy);
			Assert.Same(first.transform, course.GetCurrentCheckpoint());

			// Each checkpoint reached hides itself and shows the next, with 10 s to reach it; the
			// third reach ends the course and Finish fires once.
			course.ReachedActiveMainCheckPoint();
			Assert.False(course.IsFinish());
			Assert.False(first.gameObject.activeSelf);
			Assert.True(course.MainCheckPoint.gameObject.activeInHierarchy);
			Assert.Equal(10f, course.GetTimeToNextCheckPoint(), 3);
			course.ReachedActiveMainCheckPoint();
			course.ReachedActiveMainCheckPoint();
			Assert.Equal(1, finished);
			Assert.True(course.IsFinish());
			Assert.False(course.MainCheckPoint.gameObject.activeSelf);

			// A fresh course leaves exactly one checkpoint active, the current one.
			course.GetNewCourse();
			var active = 0;
			foreach (Transform c in course.transform) if (c.gameObject.activeSelf) active++;
			Assert.Equal(1, active);
			Assert.Same(course.MainCheckPoint.transform, course.GetCurrentCheckpoint());
		}

		[Fact]
		public void AOneShotEffectSwitchesItselfOffWhenItsParticlesEnd()
		{
			Scene();
			var effect = new GameObject("Explosion");
			// Set up while inactive, so the component finds a non-looping one-second system when
			// it wakes: on at 15 frames, off by 35.
			effect.SetActive(false);
			var ps = effect.AddComponent<ParticleSystem>();
			var main = ps.main;
			main.duration = 1f;
			main.loop = false;
			effect.AddComponent<AutoDeactiveOrDestroyParticleSystem>();
			effect.SetActive(true);
			Frames(15);
			Assert.True(effect.activeSelf);
			Frames(20);
			Assert.False(effect.activeSelf);

			var looped = new GameObject("Fire");
			looped.AddComponent<ParticleSystem>().loop = true;
			looped.AddComponent<AutoDeactiveOrDestroyParticleSystem>();
			Frames(1);
			// A looping system is not one-shot: the component removes itself instead.
			Assert.Null(looped.GetComponent<AutoDeactiveOrDestroyParticleSystem>());
		}

		[Fact]
		public void ALoopedEffectStopsOnlyWhenItsLoopIsTurnedOff()
		{
			Scene();
			var smoke = new GameObject("Smoke");
			var ps = smoke.AddComponent<ParticleSystem>();
			ps.loop = true;
			var main = ps.main;
			main.duration = 1f;
			ps.Play();
			var control = smoke.AddComponent<AutoDeactiveLoopParticleSystem>();
			Frames(60);
			Assert.True(smoke.activeSelf);
			// Setting Loop false turns the system's loop off at once; when the particles end the
			// object goes off and loop is set back to true for its next use.
			control.Loop = false;
			Assert.False(ps.loop);
			Frames(40);
			Assert.False(smoke.activeSelf);
			Assert.True(ps.loop);
		}

		[Fact]
		public void ControlPSSwitchesOffAfterItsLongestChildSystem()
		{
			Scene();
			var hit = new GameObject("Hit");
			hit.SetActive(false);
			var main = hit.AddComponent<ParticleSystem>().main;
			main.duration = 0.5f;
			var spark = new GameObject("Spark");
			spark.transform.SetParent(hit.transform);
			var sparkMain = spark.AddComponent<ParticleSystem>().main;
			sparkMain.duration = 1.5f;
			// The parent lasts 0.5 s and its child 1.5 s: still on after a second, off by 50
			// frames, so the longest child decides.
			var control = hit.AddComponent<ControlPS>();
			control.Active();
			Frames(30);
			Assert.True(hit.activeSelf);
			Frames(20);
			Assert.False(hit.activeSelf);
		}
	}
}
