using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain string values in PlayerPrefs, written to disk at once.
/// </summary>
public static class PlayerPrefsManager
{
	public static void Save(Dictionary<string, string> data)
	{
		foreach (KeyValuePair<string, string> kv in data)
		{
			PlayerPrefs.SetString(kv.Key, kv.Value);
		}
		PlayerPrefs.Save();
	}

	public static void Save(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// null when the key was never saved (or was deleted).
	/// </summary>
	public static string Get(string key)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
	}

	public static void Delete(string key)
	{
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save();
	}
}
