// Stand-in for the Unity engine (UnityEngine.Resources): serves what the host registered under each path.
using System;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Engine.LoadResource(path); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			var o = Engine.LoadResource(path);
			if (o == null) return null;
			if (systemTypeInstance.IsInstanceOfType(o)) return o;
			var go = o as GameObject;
			return go != null && typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

		public static Object[] LoadAll(string path) { return Engine.LoadAllResources(path).ToArray(); }

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			return Engine.LoadAllResources(path).Where(systemTypeInstance.IsInstanceOfType).ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Nothing is unloaded here: the operation comes back at full progress, while Unity
			// frees unused assets.
			var op = new AsyncOperation();
			op.SetProgress(1f);
			return op;
		}
	}
}
