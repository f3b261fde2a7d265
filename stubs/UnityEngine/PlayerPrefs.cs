// Stand-in for UnityEngine.PlayerPrefs: key/value pairs kept in a file. The file's location is a
// setting: PlayerPrefs.FilePath, else the PLAYERPREFS_FILE environment variable, else
// playerprefs.json in the working folder. Setting FilePath reloads from that file (as a restart does).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class PlayerPrefs {
		static string path;
		static Dictionary<string, string> values;

		public static string FilePath {
			get { return path ?? (path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.GetFullPath("playerprefs.json")); }
			set { path = value; values = null; }
		}

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		/// <summary>
		/// A value stored with SetString that parses as a number is read back here; Unity keeps
		/// types apart and gives the default.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) { string v; int r; return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue; }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		public static float GetFloat(string key, float defaultValue = 0) { string v; float r; return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save() {
			string dir = Path.GetDirectoryName(FilePath);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
