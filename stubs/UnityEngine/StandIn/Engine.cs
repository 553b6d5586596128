// Stand-in for the Unity engine: the player loop that the host and the tests drive (not a Unity type).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
	/// <summary>Runs the engine's part: the frame loop, object lifetimes, coroutines, invokes and scene loads.</summary>
	public static class Engine
	{
		private static readonly List<GameObject> s_Objects = new List<GameObject>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
		private static readonly List<KeyValuePair<Object, float>> s_PendingDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<int, Action> s_SceneBuilders = new Dictionary<int, Action>();
		private static readonly Dictionary<int, string> s_SceneNames = new Dictionary<int, string>();
		private static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		private static readonly List<Component> s_Deferred = new List<Component>();
		private static int s_Deferring;
		private static float s_FixedAccumulator;
		private static int s_PendingScene = -1;
		private static AsyncOperation s_PendingSceneOperation;
		private static int s_PendingSceneFrames;

		/// <summary>Frames an async scene load takes before its switch, its progress stepping up to 0.9.</summary>
		private const int SceneLoadFrames = 4;

		/// <summary>Exceptions thrown by game code during callbacks, logged as the engine logs them.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		private sealed class InvokeCall
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Due;
			public float Repeat;
		}

		/// <summary>Forgets every object, scene, resource, coroutine and the clock: a fresh engine for a test.</summary>
		public static void Reset()
		{
			// Assets (prefabs) outlive a reset, as assets outlive scenes: what the game cached of them stays usable.
			foreach (var go in s_Objects.ToArray()) if (go.transform.parent == null && !go.IsAsset) DestroyNow(go);
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroys.Clear();
			s_SceneBuilders.Clear();
			s_SceneNames.Clear();
			s_Resources.Clear();
			s_Deferred.Clear();
			s_Deferring = 0;
			s_FixedAccumulator = 0;
			s_PendingScene = -1;
			s_PendingSceneOperation = null;
			Exceptions.Clear();
			Time.ResetClock();
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			Physics.queriesHitTriggers = true;
			AudioListener.volume = 1f;
			AudioListener.pause = false;
			Input.Reset();
			PlayerPrefs.Reload();
			SceneManager.ResetScenes();
		}

		public static void RegisterScene(int buildIndex, string name, Action build)
		{
			s_SceneBuilders[buildIndex] = build;
			s_SceneNames[buildIndex] = name;
		}

		internal static string SceneName(int buildIndex)
		{
			string n;
			return s_SceneNames.TryGetValue(buildIndex, out n) ? n : string.Empty;
		}

		internal static int SceneIndex(string name)
		{
			foreach (var kv in s_SceneNames) if (kv.Value == name) return kv.Key;
			return -1;
		}

		/// <summary>What Resources.Load(path) returns.</summary>
		public static void RegisterResource(string path, Object asset) { s_Resources[path] = asset; }

		internal static Object LoadResource(string path)
		{
			Object o;
			return s_Resources.TryGetValue(path, out o) && o ? o : null;
		}

		internal static IEnumerable<Object> LoadAllResources(string path)
		{
			var prefix = path.TrimEnd('/') + "/";
			return s_Resources.Where(kv => path.Length == 0 || kv.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || string.Equals(kv.Key, path, StringComparison.OrdinalIgnoreCase)).Select(kv => kv.Value).Where(o => o).ToArray();
		}

		/// <summary>Makes a prefab: a game object that lives as an asset (no Awake, not in a scene) until it is instantiated.</summary>
		public static GameObject NewPrefab(string name)
		{
			var go = new GameObject(name);
			go.m_IsAsset = true;
			return go;
		}

		/// <summary>Builds objects as a scene load does: their fields are set before Awake and OnEnable run.</summary>
		public static void Load(Action build)
		{
			s_Deferring++;
			try { build(); }
			finally { s_Deferring--; }
			if (s_Deferring == 0)
			{
				var list = s_Deferred.ToArray();
				s_Deferred.Clear();
				foreach (var c in list) RefreshState(c);
			}
		}

		/// <summary>Builds the scene registered under this index, as the engine loads a first scene.</summary>
		public static void LoadFirstScene(int buildIndex) { SwitchScene(buildIndex); }

		/// <summary>One frame of the player loop; dt is unscaled seconds.</summary>
		public static void Frame(float dt)
		{
			Time.Advance(dt);
			Input.NextFrame();
			RunStarts();
			s_FixedAccumulator += Time.deltaTime;
			int steps = 0;
			while (s_FixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0 && steps < 8)
			{
				s_FixedAccumulator -= Time.fixedDeltaTime;
				steps++;
				Time.BeginFixed();
				foreach (var c in ActiveComponents())
				{
					if (c is MonoBehaviour) { if (c.m_Started) CallMessage(c, "FixedUpdate", null); }
					else Guard(c.EngineFixedUpdate);
				}
				Time.EndFixed();
				Resume(YieldPhase.Fixed);
			}
			if (steps == 8) s_FixedAccumulator = 0;
			foreach (var c in ActiveComponents())
			{
				if (c is MonoBehaviour) { if (c.m_Started) CallMessage(c, "Update", null); }
				else Guard(c.EngineUpdate);
			}
			RunInvokes();
			Resume(YieldPhase.Update);
			foreach (var c in ActiveComponents())
				if (c is MonoBehaviour && c.m_Started) CallMessage(c, "LateUpdate", null);
			// With no rendering, WaitForEndOfFrame resumes right after LateUpdate, while Unity
			// resumes it after the frame is rendered.
			Resume(YieldPhase.EndOfFrame);
			ProcessDestroys();
			ProcessSceneLoad();
		}

		/// <summary>A finger touches the screen at this point (pixels), or the finger already down moves there; Input reports it from the next frame.</summary>
		public static void PressTouch(int fingerId, Vector2 position) { Input.Press(fingerId, position); }

		/// <summary>The finger leaves the screen: Input reports it Ended in the next frame, then no more.</summary>
		public static void ReleaseTouch(int fingerId) { Input.Release(fingerId); }

		/// <summary>Runs frames until the given unscaled time has passed.</summary>
		public static void Run(float seconds, float dt = 1f / 30f)
		{
			for (float t = 0; t < seconds; t += dt) Frame(dt);
		}

		/// <summary>Sends an application message (OnApplicationFocus, OnApplicationPause, OnApplicationQuit) to every active script.</summary>
		public static void SendApplicationMessage(string message, object value)
		{
			foreach (var c in ActiveComponents()) if (c is MonoBehaviour) CallMessage(c, message, value);
		}

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			return s_Objects.Where(g => !g.m_Destroyed && !g.IsAsset).ToArray();
		}

		private static List<Component> ActiveComponents()
		{
			var list = new List<Component>();
			foreach (var go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy || go.IsAsset) continue;
				foreach (var c in go.m_Components)
				{
					if (c.m_Destroyed || !c.m_Awoken) continue;
					var b = c as Behaviour;
					if (b != null && !b.enabled) continue;
					list.Add(c);
				}
			}
			return list;
		}

		internal static Component CreateComponent(Type type)
		{
			var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			// A script whose only constructor takes optional arguments gets it run with their defaults.
			var optional = type.GetConstructor(flags, null, Type.EmptyTypes, null) != null ? null
				: type.GetConstructors(flags).FirstOrDefault(k => k.GetParameters().All(p => p.IsOptional));
			var c = optional == null ? (Component)Activator.CreateInstance(type, true)
				: (Component)optional.Invoke(optional.GetParameters().Select(p => p.DefaultValue).ToArray());
			if (type.Assembly != typeof(Component).Assembly) Cloner.FillSerializedDefaults(c, 0);
			return c;
		}

		internal static void RefreshHierarchy(GameObject root)
		{
			foreach (var go in root.SelfAndDescendants(true).ToArray())
			{
				foreach (var c in go.m_Components.ToArray()) RefreshState(c);
				if (!go.activeInHierarchy)
					foreach (var c in go.m_Components) if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, x => true);
			}
		}

		internal static void RefreshState(Component c)
		{
			if (c.m_Destroyed || c.m_GameObject == null || c.m_GameObject.IsAsset) return;
			if (s_Deferring > 0)
			{
				if (!s_Deferred.Contains(c)) s_Deferred.Add(c);
				return;
			}
			var go = c.m_GameObject;
			if (!go.activeInHierarchy)
			{
				if (c.m_EnableCalled)
				{
					c.m_EnableCalled = false;
					CallMessage(c, "OnDisable", null);
				}
				return;
			}
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				if (c is MonoBehaviour) CallMessage(c, "Awake", null);
				else Guard(c.EngineAwake);
				if (c.m_Destroyed || !go.activeInHierarchy) return;
			}
			var b = c as Behaviour;
			bool enabled = b == null || b.enabled;
			if (enabled && !c.m_EnableCalled)
			{
				c.m_EnableCalled = true;
				CallMessage(c, "OnEnable", null);
			}
			else if (!enabled && c.m_EnableCalled)
			{
				c.m_EnableCalled = false;
				CallMessage(c, "OnDisable", null);
			}
		}

		private static void RunStarts()
		{
			foreach (var c in ActiveComponents())
			{
				if (c.m_Started || !(c is MonoBehaviour)) continue;
				// A script switched off by an earlier Start in this loop waits until it is on again.
				if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy || !((Behaviour)c).enabled) continue;
				c.m_Started = true;
				var routine = CallMessage(c, "Start", null) as IEnumerator;
				if (routine != null) StartCoroutine((MonoBehaviour)c, routine, "Start");
			}
		}

		// ---- messages ----

		private static MethodInfo FindMethod(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			if (s_Methods.TryGetValue(key, out m)) return m;
			// A method with one parameter of any type matches here. When no argument is given,
			// CallMessage passes that parameter's default. Unity instead reports an error for an
			// Update that takes a parameter.
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
					.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			s_Methods[key] = m;
			return m;
		}

		internal static bool HasMessage(Component c, string name) { return FindMethod(c.GetType(), name) != null; }

		/// <summary>Calls a message method by name as the engine does: any access level, an exception is logged, not thrown.</summary>
		public static object CallMessage(Component c, string name, object arg)
		{
			var m = FindMethod(c.GetType(), name);
			if (m == null) return null;
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				return m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
				return null;
			}
		}

		private static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { LogException(e); }
		}

		internal static void LogException(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { Owner = owner, Root = routine, MethodName = methodName };
			co.Stack.Push(routine);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var co in s_Coroutines.ToArray())
				if (ReferenceEquals(co.Owner, owner) && which(co)) Finish(co);
		}

		private static void Finish(Coroutine co)
		{
			co.Done = true;
			s_Coroutines.Remove(co);
		}

		private static void Step(Coroutine co)
		{
			while (!co.Done)
			{
				var top = co.Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					LogException(e);
					Finish(co);
					return;
				}
				if (co.Done) return;
				if (!moved)
				{
					co.Stack.Pop();
					if (co.Stack.Count == 0) { Finish(co); return; }
					continue;
				}
				var y = top.Current;
				co.Phase = YieldPhase.Update;
				co.Condition = null;
				if (y is WaitForSeconds)
				{
					float due = Time.time + ((WaitForSeconds)y).m_Seconds;
					co.Condition = () => Time.time >= due;
				}
				else if (y is WaitForSecondsRealtime)
				{
					float due = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)y).m_Seconds;
					co.Condition = () => Time.realtimeSinceStartup >= due;
				}
				else if (y is WaitForEndOfFrame) co.Phase = YieldPhase.EndOfFrame;
				else if (y is WaitForFixedUpdate) co.Phase = YieldPhase.Fixed;
				else if (y is Coroutine)
				{
					var other = (Coroutine)y;
					co.Condition = () => other.Done;
				}
				else if (y is AsyncOperation)
				{
					var op = (AsyncOperation)y;
					co.Condition = () => op.isDone;
				}
				else if (y is IEnumerator)
				{
					co.Stack.Push((IEnumerator)y);
					continue;
				}
				return;
			}
		}

		private static void Resume(YieldPhase phase)
		{
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.Done || co.Phase != phase) continue;
				if (!co.Owner || !co.Owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				if (co.Condition != null && !co.Condition()) continue;
				Step(co);
			}
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_Invokes.Add(new InvokeCall { Owner = owner, Method = method, Due = Time.time + time, Repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(i => ReferenceEquals(i.Owner, owner) && (method == null || i.Method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Any(i => ReferenceEquals(i.Owner, owner) && (method == null || i.Method == method));
		}

		private static void RunInvokes()
		{
			foreach (var call in s_Invokes.OrderBy(i => i.Due).ToArray())
			{
				if (!s_Invokes.Contains(call) || call.Due > Time.time) continue;
				if (!call.Owner) { s_Invokes.Remove(call); continue; }
				if (call.Repeat > 0) call.Due += call.Repeat;
				else s_Invokes.Remove(call);
				CallMessage(call.Owner, call.Method, null);
			}
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_PendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		private static void ProcessDestroys()
		{
			foreach (var kv in s_PendingDestroys.ToArray())
			{
				if (kv.Value > Time.time) continue;
				s_PendingDestroys.Remove(kv);
				if (kv.Key) DestroyNow(kv.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			var go = obj as GameObject;
			if (go != null)
			{
				var all = go.SelfAndDescendants(true).ToArray();
				var comps = all.SelectMany(g => g.m_Components).ToArray();
				foreach (var c in comps)
				{
					if (c.m_EnableCalled) { c.m_EnableCalled = false; CallMessage(c, "OnDisable", null); }
				}
				foreach (var c in comps) DestroyComponentNow(c, false);
				if (go.transform.parent != null) go.transform.parent.m_Children.Remove(go.transform);
				foreach (var g in all)
				{
					g.m_Destroyed = true;
					s_Objects.Remove(g);
				}
				return;
			}
			var comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
				DestroyComponentNow(comp, true);
				return;
			}
			obj.m_Destroyed = true;
		}

		private static void DestroyComponentNow(Component c, bool remove)
		{
			if (c.m_Destroyed) return;
			if (c.m_EnableCalled) { c.m_EnableCalled = false; CallMessage(c, "OnDisable", null); }
			var mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb, x => true);
				CancelInvoke(mb, null);
			}
			if (c.m_Awoken && mb != null) CallMessage(c, "OnDestroy", null);
			c.m_Destroyed = true;
			if (remove) c.m_GameObject.m_Components.Remove(c);
		}

		// ---- scenes ----

		internal static AsyncOperation RequestSceneLoad(int buildIndex, bool async = false)
		{
			if (!s_SceneBuilders.ContainsKey(buildIndex))
			{
				Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			s_PendingScene = buildIndex;
			s_PendingSceneOperation = new AsyncOperation();
			s_PendingSceneFrames = async ? SceneLoadFrames : 0;
			return s_PendingSceneOperation;
		}

		private static void ProcessSceneLoad()
		{
			if (s_PendingScene < 0) return;
			var op = s_PendingSceneOperation;
			if (s_PendingSceneFrames > 0)
			{
				s_PendingSceneFrames--;
				op.SetProgress(0.9f * (SceneLoadFrames - s_PendingSceneFrames) / SceneLoadFrames);
				return;
			}
			if (!op.allowSceneActivation) { op.SetProgress(0.9f); return; }
			int index = s_PendingScene;
			s_PendingScene = -1;
			s_PendingSceneOperation = null;
			SwitchScene(index);
			op.SetProgress(1f);
		}

		private static void SwitchScene(int index)
		{
			// Every load replaces the scene: all root objects not marked DontDestroyOnLoad are
			// destroyed, while Unity can also load a scene additively beside the open ones.
			foreach (var go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroyOnLoad && !go.IsAsset) DestroyNow(go);
			SceneManager.SetActive(index);
			Action build;
			if (s_SceneBuilders.TryGetValue(index, out build)) Load(build);
			SceneManager.RaiseLoaded(index);
		}
	}

	internal enum YieldPhase { Update, Fixed, EndOfFrame }
}
