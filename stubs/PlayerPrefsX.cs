// Replacement for the PlayerPrefsX script, written for this project from what ScoreBoardHelper
// calls: int and string arrays kept in PlayerPrefs, each under its key. A missing key reads as an
// empty array. Each name is stored with its length first, so an empty name stays an entry.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class PlayerPrefsX {
	public static void SetIntArray(string key, int[] intArray) {
		PlayerPrefs.SetString(key, string.Join(",", intArray));
	}

	public static int[] GetIntArray(string key) {
		string stored = PlayerPrefs.GetString(key);
		return stored == string.Empty ? new int[0] : Array.ConvertAll(stored.Split(','), int.Parse);
	}

	public static void SetStringArray(string key, string[] stringArray) {
		var stored = new StringBuilder();
		foreach (var entry in stringArray) {
			stored.Append(entry.Length).Append(':').Append(entry);
		}
		PlayerPrefs.SetString(key, stored.ToString());
	}

	public static string[] GetStringArray(string key) {
		string stored = PlayerPrefs.GetString(key);
		var entries = new List<string>();
		int i = 0;
		while (i < stored.Length) {
			int colon = stored.IndexOf(':', i);
			int length = int.Parse(stored.Substring(i, colon - i));
			entries.Add(stored.Substring(colon + 1, length));
			i = colon + 1 + length;
		}
		return entries.ToArray();
	}
}
