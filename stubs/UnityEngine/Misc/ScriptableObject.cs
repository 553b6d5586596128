// Stand-in for the Unity engine (UnityEngine.ScriptableObject): own code written from the game's callers.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>A data asset object, not attached to a game object.</summary>
	public class ScriptableObject : Object
	{
		public ScriptableObject() { }

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		/// <summary>Constructs the object, then calls its Awake and OnEnable as the engine does (exceptions are logged).</summary>
		public static ScriptableObject CreateInstance(Type type)
		{
			if (type == null) throw new ArgumentNullException("type");
			if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract || type.IsGenericTypeDefinition)
			{
				Debug.LogWarning("Instance of " + type.Name + " couldn't be created because it is not a ScriptableObject or is abstract.");
				return null;
			}
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Message(so, "Awake");
			Message(so, "OnEnable");
			return so;
		}

		private static void Message(ScriptableObject so, string name)
		{
			MethodInfo m = null;
			for (var t = so.GetType(); t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0 && !x.IsGenericMethodDefinition);
			if (m == null) return;
			try { m.Invoke(so, null); }
			catch (TargetInvocationException e) { StandIn.Engine.LogException(e.InnerException ?? e); }
		}
	}
}
