// Stand-in for Unity's PlayerPrefs, written for this project. Tests keep the preferences in memory;
// the start keeps them in a file (Load), written on each change, so they last from run to run.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class PlayerPrefs {
		private static Dictionary<string, string> prefs = new Dictionary<string, string>();
		private static string file;

		/// <summary>Stand-in only: reads the preferences from the file and writes them back there.</summary>
		public static void Load(string path) {
			file = path;
			if (File.Exists(path)) {
				prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
			}
		}

		public static bool HasKey(string key) {
			return prefs.ContainsKey(key);
		}

		public static int GetInt(string key) {
			return prefs.TryGetValue(key, out string value) && int.TryParse(value, out int number) ? number : 0;
		}

		public static void SetInt(string key, int value) {
			SetString(key, value.ToString());
		}

		public static string GetString(string key) {
			return prefs.TryGetValue(key, out string value) ? value : string.Empty;
		}

		public static void SetString(string key, string value) {
			prefs[key] = value;
			Save();
		}

		public static void DeleteKey(string key) {
			prefs.Remove(key);
			Save();
		}

		public static void DeleteAll() {
			prefs.Clear();
			Save();
		}

		private static void Save() {
			if (file != null) {
				File.WriteAllText(file, JsonSerializer.Serialize(prefs));
			}
		}
	}
}
