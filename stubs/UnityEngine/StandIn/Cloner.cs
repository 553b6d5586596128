// Stand-in for the Unity engine: Object.Instantiate's copy of a hierarchy and its serialized fields (not a Unity type).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	internal static class Cloner
	{
		private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject;
			var comp = original as Component;
			if (go == null && comp == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				var map = new Dictionary<object, object> { { original, copy } };
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var source = go ?? comp.gameObject;
			var mapping = new Dictionary<object, object>();
			GameObject clone = null;
			Engine.Load(() =>
			{
				clone = CloneHierarchy(source, mapping);
				foreach (var kv in mapping.ToArray())
					if (kv.Key is Component) CopyFields(kv.Key, kv.Value, mapping);
				clone.name = source.name + "(Clone)";
				clone.m_IsAsset = false;
				clone.m_SceneHandle = UnityEngine.SceneManagement.SceneManager.s_ActiveHandle;
				clone.m_DontDestroyOnLoad = false;
				var t = clone.transform;
				if (parent != null) t.SetParent(parent, position.HasValue || worldSpace);
				if (position.HasValue) t.position = position.Value;
				if (rotation.HasValue) t.rotation = rotation.Value;
				foreach (var g in clone.SelfAndDescendants(true))
					foreach (var c in g.m_Components) Engine.RefreshState(c);
			});
			return go != null ? (Object)clone : (Object)mapping[comp];
		}

		private static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
		{
			var dst = new GameObject(src.name, src.transform.GetType());
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.isStatic = src.isStatic;
			dst.transform.CopyLocal(src.transform);
			map[src] = dst;
			map[src.transform] = dst.transform;
			foreach (var c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var copy = Engine.CreateComponent(c.GetType());
				copy.m_GameObject = dst;
				dst.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in src.transform.m_Children)
			{
				var childCopy = CloneHierarchy(child.gameObject, map);
				childCopy.transform.m_Parent = dst.transform;
				dst.transform.m_Children.Add(childCopy.transform);
			}
			return dst;
		}

		/// <summary>A serializable object as the engine's loader makes it: its default constructor runs where it has one.</summary>
		internal static object NewInstance(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		}

		/// <summary>
		/// Fills the serialized fields a script leaves null as the engine's serializer does: a [Serializable] class gets an
		/// instance, an array is empty and a list is new (not references to Unity objects, strings or delegates).
		/// </summary>
		internal static void FillSerializedDefaults(object target, int depth)
		{
			if (depth > 7) return;
			foreach (var f in Fields(target.GetType()))
			{
				if (f.IsStatic || !IsSerialized(f) || f.DeclaringType.Assembly == s_EngineAssembly || f.GetValue(target) != null) continue;
				var t = f.FieldType;
				object value = null;
				if (t.IsArray && t.GetArrayRank() == 1) value = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
				else if (t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.GetCustomAttribute<SerializableAttribute>() != null)
				{
					value = NewInstance(t);
					FillSerializedDefaults(value, depth + 1);
				}
				if (value != null) f.SetValue(target, value);
			}
		}

		private static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		private static bool IsSerialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsInitOnly) return false;
			if (f.DeclaringType.Assembly == s_EngineAssembly) return true;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return IsSerializableType(f.FieldType);
		}

		private static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsArray) return IsSerializableType(t.GetElementType());
			// A List whose element type is itself a serializable List passes here, so a nested
			// list is copied, while Unity does not serialize a list or array of lists.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsGenericType) return false;
			// Any struct counts as serializable here, a user struct without [Serializable]
			// included, while Unity needs that attribute on a struct of the game's own.
			return t.IsValueType || t.IsSerializable || t.GetCustomAttribute<SerializableAttribute>() != null;
		}

		private static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var f in Fields(src.GetType()))
				if (IsSerialized(f)) f.SetValue(dst, Map(f.GetValue(src), map, 0));
		}

		private static object Map(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null) return null;
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			var type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || depth > 8) return value;
			if (value is Array)
			{
				var a = (Array)value;
				var copy = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var e in (IList)value) list.Add(Map(e, map, depth + 1));
				return list;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				var dict = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry e in (IDictionary)value) dict[e.Key] = Map(e.Value, map, depth + 1);
				return dict;
			}
			if (typeof(Delegate).IsAssignableFrom(type)) return value;
			if (type.IsValueType || type.GetCustomAttribute<SerializableAttribute>() != null || type.Assembly == s_EngineAssembly)
			{
				// A nested [Serializable] class instance met twice in one clone maps to one shared
				// copy through the map, while Unity stores such classes by value and gives each
				// field its own copy.
				if (type.IsClass && map.TryGetValue(value, out mapped)) return mapped;
				var copy = type.IsValueType ? value : NewInstance(type);
				if (type.IsClass) map[value] = copy;
				// Every instance field of a nested class is copied, a private one without
				// [SerializeField] included, while Unity keeps only the fields its serializer
				// would write.
				foreach (var f in Fields(type))
					if (!f.IsStatic && !f.IsNotSerialized) f.SetValue(copy, Map(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}
	}
}
