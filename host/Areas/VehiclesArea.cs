// The start: traffic, vehicles, garage and Pay'n'Spray, built in the game scene.
using System.Collections.Generic;
using TrafficLightSpace;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class VehiclesArea
	{
		/// <summary>The road: a lane along +X at z = 0 and one back along -X at z = 4 (bought vehicles are put on the other side, at z = -3.75), a point every 5 m from x = -100 to 100.</summary>
		public static TSMainManager Roads;
		public static TSTrafficSpawner Traffic;
		public static VehicleSpawnersController ParkedSpawner;
		public static WreckedVehiclesController Wrecks;
		public static AircraftControlUIController AirUI;
		public static GroundVehicleControlMediator Mediator;

		/// <summary>The four joysticks of the aircraft UI (left/right of full control, left/right of simple control).</summary>
		public static JoystickControl LeftJoyF, RightJoyF, LeftJoyS, RightJoyS;

		/// <summary>Where the parked vehicles' spawn points are.</summary>
		public static readonly Vector3 ParkingPosition = new Vector3(0, 0, 40);

		/// <summary>Builds this area's part of the game scene (scene 2; the tutorial scene 3 holds it too).</summary>
		public static void Build(GameWorld world)
		{
			Prefabs();

			Host.Build.Add<VisualEffectController>("VisualEffects", null);
			Host.Build.Add<PeopleForCarController>("PeopleForCar", null);

			var roads = Host.Build.Go("Roads");
			Roads = Host.Build.Add<TSMainManager>(roads);
			Roads.lanes = new[] { Lane(new Vector3(-100, 0, 0), new Vector3(100, 0, 0), 5f), Lane(new Vector3(100, 0, 4), new Vector3(-100, 0, 4), 5f) };
			// each end turns round onto the other lane's start
			Roads.lanes[0].Cs = new[] { Connector(1, new Vector3(106, 0, -4), new Vector3(112, 0, 2), new Vector3(106, 0, 8)) };
			Roads.lanes[1].Cs = new[] { Connector(0, new Vector3(-106, 0, 8), new Vector3(-112, 0, 2), new Vector3(-106, 0, -4)) };
			Traffic = Host.Build.Add<TSTrafficSpawner>(roads);
			Traffic.manager = Roads;
			Traffic.MaxObjects = 2;
			Traffic.SpawnTime = 1f;
			Crossing();

			Wrecks = Host.Build.Add<WreckedVehiclesController>("WreckedVehicles", null);

			var parking = Host.Build.Go("VehicleSpawners");
			parking.transform.position = ParkingPosition;
			Host.Build.Go("Point0", parking.transform).transform.localPosition = new Vector3(-5, 0, 0);
			Host.Build.Go("Point1", parking.transform).transform.localPosition = new Vector3(5, 0, 0);
			ParkedSpawner = Host.Build.Add<VehicleSpawnersController>(parking);
			Host.Build.Set(ParkedSpawner, "carPrefabs", new[] { s_Cars["SUV"].GetComponent<CarInfo>() });
			Host.Build.Set(ParkedSpawner, "motoPrefabs", new[] { s_Bike.GetComponent<MotoInfo>() });
			Host.Build.Set(ParkedSpawner, "spawnChancePercent", 100);

			AirUI = AircraftUI(world.Canvas);
			Mediator = Host.Build.Add<GroundVehicleControlMediator>("GroundVehicleControl", null);
			var waterJets = Host.Build.Add<WaterJetCarController>(Host.Build.Go("WaterJetCarController"));
			// The cannon aims where the camera looks.
			var aim = Host.Build.Add<MonoWrapTransform>(waterJets.gameObject);
			if (world.Camera != null) aim.SetDefault(world.Camera.transform);
			Host.Build.Set(waterJets, "m_DirectionTarget", aim);

			// Pay'n'Spray: a trigger box the player's vehicle drives into.
			var spray = Host.Build.Go("PayAndSpray");
			spray.transform.position = SprayPosition;
			var sprayBox = Host.Build.Add<BoxCollider>(spray);
			sprayBox.isTrigger = true;
			sprayBox.size = new Vector3(6, 4, 8);
			Host.Build.Add<TriggerZone>(spray);
			Spray = Host.Build.Add<PayAndSpray>(spray);

			GarageCtrl = Garage();
		}

		/// <summary>The garage: an outer zone that opens the door, an inner zone that takes the car in, the car's and the player's places.</summary>
		private static GarageController Garage()
		{
			var root = Host.Build.Go("Garage");
			root.transform.position = GaragePosition;
			var door = Host.Build.Go("Door", root.transform);
			var doorLerped = Host.Build.Add<DoorLerped>(door);
			Host.Build.Set(doorLerped, "obstacle", Host.Build.Add<UnityEngine.AI.NavMeshObstacle>(door));
			Host.Build.Set(doorLerped, "doorObj", door.transform);
			Host.Build.Set(doorLerped, "doorClosed", Host.Build.Go("DoorClosed", root.transform).transform);
			var opened = Host.Build.Go("DoorOpened", root.transform);
			opened.transform.localPosition = new Vector3(0, 3, 0);
			Host.Build.Set(doorLerped, "doorOpened", opened.transform);
			var outer = Host.Build.Go("GarageZone", root.transform);
			var outerBox = Host.Build.Add<BoxCollider>(outer);
			outerBox.isTrigger = true;
			outerBox.size = new Vector3(10, 4, 14);
			var inner = Host.Build.Go("InnerGarageZone", root.transform);
			var innerBox = Host.Build.Add<BoxCollider>(inner);
			innerBox.isTrigger = true;
			innerBox.size = new Vector3(4, 4, 6);
			var car = Host.Build.Go("CarPlace", root.transform);
			var player = Host.Build.Go("PlayerPlace", root.transform);
			player.transform.localPosition = new Vector3(0, 0, -10);
			var garage = Host.Build.Add<GarageController>(root);
			garage.GaragePosition = car.transform;
			garage.PlayerPosition = player.transform;
			garage.carDoor = doorLerped;
			garage.GarageTZ = Host.Build.Add<TriggerZone>(outer);
			garage.InnerGarageTZ = Host.Build.Add<TriggerZone>(inner);
			return garage;
		}

		public static readonly Vector3 GaragePosition = new Vector3(40, 0, -40);
		public static GarageController GarageCtrl;

		public static readonly Vector3 SprayPosition = new Vector3(-40, 0, -40);
		public static PayAndSpray Spray;

		private static readonly Dictionary<string, GameObject> s_Cars = new Dictionary<string, GameObject>();
		private static GameObject s_Bike;

		public static TSLaneInfo Lane(Vector3 from, Vector3 to, float step)
		{
			var count = (int)(Vector3.Distance(from, to) / step) + 1;
			var points = new TSPoints[count];
			for (int i = 0; i < count; i++)
				points[i] = new TSPoints { P = Vector3.Lerp(from, to, i / (float)(count - 1)), A8 = step };
			return new TSLaneInfo
			{
				CA = from, CB = to, Ps = points, Cs = new TSLaneConnector[0],
				VT = TSLaneInfo.VehicleType.Light, MS = 50f, TDy = 1f
			};
		}

		/// <summary>A connector from a lane's end on to another lane's start, through these points.</summary>
		private static TSLaneConnector Connector(int lane, params Vector3[] points)
		{
			var ps = new TSPoints[points.Length];
			for (int i = 0; i < ps.Length; i++)
				ps[i] = new TSPoints { P = points[i], A8 = 5f };
			return new TSLaneConnector { CA = points[0], CB = points[points.Length - 1], Ps = ps, NL = lane, VT = TSLaneInfo.VehicleType.Light };
		}

		/// <summary>A crossing at x = -70: a lane along +Z crosses the road, each with a light at its stop line, red while the other is green.</summary>
		private static void Crossing()
		{
			var lanes = new List<TSLaneInfo>(Roads.lanes);
			lanes.Add(Lane(new Vector3(-70, 0, -100), new Vector3(-70, 0, 100), 5f));
			// its end turns round, west of it, and comes down on to the +X lane's start
			lanes[2].Cs = new[] { Connector(0, new Vector3(-76, 0, 106), new Vector3(-82, 0, 100), new Vector3(-112, 0, 10), new Vector3(-106, 0, -4)) };
			Roads.lanes = lanes.ToArray();
			Host.Build.Add<TSTrafficLightController>("TrafficLights", Roads.transform);
			TrafficLight(0, 5, new Vector3(-75, 0, -3), TrafficLightType.Red, TrafficLightType.Green, TrafficLightType.Yellow);
			TrafficLight(lanes.Count - 1, 19, new Vector3(-67, 0, -5), TrafficLightType.Green, TrafficLightType.Yellow, TrafficLightType.Red);
		}

		/// <summary>A light over a lane's point: its phases (red 12 s, green 10 s, yellow 2 s) in the given order, its lamp a renderer.</summary>
		private static void TrafficLight(int lane, int point, Vector3 position, params TrafficLightType[] phases)
		{
			var go = Host.Build.Go("TrafficLight", Roads.transform);
			go.SetActive(false);
			go.transform.position = position;
			Host.Build.Add<MeshRenderer>(go).sharedMaterial = new Material(Shader.Find("Standard"));
			var light = Host.Build.Add<TSTrafficLight>(go);
			light.info = new TrafficLightInfo();
			foreach (var phase in phases)
				light.lights.Add(new TSLight { lightType = phase, lightTime = phase == TrafficLightType.Red ? 12f : phase == TrafficLightType.Green ? 10f : 2f });
			light.pointsNormalLight.Add(new TSPointReference { lane = lane, connector = -1, isConnector = -1, point = point });
			go.SetActive(true);
		}

		/// <summary>The aircraft controls: two joysticks for four channels, a slider and two joysticks for three.</summary>
		private static AircraftControlUIController AircraftUI(Transform canvas)
		{
			var root = Host.Build.Ui("AircraftControl", canvas);
			var ui = Host.Build.Add<AircraftControlUI>(Host.Build.Ui("AircraftControlUI", root.transform));
			LeftJoyF = Joystick("LeftJoyF", ui.transform, new Vector2(200, 200));
			RightJoyF = Joystick("RightJoyF", ui.transform, new Vector2(1080, 200));
			LeftJoyS = Joystick("LeftJoyS", ui.transform, new Vector2(200, 200));
			RightJoyS = Joystick("RightJoyS", ui.transform, new Vector2(1080, 200));
			Host.Build.Set(ui, "m_LeftJoyF", LeftJoyF);
			Host.Build.Set(ui, "m_RightJoyF", RightJoyF);
			Host.Build.Set(ui, "m_LeftJoyS", LeftJoyS);
			Host.Build.Set(ui, "m_RightJoyS", RightJoyS);
			Host.Build.Set(ui, "m_LeftSliderS", Host.Build.Add<Slider>(Host.Build.Ui("LeftSliderS", ui.transform)));
			var controller = Host.Build.Add<AircraftControlUIController>(root);
			Host.Build.Set(controller, "m_UI", ui);
			return controller;
		}

		private static JoystickControl Joystick(string name, Transform parent, Vector2 center)
		{
			var go = Host.Build.Ui(name, parent);
			var joy = Host.Build.Add<JoystickControl>(go);
			var background = Host.Build.Ui("Background", go.transform).GetComponent<RectTransform>();
			background.position = center;
			var stick = Host.Build.Ui("Stick", background.transform).GetComponent<RectTransform>();
			var touch = new MobileJoystick();
			Host.Build.Set(touch, "m_Background", background);
			Host.Build.Set(touch, "m_Stick", stick);
			Host.Build.Set(joy, "m_TouchControl", touch);
			return joy;
		}

		// ---- prefabs ----

		private static void Prefabs()
		{
			s_Cars.Clear();
			foreach (var path in new[] { "Vehicles/Cars/VisualEffects/WheelSlipAsphalt", "Game/VisualEffects/Contact Sparkles" })
				Host.Build.Prefab(path, go => Host.Build.Add<ParticleSystem>(go));
			foreach (var path in new[] { "Vehicles/Cars/VisualEffects/CarEngineSmoke", "Vehicles/Cars/VisualEffects/WreckVehicleEngineFire" })
				Host.Build.Prefab(path, go => Host.Build.Add<ParticleSystem>(go));
			// One-shots: the pooled explosions switch themselves off for the pool to reuse; sparks and the engine fire (its
			// 6 s cover a burn from 15% at 2.5% a second) are made anew each time and go away.
			Host.Build.Prefab("Game/VisualEffects/Sparks", go => OneShot(go, 0.5f, false));
			Host.Build.Prefab("Vehicles/Cars/VisualEffects/CarEngineFire", go => OneShot(go, 6f, false));
			// a rocket's damage is its explosion's, as a wrecked vehicle's is: Rocket.SetHit and VehicleLifeControl.OnDestroyed
			// hand it to the pooled explosion's ExplosionDamage
			Host.Build.Prefab("Game/VisualEffects/Explosion", go => { OneShot(go, 2f, true); Host.Build.Add<ExplosionDamage>(go); });
			Host.Build.Prefab("Game/VisualEffects/RocketExplosion", go => { OneShot(go, 2f, true); Host.Build.Add<ExplosionDamage>(go); });

			// The cars of the traffic (names as the car catalogue gives them) and the tank.
			var cars = new[] { CarsKinds.VanDeliver, CarsKinds.SUV, CarsKinds.Passied, CarsKinds.NotPolice, CarsKinds.Lolvo, CarsKinds.Lingo, CarsKinds.HotRod, CarsKinds.Tank, CarsKinds.FireEngine };
			foreach (var kind in cars)
			{
				var name = StaticDataObjects.Cars.GetInfo<CarStatsInfo>((int)kind).Name;
				s_Cars[name] = Host.Build.Prefab("Vehicles/Cars/Game/" + name, go => { Car(go, kind, 700); if (kind == CarsKinds.FireEngine) WaterCannon(go); if (kind == CarsKinds.Tank) Turret(go); });
				Host.Build.Prefab("Vehicles/Cars/Wrecked/W_" + name, go => Wreck(go));
			}
			// A bike, its wreck too.
			var bike = StaticDataObjects.Moto.GetInfo<MotoStatsInfo>((int)MotoKinds.AngryAndy).Name;
			s_Bike = Host.Build.Prefab("Vehicles/Bikes/Game/" + bike, go => Bike(go, MotoKinds.AngryAndy));
			Host.Build.Prefab("Vehicles/Bikes/Wrecked/W_" + bike, go => Wreck(go));
			StandIn.Engine.RegisterResource("Audio/Repaint", new AudioClip { name = "Repaint" });
			Host.Build.Prefab("Vehicles/Fly/Game/CivilHelicopter", go => Helicopter(go, FlyKinds.CivilHelicopter));
			Host.Build.Prefab("Vehicles/Fly/Game/Apache", go => Helicopter(go, FlyKinds.Apache));
			Host.Build.Prefab("Vehicles/Fly/Game/JetPack", go => JetPack(go));
			Host.Build.Prefab("Vehicles/Fly/Game/QuadroBath", go => Bath(go));
		}

		private static void OneShot(GameObject go, float duration, bool pooled)
		{
			var main = Host.Build.Add<ParticleSystem>(go).main;
			main.loop = false;
			main.duration = duration;
			Host.Build.Add<AutoDeactiveOrDestroyParticleSystem>(go).OnlyDeactivate = pooled;
		}

		private static Mesh Box()
		{
			var mesh = new Mesh();
			mesh.vertices = new[] { new Vector3(-1, 0, -2), new Vector3(1, 0, -2), new Vector3(1, 1.5f, 2), new Vector3(-1, 1.5f, 2) };
			return mesh;
		}

		/// <summary>A vehicle's body: its rigidbody and its box collider under ColliderControl.</summary>
		private static void Body(GameObject go, float mass, Vector3 center, Vector3 size)
		{
			Host.Build.Add<Rigidbody>(go).mass = mass;
			var box = Host.Build.Add<BoxCollider>(Host.Build.Go("Body", go.transform));
			box.center = center;
			box.size = size;
			Host.Build.Set(Host.Build.Add<ColliderControl>(go), "m_Components", new List<Collider> { box });
		}

		/// <summary>A vehicle's model: a box mesh and its renderer.</summary>
		private static MeshRenderer Model(Transform parent)
		{
			var model = Host.Build.Go("Model", parent);
			Host.Build.Add<MeshFilter>(model).sharedMesh = Box();
			var renderer = Host.Build.Add<MeshRenderer>(model);
			renderer.sharedMaterial = new Material(Shader.Find("Standard"));
			return renderer;
		}

		/// <summary>A car as its prefab holds it: body, model, doors, four wheels, life, traffic AI and the controller.</summary>
		internal static void Car(GameObject go, CarsKinds kind, float health)
		{
			var t = go.transform;
			Body(go, 1200f, new Vector3(0, 0.75f, 0), new Vector3(2f, 1.5f, 4f));
			var renderer = Model(t);

			var info = Host.Build.Add<CarInfo>(go);
			info.VehicleType = CategoryVehicle.CAR;
			info.Kind = kind;

			var details = Host.Build.Add<CarDetails>(go);
			details.Seats = 2;
			details.ModelRenderer = renderer;
			// Painted from the vehicles' colour table: a random colour at start and at the Pay'n'Spray.
			Host.Build.Set(details, "m_ChangeColor", true);
			details.RootDoors = Host.Build.Go("Doors", t).transform;
			details.Doors = new[] { Door("DoorLeft", details.RootDoors, -1.2f), Door("DoorRight", details.RootDoors, 1.2f) };

			var engine = Host.Build.Go("Engine", t);
			engine.transform.localPosition = new Vector3(0, 0.8f, 1.5f);
			var life = Host.Build.Add<VehicleLifeControl>(go);
			Host.Build.Set(life, "m_Health", new FloatValue { Value = health, Min = 0f, Max = health });
			Host.Build.Set(life, "VisualEngineEffect", engine.transform);
			Host.Build.Add<VehicleEffectReceiver>(go);

			// Off until a spawner hands the car to the traffic (TSTrafficAI.Enable).
			Host.Build.Add<TSTrafficAI>(go).enabled = false;
			Host.Build.Add<TSNavigation>(go).enabled = false;

			var car = Host.Build.Add<GtaStyleCarController>(go);
			var curves = new AnimationCurve[6];
			for (int i = 0; i < curves.Length; i++) curves[i] = new AnimationCurve(new Keyframe(0, 1), new Keyframe(200, 0.5f));
			Host.Build.Set(car, "engineTorqueCurve", curves);
			Host.Build.Set(car, "gearSpeed", new float[] { 30, 60, 90, 120, 150, 180 });
			Host.Build.Set(car, "crashClips", new[] { Clip("Crash") });
			Host.Build.Set(car, "engineClipOn", Clip("EngineOn"));
			Host.Build.Set(car, "engineClipOff", Clip("EngineOff"));
			Host.Build.Set(car, "FrontLeft", Wheel("FrontLeft", t, new Vector3(-0.9f, 0.4f, 1.3f), false));
			Host.Build.Set(car, "FrontRight", Wheel("FrontRight", t, new Vector3(0.9f, 0.4f, 1.3f), false));
			Host.Build.Set(car, "RearLeft", Wheel("RearLeft", t, new Vector3(-0.9f, 0.4f, -1.3f), true));
			Host.Build.Set(car, "RearRight", Wheel("RearRight", t, new Vector3(0.9f, 0.4f, -1.3f), true));
			car.deformableMeshFilters = new MeshFilter[0];
			// Its measured size: spawners and free-spot searches read it from the prefab.
			Measured(go);
		}

		/// <summary>The prefab's TotalBounds as the editor's CalculateAll leaves it: its nodes measure the renderers and colliders of the whole prefab and keep that box.</summary>
		private static void Measured(GameObject go)
		{
			var bounds = Host.Build.Add<TotalBounds>(go);
			foreach (var name in new[] { "m_Visual", "m_Physics", "m_Total" })
			{
				var node = typeof(TotalBounds).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(bounds);
				Host.Build.Set(node, "IsCache", TypeCache.Editor);
				if (name != "m_Total") Host.Build.Set(node, "ReceiveTarget", TypeTargetComponents.Childs);
			}
			typeof(TotalBounds).GetMethod("CalculateAll", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(bounds, null);
		}

		private static Transform Door(string name, Transform parent, float x)
		{
			var door = Host.Build.Go(name, parent).transform;
			door.localPosition = new Vector3(x, 0, 0.5f);
			return door;
		}

		private static GtaStyleCarController.MyWheel Wheel(string name, Transform car, Vector3 pos, bool motor)
		{
			var wc = Host.Build.Go(name, car);
			wc.transform.localPosition = pos;
			var collider = Host.Build.Add<WheelCollider>(wc);
			collider.radius = 0.4f;
			var visual = Host.Build.Go(name + "Model", car);
			visual.transform.localPosition = pos;
			return new GtaStyleCarController.MyWheel { Radius = 0.4f, WC = collider, WCTransform = wc.transform, VisualModelTransform = visual.transform, motorWheel = motor };
		}

		private static AudioClip Clip(string name)
		{
			return new AudioClip { name = name };
		}

		/// <summary>The fire engine's water cannon: a turning nozzle with the jet's particles and sound.</summary>
		private static void WaterCannon(GameObject go)
		{
			var turret = Host.Build.Go("WaterCannon", go.transform);
			turret.transform.localPosition = new Vector3(0, 2, 1);
			var jet = Host.Build.Go("WaterJet", turret.transform);
			Host.Build.Add<ParticleSystem>(jet);
			var particles = Host.Build.Add<WaterJetParticles>(jet);
			Host.Build.Set(particles, "m_WaterSound", Host.Build.Add<AudioSource>(jet));
			var cannon = Host.Build.Add<WaterJetCar>(go);
			Host.Build.Set(cannon, "m_WaterJet", particles);
			Host.Build.Set(cannon, "m_TargetRot", turret.transform);
		}

		/// <summary>The tank's turret: the tower on the hull, the muzzle the gun links to, and the gun (its weapon the turret builds).</summary>
		private static void Turret(GameObject go)
		{
			var tower = Host.Build.Go("Tower", go.transform);
			tower.transform.localPosition = new Vector3(0, 1.5f, 0);
			var muzzle = Host.Build.Go("FirePivot", tower.transform);
			// The tower's gun points along its back (-Z): RotationTower turns it to the camera's look + 180.
			muzzle.transform.localPosition = new Vector3(0, 0.5f, -3f);
			muzzle.transform.localRotation = Quaternion.Euler(0, 180, 0);
			var gun = Host.Build.Go("TankGun", tower.transform);
			var view = Host.Build.Add<ViewGun>(gun);
			Host.Build.Set(view, "AS", Host.Build.Add<AudioSource>(gun));
			var turret = Host.Build.Add<PrilaVan.MoveTowerTank>(go);
			Host.Build.Set(turret, "m_Tower", tower.transform);
			Host.Build.Set(turret, "m_TowerPivot", go.transform);
			Host.Build.Set(turret, "m_FirePivot", muzzle.transform);
			Host.Build.Set(turret, "m_Weapon", Host.Build.Add<PropertiesWeapon>(gun));
			Host.Build.Set(turret, "m_VI", go.GetComponent<CarInfo>());
		}

		/// <summary>A bike as its prefab holds it: body, model, the grips, seats and IK points the riders take, life, traffic AI and the bike controller.</summary>
		private static void Bike(GameObject go, MotoKinds kind)
		{
			var t = go.transform;
			Body(go, 200f, new Vector3(0, 0.6f, 0), new Vector3(0.6f, 1.2f, 2f));
			var renderer = Model(t);

			var info = Host.Build.Add<MotoInfo>(go);
			info.VehicleType = CategoryVehicle.MOTORCYCLE;
			info.Kind = kind;
			var details = Host.Build.Add<MotoDetails>(go);
			details.Seats = 2;
			details.ModelRenderer = renderer;
			details.RootDoors = Host.Build.Go("Doors", t).transform;
			details.Doors = new[] { Door("DoorLeft", details.RootDoors, -0.8f), Door("DoorRight", details.RootDoors, 0.8f) };
			details.SeatF = Point("SeatF", t, new Vector3(0, 0.9f, 0));
			details.SeatR = Point("SeatR", t, new Vector3(0, 0.95f, -0.5f));
			details.SteerL = Point("SteerL", t, new Vector3(-0.35f, 1.1f, 0.6f));
			details.SteerR = Point("SteerR", t, new Vector3(0.35f, 1.1f, 0.6f));
			details.IKPointRearL = Point("IKPointRearL", t, new Vector3(-0.2f, 1f, -0.2f));
			details.IKPointRearR = Point("IKPointRearR", t, new Vector3(0.2f, 1f, -0.2f));
			details.IKPointLeg = Point("IKPointLeg", t, new Vector3(-0.3f, 0f, 0));

			var life = Host.Build.Add<VehicleLifeControl>(go);
			Host.Build.Set(life, "m_Health", new FloatValue { Value = 300, Min = 0f, Max = 300 });
			Host.Build.Set(life, "VisualEngineEffect", Point("Engine", t, new Vector3(0, 0.5f, 0.3f)));
			Host.Build.Add<VehicleEffectReceiver>(go);
			Host.Build.Add<TSTrafficAI>(go).enabled = false;
			Host.Build.Add<TSNavigation>(go).enabled = false;
			Host.Build.Set(Host.Build.Add<RMCRealisticMotorcycleController>(go), "chassis", renderer.gameObject);
		}

		private static Transform Point(string name, Transform parent, Vector3 pos)
		{
			var point = Host.Build.Go(name, parent).transform;
			point.localPosition = pos;
			return point;
		}

		/// <summary>A wreck: the burnt hull, a body and a collider.</summary>
		private static void Wreck(GameObject go)
		{
			Host.Build.Add<Rigidbody>(go);
			Host.Build.Add<BoxCollider>(go).size = new Vector3(2f, 1.5f, 4f);
			Host.Build.Add<MeshFilter>(Host.Build.Go("Hull", go.transform)).sharedMesh = Box();
		}

		/// <summary>A helicopter: an aircraft with four-channel control, the main rotor pointing up and its sound.</summary>
		private static void Helicopter(GameObject go, FlyKinds kind)
		{
			var heli = Aircraft<HelicopterController>(go, kind, new Vector3(2f, 2f, 6f), Air.AirControlType.FourChannels);
			Host.Build.Set(heli, "m_MainMotor", Motor("MainRotor", go.transform, new Vector3(0, 2, 0), -90, 2000f));
			Host.Build.Set(heli, "m_VisualMotors", new Air.VisualMotor[0]);
			Host.Build.Set(heli, "m_HeliSound", Host.Build.Add<AudioSource>(go));
			Measured(go);
		}

		/// <summary>The jetpack: an aircraft with three-channel control (its gas sets the height to hold), motors to the side, forward and up, and the tilting model.</summary>
		private static void JetPack(GameObject go)
		{
			var jet = Aircraft<JetPackController>(go, FlyKinds.Jetpack, new Vector3(1f, 2f, 1f), Air.AirControlType.ThreeChannels);
			Host.Build.Set(jet, "m_LeftRightMotor", Motor("LeftRight", go.transform, Vector3.up, 0, 100f, 90));
			Host.Build.Set(jet, "m_ForwardBackwardMotor", Motor("ForwardBackward", go.transform, Vector3.up, 0, 100f));
			Host.Build.Set(jet, "m_UpDownMotor", Motor("UpDown", go.transform, Vector3.up, -90, 2000f));
			Host.Build.Set(jet, "m_VisualTr", Model(go.transform).transform);
			Measured(go);
		}

		/// <summary>The quadrocopter bath: an aircraft with four-channel control, four motors pointing up and the bath's sound.</summary>
		private static void Bath(GameObject go)
		{
			var bath = Aircraft<QuadrocopterController>(go, FlyKinds.Bath, new Vector3(2f, 1f, 3f), Air.AirControlType.FourChannels);
			foreach (var motor in new[] { "m_FrontLeftMotor", "m_FrontRightMotor", "m_RearLeftMotor", "m_RearRightMotor" })
				Host.Build.Set(bath, motor, Motor(motor.Substring(2), go.transform, new Vector3(motor.Contains("Left") ? -1 : 1, 1, motor.Contains("Front") ? 1.5f : -1.5f), -90, 500f));
			Host.Build.Set(bath, "m_VisualMotors", new Air.VisualMotor[0]);
			Host.Build.Set(bath, "m_BathSound", Host.Build.Add<AudioSource>(go));
			Measured(go);
		}

		/// <summary>An aircraft: a body on a vehicle layer with its drag, the flying info, seats, life and its controller with its control type.</summary>
		private static T Aircraft<T>(GameObject go, FlyKinds kind, Vector3 size, Air.AirControlType control) where T : Air.AircraftBase
		{
			var t = go.transform;
			// its pivot on the ground under it, as the car's
			Body(go, 1000f, new Vector3(0f, size.y * 0.5f, 0f), size);
			// On a vehicle layer, where the player's scan for a vehicle to enter looks.
			t.Find("Body").gameObject.layer = 30;
			// Its drag slows a climb or a fall towards a hover once the stick is let go.
			go.GetComponent<Rigidbody>().drag = 1f;

			var info = Host.Build.Add<FlyInfo>(go);
			info.VehicleType = CategoryVehicle.FLY;
			info.Kind = kind;
			var details = Host.Build.Add<FlyDetails>(go);
			details.Seats = 2;
			details.RootDoors = Host.Build.Go("Doors", t).transform;
			details.Doors = new[] { Door("DoorLeft", details.RootDoors, -1.2f), Door("DoorRight", details.RootDoors, 1.2f) };
			var life = Host.Build.Add<VehicleLifeControl>(go);
			Host.Build.Set(life, "m_Health", new FloatValue { Value = 500, Min = 0f, Max = 500 });
			Host.Build.Set(life, "VisualEngineEffect", t);
			Host.Build.Add<VehicleEffectReceiver>(go);

			var aircraft = Host.Build.Add<T>(go);
			Host.Build.Set(aircraft, "m_Rb", go.GetComponent<Rigidbody>());
			Host.Build.Set(aircraft, "m_ControlType", control);
			Host.Build.Set(aircraft, "sens", new float[] { 1, 1, 1, 1 });
			return aircraft;
		}

		/// <summary>A motor pushing along its point's forward (turned by the pitch, then the yaw, in degrees) with this thrust in kilograms.</summary>
		private static Air.Motor Motor(string name, Transform parent, Vector3 pos, float pitch, float thrustKg, float yaw = 0)
		{
			var point = Point(name, parent, pos);
			point.localRotation = Quaternion.Euler(pitch, yaw, 0);
			var motor = new Air.Motor();
			Host.Build.Set(motor, "m_Point", point);
			Host.Build.Set(motor, "m_ThrustKg", thrustKg);
			return motor;
		}
	}
}
