// Stand-in for the engine's PlayerPrefs: a key/value store saved as PlayerPrefs.json in persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// Loaded at first use, and again when the data folder changes.
		static Dictionary<string, object> Values {
			get {
				var path = FilePath;
				if (values != null && loadedFrom == path) return values;
				values = new Dictionary<string, object>();
				loadedFrom = path;
				if (File.Exists(path)) {
					try {
						foreach (var kv in JObject.Parse(File.ReadAllText(path))) {
							var t = kv.Value.Type;
							if (t == JTokenType.Integer) values[kv.Key] = (int)kv.Value;
							else if (t == JTokenType.Float) values[kv.Key] = (float)kv.Value;
							else values[kv.Key] = (string)kv.Value;
						}
					}
					catch (System.Exception e) { Debug.LogWarning("PlayerPrefs: unreadable " + path + ": " + e.Message); }
				}
				return values;
			}
		}

		/// <summary>
		/// Each Set, each DeleteKey that finds its key and each DeleteAll writes the file at once,
		/// while Unity keeps changes in memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value) { Values[key] = value; Save(); }
		static T Get<T>(string key, T defaultValue) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		public static void Save() {
			var o = new JObject();
			foreach (var kv in Values) o[kv.Key] = JToken.FromObject(kv.Value);
			File.WriteAllText(loadedFrom, o.ToString());
		}

		// Host.Unload: the cache is dropped and read from the file again at next use.
		internal static void Forget() { values = null; loadedFrom = null; }
	}
}
