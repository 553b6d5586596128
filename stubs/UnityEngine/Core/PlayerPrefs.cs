// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): a key-value store kept in a JSON file.
// Set/Delete change only memory; the file is written on Save and when the application quits (Application.Quit), as the engine does.
// The folder is a setting: the environment variable UNITY_PREFS_DIR (else a folder in the temp directory).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, JsonElement> s_Values;

		internal static string Folder
		{
			get
			{
				var dir = Environment.GetEnvironmentVariable("UNITY_PREFS_DIR");
				return string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "unity-prefs") : dir;
			}
		}

		private static string FilePath { get { return Path.Combine(Folder, "playerprefs.json"); } }

		private static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = new Dictionary<string, JsonElement>();
					if (File.Exists(FilePath))
						s_Values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? s_Values;
				}
				return s_Values;
			}
		}

		internal static void Reload() { s_Values = null; }

		private static void Put(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
		}

		public static void Save()
		{
			Directory.CreateDirectory(Folder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		public static void SetInt(string key, int value) { Put(key, value); }
		public static void SetFloat(string key, float value) { Put(key, value); }
		public static void SetString(string key, string value) { Put(key, value ?? string.Empty); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			JsonElement e;
			// A whole value stored by SetFloat, such as 3f saved as 3, reads back here, unlike
			// Unity, which returns the default for a key of another type.
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out var v) ? v : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			JsonElement e;
			// Reads a key stored by SetInt too, which Unity does not.
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}
	}
}
