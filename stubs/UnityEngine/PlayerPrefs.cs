// Stand-in for the Unity engine's PlayerPrefs (UnityEngine); not the engine's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	// Kept in one JSON file: {"ints":{..},"floats":{..},"strings":{..}}. The file is read at first
	// use and written only by Save(), as Unity writes at Save() and at quit (the host calls Save()
	// when it stops).
	public static class PlayerPrefs
	{
		static string s_Path;
		static string s_LoadedPath;
		static Dictionary<string, object> s_Values;

		// Not Unity API: the file in use. Default: $PLAYERPREFS_PATH, else playerprefs.json in the
		// working folder. Setting a path makes the next use read that file.
		public static string FilePath
		{
			get
			{
				if (s_Path == null)
				{
					string env = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
					s_Path = Path.GetFullPath(string.IsNullOrEmpty(env) ? "playerprefs.json" : env);
				}
				return s_Path;
			}
			set { s_Path = value == null ? null : Path.GetFullPath(value); s_Values = null; }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (s_Values == null || s_LoadedPath != path)
				{
					s_Values = Load(path);
					s_LoadedPath = path;
				}
				return s_Values;
			}
		}

		static Dictionary<string, object> Load(string path)
		{
			var values = new Dictionary<string, object>();
			if (!File.Exists(path))
			{
				return values;
			}
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonProperty group in doc.RootElement.EnumerateObject())
				{
					foreach (JsonProperty p in group.Value.EnumerateObject())
					{
						switch (group.Name)
						{
							case "ints": values[p.Name] = p.Value.GetInt32(); break;
							case "floats": values[p.Name] = p.Value.GetSingle(); break;
							case "strings": values[p.Name] = p.Value.GetString(); break;
						}
					}
				}
			}
			return values;
		}

		public static void Save()
		{
			var ints = new SortedDictionary<string, int>();
			var floats = new SortedDictionary<string, float>();
			var strings = new SortedDictionary<string, string>();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				if (kv.Value is int i) ints[kv.Key] = i;
				else if (kv.Value is float f) floats[kv.Key] = f;
				else strings[kv.Key] = (string)kv.Value;
			}
			string json = JsonSerializer.Serialize(new { ints, floats, strings }, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
			string dir = Path.GetDirectoryName(FilePath);
			if (!string.IsNullOrEmpty(dir))
			{
				Directory.CreateDirectory(dir);
			}
			File.WriteAllText(FilePath, json);
		}

		static T Get<T>(string key, T defaultValue)
		{
			return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
	}
}
