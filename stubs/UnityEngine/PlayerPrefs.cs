// Stands in for UnityEngine.PlayerPrefs: kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static JObject prefs;
		static readonly object gate = new object();
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static JObject Prefs
		{
			get
			{
				if (prefs == null)
				{
					try { prefs = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject(); }
					catch (Newtonsoft.Json.JsonException) { prefs = new JObject(); }
				}
				return prefs;
			}
		}

		/// <summary>
		/// Writes the whole file on every set, unlike Unity, which writes preferences to disk only
		/// on PlayerPrefs.Save or at application quit.
		/// </summary>
		static void Set(string key, JToken value) { lock (gate) { Prefs[key] = value; Save(); } }
		static JToken Get(string key, JTokenType type)
		{
			lock (gate) { JToken t = Prefs[key]; return t != null && t.Type == type ? t : null; }
		}

		static void Save() { lock (gate) File.WriteAllText(FilePath, Prefs.ToString()); }
		public static bool HasKey(string key) { lock (gate) return Prefs[key] != null; }
		public static void DeleteKey(string key) { lock (gate) { Prefs.Remove(key); Save(); } }
		public static void DeleteAll() { lock (gate) { Prefs.RemoveAll(); Save(); } }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { JToken t = Get(key, JTokenType.Integer); return t != null ? (int)t : defaultValue; }
		public static void SetString(string key, string value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "") { JToken t = Get(key, JTokenType.String); return t != null ? (string)t : defaultValue; }
	}
}
