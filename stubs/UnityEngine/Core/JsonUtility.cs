// Stand-in for the Unity engine (UnityEngine.JsonUtility): public and [SerializeField] fields as JSON, via System.Text.Json.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public static class JsonUtility
	{
		private static readonly JsonSerializerOptions s_Options = CreateOptions(false);
		private static readonly JsonSerializerOptions s_Pretty = CreateOptions(true);

		private static JsonSerializerOptions CreateOptions(bool indented)
		{
			var resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(SerializedFieldsOnly);
			return new JsonSerializerOptions { WriteIndented = indented, TypeInfoResolver = resolver, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
		}

		private static void SerializedFieldsOnly(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object) return;
			info.Properties.Clear();
			for (var t = info.Type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					// Field types are not checked, so nested classes without Serializable and
					// dictionaries are written too, unlike Unity, which skips them.
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					var field = f;
					var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
					p.Get = o => field.GetValue(o);
					p.Set = (o, v) => field.SetValue(o, v);
					info.Properties.Add(p);
				}
			}
			if (info.CreateObject == null && !info.Type.IsAbstract)
				info.CreateObject = () => Activator.CreateInstance(info.Type, true);
		}

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return string.Empty;
			return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_Pretty : s_Options);
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			return JsonSerializer.Deserialize(json, type, s_Options);
		}
	}
}
