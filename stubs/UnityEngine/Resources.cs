// Stands in for UnityEngine.Resources (files under every Resources/ folder of Application.dataPath), TextAsset and ScriptableObject.
// Rules: "a/b" -> a/b.prefab (a template GameObject), a/b.txt|.json|.csv|.bytes (TextAsset), a/b.asset|.json (a ScriptableObject's fields as JSON);
// other asset types (Texture, AudioClip, Material...) -> a blank placeholder named after the path, file or not.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] bytes, string name) { data = bytes; this.name = name; }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
	}

	public static class Resources
	{
		static readonly string[] textExt = { ".txt", ".json", ".csv", ".bytes" };
		static List<string> dirs;
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		static List<string> Dirs()
		{
			if (dirs != null) return dirs;
			List<string> l = new List<string>();
			string root = Application.dataPath;
			if (!string.IsNullOrEmpty(root) && Directory.Exists(root))
			{
				if (Path.GetFileName(root) == "Resources") l.Add(root);
				try { l.AddRange(Directory.GetDirectories(root, "Resources", SearchOption.AllDirectories)); }
				catch (IOException) { }
				catch (UnauthorizedAccessException) { }
			}
			l.Sort(StringComparer.Ordinal);
			return dirs = l;
		}

		internal static string FindFile(string path, string ext)
		{
			foreach (string d in Dirs())
			{
				string f = Path.Combine(d, path + ext);
				if (File.Exists(f)) return f;
			}
			return null;
		}

		internal static void ClearCache()
		{
			lock (cache) { cache.Clear(); dirs = null; }
			Prefab.ClearCache();
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		internal static Object Load(string path, Type type)
		{
			lock (cache)
			{
				string key = type.FullName + "|" + path;
				if (cache.TryGetValue(key, out Object o)) return o;
				o = Find(path, type);
				if (o != null) cache[key] = o;
				return o;
			}
		}

		static Object Find(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (Prefab.IsPart(type))
			{
				string f = FindFile(path, ".prefab");
				if (f != null) return Prefab.Part(Template(path, f, name), type);
				if (type != typeof(Object)) return null;
			}
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				foreach (string ext in textExt)
				{
					string f = FindFile(path, ext);
					if (f != null) return new TextAsset(File.ReadAllBytes(f), name);
				}
				return null;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				string f = FindFile(path, ".asset") ?? FindFile(path, ".json");
				if (f == null || type.IsAbstract) return null;
				return FromFields(type, File.ReadAllText(f), name);
			}
			return Prefab.Placeholder(type, name);
		}

		static GameObject Template(string path, string file, string name)
		{
			if (!cache.TryGetValue("prefab|" + path, out Object o))
				cache["prefab|" + path] = o = Prefab.FromJson(File.ReadAllText(file), name);
			return o as GameObject;
		}

		// A ScriptableObject from JSON of its fields ({"fields": {...}} or the fields alone).
		internal static Object FromFields(Type type, string json, string name)
		{
			JObject j;
			try { j = JObject.Parse(json); }
			catch (JsonException e) { Debug.LogError("Asset " + name + ": " + e.Message); j = new JObject(); }
			Object o = (Object)Cloner.New(type);
			o.name = name;
			return (Object)Prefab.Fill(o, j["fields"] as JObject ?? j, null, name);
		}

		/// <summary>
		/// This returns an already finished operation and leaves the cache untouched, while Unity's
		/// call unloads assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}
}
