// Stand-in for Unity's engine (UnityEngine): PlayerPrefs kept in one JSON file (env PLAYERPREFS_FILE, default playerprefs.json). Not Unity's code; written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> _prefs;

		static string File => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string f && f != "" ? f : "playerprefs.json";
		static Dictionary<string, JsonElement> Prefs => _prefs ?? Load();
		internal static Dictionary<string, JsonElement> Load() =>
			_prefs = System.IO.File.Exists(File) && System.IO.File.ReadAllText(File).Trim() != "" ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, JsonElement>();

		static void Set(string key, object value)
		{
			Prefs[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}
		public static void SetInt(string key, int value) => Set(key, value);
		public static int GetInt(string key, int defaultValue = 0) =>
			Prefs.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : defaultValue;
		public static void Save() => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true }));
	}
}
