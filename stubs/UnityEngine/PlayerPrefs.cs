// Stand-in for the Unity engine's PlayerPrefs (UnityEngine); not the engine's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	// Only strings are used: kept in one JSON file, {"strings":{..}}. The file is read at first
	// use and written only by Save(), as Unity writes at Save() and at quit (the host calls Save()
	// when it stops).
	public static class PlayerPrefs
	{
		static string s_Path;
		static string s_LoadedPath;
		static Dictionary<string, string> s_Values;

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

		static Dictionary<string, string> Values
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

		static Dictionary<string, string> Load(string path)
		{
			var values = new Dictionary<string, string>();
			if (!File.Exists(path))
			{
				return values;
			}
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				if (doc.RootElement.TryGetProperty("strings", out JsonElement strings))
				{
					foreach (JsonProperty p in strings.EnumerateObject())
					{
						values[p.Name] = p.Value.GetString();
					}
				}
			}
			return values;
		}

		public static void Save()
		{
			var strings = new SortedDictionary<string, string>(Values);
			string json = JsonSerializer.Serialize(new { strings }, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
			string dir = Path.GetDirectoryName(FilePath);
			if (!string.IsNullOrEmpty(dir))
			{
				Directory.CreateDirectory(dir);
			}
			File.WriteAllText(FilePath, json);
		}

		public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; }
		public static string GetString(string key) { return Values.TryGetValue(key, out string v) ? v : string.Empty; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
	}
}
