// Stands in for UnityEngine.AssetBundle in the stand-in's plain JSON format (README.md, "Prefabs"), with its requests, AssetBundleManifest, Hash128, Caching.
// WWW makes a bundle from downloaded bytes with AssetBundle.FromBytes(byte[]).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		Dictionary<string, JObject> assets;
		JObject manifest;
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static AssetBundle FromBytes(byte[] data)
		{
			try
			{
				JObject j = JObject.Parse(Encoding.UTF8.GetString(data));
				AssetBundle b = new AssetBundle { name = (string)j["name"] ?? "", manifest = j["manifest"] as JObject };
				b.assets = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
				if (j["assets"] is JObject a)
					foreach (KeyValuePair<string, JToken> p in a) b.assets[p.Key] = p.Value as JObject ?? new JObject();
				return b;
			}
			catch (JsonException e) { Debug.LogError("AssetBundle: not a bundle file: " + e.Message); return null; }
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			AssetBundle b = null;
			if (File.Exists(path)) b = FromBytes(File.ReadAllBytes(path));
			else Debug.LogError("Unable to open archive file: " + path);
			// The request is already finished when it returns, where Unity's may still be loading
			// in the background.
			return new AssetBundleCreateRequest { assetBundle = b, isDone = true, progress = 1f };
		}

		static string Key(string name)
		{
			name = name.Substring(name.LastIndexOf('/') + 1);
			int dot = name.LastIndexOf('.');
			return dot > 0 ? name.Substring(0, dot) : name;
		}

		public bool Contains(string name) { return assets != null && assets.ContainsKey(Key(name)); }

		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		Object LoadAsset(string name, Type type)
		{
			if (assets == null) return null;
			// Any name gives the manifest here, where Unity finds it only under the name
			// AssetBundleManifest.
			if (type == typeof(AssetBundleManifest) && manifest != null) return new AssetBundleManifest(manifest) { name = "AssetBundleManifest" };
			string key = Key(name);
			if (!assets.TryGetValue(key, out JObject e)) return null;
			if (e["prefab"] is JObject node && Prefab.IsPart(type))
			{
				if (!loaded.TryGetValue(key, out Object o)) loaded[key] = o = Prefab.Build(node, key);
				return Prefab.Part((GameObject)o, type);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
			{
				string json = e["fields"] != null ? e.ToString() : (string)e["text"] ?? (e["prefab"]?["fields"] as JObject)?.ToString();
				return json == null ? null : Resources.FromFields(type, json, key);
			}
			if (e["text"] != null && (type == typeof(Object) || type == typeof(TextAsset)))
				return new TextAsset(Encoding.UTF8.GetBytes((string)e["text"]), key);
			if (Prefab.IsPart(type) || type == typeof(TextAsset)) return null;
			// Any other type found by name gets what Prefab.Placeholder builds, where Unity gives
			// null for an asset that is not of the asked type.
			return Prefab.Placeholder(type, key);
		}
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
		{
			// This request is also finished on return.
			return new AssetBundleRequest { asset = LoadAsset(name, typeof(T)), isDone = true, progress = 1f };
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in loaded.Values) EngineLoop.DestroyNow(o);
			assets = null;
			loaded.Clear();
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public class AssetBundleManifest : Object
	{
		readonly JObject hashes;
		internal AssetBundleManifest(JObject hashes) { this.hashes = hashes; }
		public Hash128 GetAssetBundleHash(string assetBundleName) { return new Hash128((string)hashes[assetBundleName]); }
	}

	public struct Hash128
	{
		readonly string value;
		internal Hash128(string value) { this.value = value; }
		public override string ToString() { return value ?? "00000000000000000000000000000000"; }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
	}
}
