/*
 * Runs level-design tools on small scenes built in code. Each test assembles objects with meshes,
 * colliders and parents, then sets the tool's public fields. It calls the tool's method directly
 * or through its ContextMenu item, and checks the hierarchy, components, positions or files that
 * come out. Tools that act from their own start code get one frame. Tools that write text go to a
 * help folder under Application.dataPath or to the current directory, and the tests read those
 * files back.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The level designer's tools, run as the editor runs them (a context-menu item or a button) on objects built here.</summary>
	public class MiscEditorToolsTests : GameTest
	{
		/// <summary>Runs the component's method behind the context-menu item, as the editor's menu does.</summary>
		private static void Menu(Component tool, string item)
		{
			// Single throws when no method, or more than one, carries the item, so a renamed or
			// repeated menu item fails the test. Invoke passes no arguments, so the method must
			// take none.
			var method = tool.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Single(m => m.GetCustomAttributes<ContextMenu>().Any(a => a.menuItem == item));
			method.Invoke(tool, null);
		}

		/// <summary>
		/// The parent is set with worldPositionStays false and the position is set afterwards. The
		/// given position is therefore in world space whatever the parent is.
		/// </summary>
		private static GameObject Child(string name, Transform parent, Vector3 position, Mesh mesh = null)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.position = position;
			if (mesh != null)
			{
				go.AddComponent<MeshFilter>().sharedMesh = mesh;
				go.AddComponent<MeshRenderer>();
			}
			return go;
		}

		private static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
		{
			var box = go.AddComponent<BoxCollider>();
			box.center = center;
			box.size = size;
			return box;
		}

		/// <summary>
		/// Creates the help folder and an empty file before the tool runs, and returns the path the
		/// test later reads.
		/// </summary>
		private static string HelpFile(string name)
		{
			var dir = Application.dataPath + "/_NoInProject_/_help_info_";
			Directory.CreateDirectory(dir);
			File.WriteAllText(dir + "/" + name, "");
			return dir + "/" + name;
		}

		/// <summary>
		/// The model carries two boxes. LampA starts with one unit box of its own and must end with
		/// exactly the model's two. LampB sits one level deeper, under Corner, so nested copies are
		/// reached too.
		/// </summary>
		[Fact]
		public void AutoBoxColliderGivesEveryCopyOfAMeshTheModelsBoxes()
		{
			var lamp = new Mesh { name = "Lamp" };
			var bench = new Mesh { name = "Bench" };
			var model = Child("LampModel", null, Vector3.zero, lamp);
			Box(model, new Vector3(0f, 2f, 0f), new Vector3(0.3f, 4f, 0.3f));
			Box(model, new Vector3(0f, 4f, 0.5f), new Vector3(0.5f, 0.2f, 1f));
			var street = new GameObject("Street").transform;
			var lampA = Child("LampA", street, new Vector3(5f, 0f, 0f), lamp);
			Box(lampA, Vector3.zero, Vector3.one);
			var lampB = Child("LampB", Child("Corner", street, Vector3.zero).transform, new Vector3(10f, 0f, 0f), lamp);
			var benchA = Child("BenchA", street, new Vector3(7f, 0f, 0f), bench);
			Box(benchA, Vector3.zero, Vector3.one);

			var tool = new GameObject("Tool").AddComponent<AutoBoxCollider>();
			tool.GO = street.gameObject;
			tool.mainGO = model;
			tool.Get();

			foreach (var copy in new[] { lampA, lampB })
			{
				var boxes = copy.GetComponents<BoxCollider>();
				Assert.Equal(2, boxes.Length);
				Assert.Equal(new Vector3(0f, 2f, 0f), boxes[0].center);
				Assert.Equal(new Vector3(0.5f, 0.2f, 1f), boxes[1].size);
			}
			// The bench uses a different mesh, and its own box is expected to be gone.
			Assert.Empty(benchA.GetComponents<BoxCollider>());
		}

		/// <summary>
		/// Save followed by SaveToJSON writes each mesh name with its boxes. A second tool that
		/// never saw the scene must rebuild the removed box on House1 and add one to House2, which
		/// never had a box, matched only by the mesh name.
		/// </summary>
		[Fact]
		public void ImportBoxColliderSavesTheBoxesOfEachMeshAndPutsThemBackByMeshName()
		{
			var file = HelpFile("BoxColliderOnGo.txt");
			var house = new Mesh { name = "House" };
			var city = new GameObject("City").transform;
			var first = Child("House1", city, Vector3.zero, house);
			Box(first, new Vector3(0f, 5f, 0f), new Vector3(10f, 10f, 8f));
			var second = Child("House2", city, new Vector3(20f, 0f, 0f), house);
			var tool = new GameObject("Tool").AddComponent<ImportBoxCollider>();
			tool.GO = city.gameObject;
			tool.Save();
			tool.SaveToJSON();
			Assert.Contains("\"nameMesh\":\"House\"", File.ReadAllText(file));

			Object.DestroyImmediate(first.GetComponent<BoxCollider>());
			var later = new GameObject("Tool2").AddComponent<ImportBoxCollider>();
			later.GO = city.gameObject;
			later.LoadFromJSON();
			later.ChangeBoxCollider();
			foreach (var h in new[] { first, second })
			{
				var box = h.GetComponent<BoxCollider>();
				Assert.Equal(new Vector3(0f, 5f, 0f), box.center);
				Assert.Equal(new Vector3(10f, 10f, 8f), box.size);
			}
		}

		/// <summary>
		/// The tower's bounds are 250 tall and the kiosk's largest side is 12. The tool is expected
		/// to give them distances of 250 and 100.
		/// </summary>
		[Fact]
		public void AutoRenderDistanceSetsDistancesByMeshSavesThemAndSpreadsAChange()
		{
			var file = HelpFile("RenderOnDistance.txt");
			var tower = new Mesh { name = "Tower", bounds = new Bounds(new Vector3(0f, 125f, 0f), new Vector3(6f, 250f, 10f)) };
			var kiosk = new Mesh { name = "Kiosk", bounds = new Bounds(Vector3.zero, new Vector3(4f, 8f, 12f)) };
			var city = new GameObject("City").transform;
			var towerA = Child("TowerA", city, Vector3.zero, tower);
			var towerB = Child("TowerB", city, new Vector3(50f, 0f, 0f), tower);
			var kioskA = Child("KioskA", city, new Vector3(0f, 0f, 30f), kiosk);
			var tool = new GameObject("Tool").AddComponent<AutoRenderDistance>();
			tool.GO = city.gameObject;

			tool.Get();
			Assert.Equal(250f, towerA.GetComponent<OptimizeOnDistance.RenderOnDistance>().Dist);
			Assert.Equal(100f, kioskA.GetComponent<OptimizeOnDistance.RenderOnDistance>().Dist);
			// The first Get sets only one object per mesh, so TowerB has no component yet. The
			// second Get fills it with the same 250.
			Assert.Null(towerB.GetComponent<OptimizeOnDistance.RenderOnDistance>());
			tool.SaveToJSON();
			Assert.Contains("\"dist\":250", File.ReadAllText(file));

			tool.Get();
			Assert.Equal(250f, towerB.GetComponent<OptimizeOnDistance.RenderOnDistance>().Dist);
			towerA.GetComponent<OptimizeOnDistance.RenderOnDistance>().Dist = 400f;
			// AcceptChange spreads the 400 edited on TowerA to every other object with the same
			// mesh.
			tool.AcceptChange(towerA);
			Assert.Equal(400f, towerB.GetComponent<OptimizeOnDistance.RenderOnDistance>().Dist);

			towerB.GetComponent<MeshRenderer>().enabled = false;
			tool.EnableAllMeshRenderer();
			Assert.True(towerB.GetComponent<MeshRenderer>().enabled);
		}

		/// <summary>
		/// Child places objects in world space, so Props sitting at x -50 does not move them. The
		/// area box is centred on (2, 0, 2) and is 6 wide, so it spans -1 to 5 on x and z. A and B
		/// fall inside it and Far, at x 40, does not.
		/// </summary>
		[Fact]
		public void ChooseObjectOnBoundsMovesWhatLiesInTheBoxUnderTheParentAtTheirCentre()
		{
			var props = new GameObject("Props").transform;
			props.position = new Vector3(-50f, 0f, 0f);
			var a = Child("A", props, new Vector3(1f, 0f, 1f));
			var b = Child("B", props, new Vector3(3f, 0f, 3f));
			var far = Child("Far", props, new Vector3(40f, 0f, 0f));
			var area = Box(new GameObject("Area"), new Vector3(2f, 0f, 2f), new Vector3(6f, 2f, 6f));
			var block = new GameObject("Block").transform;
			var tool = new GameObject("Tool").AddComponent<ChooseObjectOnBounds>();
			tool.Collider = area;
			tool.Parent = block;
			tool.TargetForFindChilds = props;
			Menu(tool, "Choose");
			Assert.Same(block, a.transform.parent);
			Assert.Same(block, b.transform.parent);
			Assert.Same(props, far.transform.parent);
			// Block is moved to the box's centre, and the moved children keep their world
			// positions, so B stays at (3, 0, 3).
			Assert.Equal(new Vector3(2f, 0f, 2f), block.position);
			Assert.Equal(new Vector3(3f, 0f, 3f), b.transform.position);
		}

		/// <summary>
		/// Fence sits one level down, under Yard, and has a sphere rather than a box. Decal has no
		/// collider and must stay where it is. Moved objects keep their world positions.
		/// </summary>
		[Fact]
		public void ChooseObjectOnColliderAndClearAllCollidersWorkOnTheObjectsWithColliders()
		{
			var props = new GameObject("Props").transform;
			var wall = Child("Wall", props, new Vector3(5f, 0f, 0f));
			Box(wall, Vector3.zero, Vector3.one);
			var fence = Child("Fence", Child("Yard", props, Vector3.zero).transform, new Vector3(8f, 0f, 0f));
			fence.AddComponent<SphereCollider>();
			var decal = Child("Decal", props, Vector3.zero);
			var colliders = new GameObject("Colliders").transform;
			var choose = new GameObject("Tool").AddComponent<ChooseObjectOnCollider>();
			choose.TargetForFindChilds = props;
			choose.EndTarget = colliders;
			Menu(choose, "Choose");
			Assert.Same(colliders, wall.transform.parent);
			Assert.Same(colliders, fence.transform.parent);
			Assert.Same(props, decal.transform.parent);
			Assert.Equal(new Vector3(8f, 0f, 0f), fence.transform.position);

			var clear = new GameObject("Tool2").AddComponent<ClearAllColliders>();
			clear.TargetForFindChilds = colliders;
			Menu(clear, "Clear");
			// A frame passes before the checks, so collider removals put off to the end of a frame
			// are counted too. The fence object itself must survive.
			Frames(1);
			Assert.Null(wall.GetComponent<Collider>());
			Assert.Null(fence.GetComponent<Collider>());
			Assert.NotNull(fence);
		}

		/// <summary>
		/// Body carries a box and a sphere. Set must leave Body with no collider and create the
		/// siblings Body(1) and Body(2) under Car, holding the box and the sphere in that order.
		/// </summary>
		[Fact]
		public void CopyCollidersSplitsAnObjectsCollidersIntoOneObjectEach()
		{
			var car = new GameObject("Car").transform;
			var body = Child("Body", car, Vector3.zero);
			Box(body, new Vector3(0f, 1f, 0f), new Vector3(2f, 1f, 4f));
			var wheel = body.AddComponent<SphereCollider>();
			wheel.radius = 0.4f;
			var tool = body.AddComponent<CopyCollidersToCreateGameObjectsWithOneCollider>();
			tool.DestroyTargetColliders = true;
			Menu(tool, "Set");
			Assert.Null(body.GetComponent<Collider>());
			Assert.Equal(new Vector3(2f, 1f, 4f), car.Find("Body(1)").GetComponent<BoxCollider>().size);
			Assert.Equal(0.4f, car.Find("Body(2)").GetComponent<SphereCollider>().radius);
		}

		[Fact]
		public void CopyMultiPositionsReversesChildrenAndCopiesPositionsKeepingGrandchildren()
		{
			var route = new GameObject("Route").transform;
			var points = new[] { Child("P0", route, Vector3.zero), Child("P1", route, Vector3.one), Child("P2", route, Vector3.up) };
			var tool = new GameObject("Tool").AddComponent<CopyMultiPositions>();
			tool.Target = route;
			// TargetSort reverses the child order, so the children read P2, P1, P0 afterwards.
			Menu(tool, "TargetSort");
			Assert.Equal(new[] { "P2", "P1", "P0" }, Enumerable.Range(0, 3).Select(i => route.GetChild(i).name).ToArray());

			var marks = new GameObject("Marks").transform;
			Child("M0", marks, new Vector3(10f, 0f, 0f));
			Child("M1", marks, new Vector3(20f, 0f, 0f));
			var sign = Child("Sign", points[2].transform, new Vector3(0f, 3f, 0f));
			tool.Object = marks;
			// Positions are copied by child index: the first child (P2) goes to x 10 and the
			// second (P1) to x 20. P0 has no matching mark and stays at zero. Sign, a child of P2,
			// keeps its world position of (0, 3, 0) even though P2 moved.
			Menu(tool, "Set");
			Assert.Equal(new Vector3(10f, 0f, 0f), points[2].transform.position);
			Assert.Equal(new Vector3(20f, 0f, 0f), points[1].transform.position);
			Assert.Equal(Vector3.zero, points[0].transform.position);
			Assert.Equal(new Vector3(0f, 3f, 0f), sign.transform.position);
		}

		[Fact]
		public void ColliderXeroxCopiesTheRagdollShapesBoneByBone()
		{
			// Both rigs share the Hips/Head path under a root with an Animator. From also gets an
			// extra Chest, so the copy has to match bones by name, not by position in the list.
			GameObject Rig(string name)
			{
				var root = new GameObject(name);
				root.AddComponent<Animator>();
				var hips = Child("Hips", root.transform, Vector3.zero);
				var head = Child("Head", hips.transform, Vector3.up);
				return root;
			}
			var from = Rig("From");
			var to = Rig("To");
			var hipsFrom = from.transform.Find("Hips");
			hipsFrom.gameObject.layer = 9;
			// A chest that To lacks, listed before the head.
			Child("Chest", hipsFrom, Vector3.up * 0.5f);
			Box(hipsFrom.gameObject, new Vector3(0f, 0.1f, 0f), new Vector3(0.4f, 0.3f, 0.3f));
			var head = from.transform.Find("Hips/Head").gameObject.AddComponent<SphereCollider>();
			head.radius = 0.15f;
			var tool = new GameObject("Tool").AddComponent<ColliderXerox>();
			tool.From = from;
			tool.To = to;
			tool.RagdollBones = true;
			tool.Copy();
			Assert.Equal(9, to.transform.Find("Hips").gameObject.layer);
			Assert.Equal(new Vector3(0.4f, 0.3f, 0.3f), to.transform.Find("Hips").GetComponent<BoxCollider>().size);
			Assert.Equal(0.15f, to.transform.Find("Hips/Head").GetComponent<SphereCollider>().radius);
		}

		/// <summary>
		/// A line from x 0 to x 9 with a point every 3 units gives points at 0, 3, 6 and 9, both
		/// ends included.
		/// </summary>
		[Fact]
		public void DrawLineAndGenerateEnvironmentPlaceCopiesAlongALine()
		{
			var start = new GameObject("Start").transform;
			var end = new GameObject("End").transform;
			end.position = new Vector3(9f, 0f, 0f);
			var holder = new GameObject("Points");
			var line = new GameObject("Tool").AddComponent<DmiDrawLine>();
			line.lineStartPoint = start;
			line.lineEndPoint = end;
			line.createPointAfterDistance = 3f;
			line.pointNames = "Point";
			line.putPointsHere = holder;
			line.DrawLine();
			Assert.Equal(new[] { 0f, 3f, 6f, 9f }, Enumerable.Range(0, holder.transform.childCount).Select(i => holder.transform.GetChild(i).position.x).ToArray());

			// The fence mesh is 4 units long on x, and the end is moved to x 20. Generate is
			// expected to build an object named Parent with five copies, the last one at x 19.
			var fence = Child("Fence", null, Vector3.zero, new Mesh { name = "Fence", bounds = new Bounds(Vector3.zero, new Vector3(4f, 1f, 0.2f)) });
			end.position = new Vector3(20f, 0f, 0f);
			var generate = new GameObject("Tool2").AddComponent<EditorGenerateEnviroment>();
			generate.Begin = fence.transform;
			generate.End = end;
			generate.Generate();
			var parent = GameObject.Find("Parent").transform;
			Assert.Equal(5, parent.childCount);
			Assert.Equal(19f, parent.GetChild(4).position.x, 3);
			generate.AddBeginEnd();
			generate.RemoveBeginEnd();
			// Delete must destroy Parent, which Unity's overloaded == reports as null, and leave
			// the Begin object in place.
			generate.Delete();
			Assert.True(parent == null);
			Assert.NotNull(fence.transform);
		}

		[Fact]
		public void ManualCreateCubeWritesAWholeCubeAsAnObjFile()
		{
			// The tool writes AAA_MYBOX.obj by a relative path, so the current directory is moved
			// to a fresh temp folder for the test. The finally block restores it and deletes the
			// folder even when a check fails.
			var cwd = Directory.GetCurrentDirectory();
			var dir = Path.Combine(Path.GetTempPath(), "cube-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Directory.SetCurrentDirectory(dir);
			try
			{
				new GameObject("Tool").AddComponent<ManualCreateCube>();
				Frames(1);
				var lines = File.ReadAllLines(Path.Combine(dir, "AAA_MYBOX.obj"));
				// Eight vertices and twelve faces match a cube whose six sides are split into two
				// triangles each.
				Assert.Equal(8, lines.Count(l => l.StartsWith("v ")));
				Assert.Equal(12, lines.Count(l => l.StartsWith("f ")));
				// The faces name only the vertices the file defines.
				Assert.Contains("f 1 2 3", lines);
			}
			finally
			{
				Directory.SetCurrentDirectory(cwd);
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void SortMeshesGroupsTheRenderersUnderOneObjectPerMaterial()
		{
			var brick = new Material(Shader.Find("Standard")) { name = "Brick" };
			var glass = new Material(Shader.Find("Standard")) { name = "Glass" };
			var block = new GameObject("Block").transform;
			var wall = Child("Wall", block, Vector3.zero, new Mesh());
			wall.GetComponent<MeshRenderer>().sharedMaterial = brick;
			var window = Child("Window", block, Vector3.zero, new Mesh());
			window.GetComponent<MeshRenderer>().sharedMaterial = glass;
			var tower = Child("Tower", block, Vector3.zero, new Mesh());
			tower.GetComponent<MeshRenderer>().sharedMaterial = brick;
			var tool = new GameObject("Tool");
			// The object stays inactive while the component is added, so obj is set before Unity
			// runs the component's Awake and OnEnable. Activating it and running one frame then
			// lets the tool do its work.
			tool.SetActive(false);
			tool.AddComponent<SortMeshesByOneMaterialOnGroup>().obj = block;
			tool.SetActive(true);
			Frames(1);
			// Wall and Tower share the Brick material, so they must end under the same group named
			// Brick. Window goes under Glass.
			Assert.Equal("Brick", wall.transform.parent.name);
			Assert.Same(wall.transform.parent, tower.transform.parent);
			Assert.Equal("Glass", window.transform.parent.name);
		}
	}
}
