using System;
using UnityEngine;

/// Where a prefab is: its bundle, asset name and path (AssetManager.LoadPrefab).
[Serializable]
public class AssetLoadInfo
{
	public string bundleName = "uiprefab";
	public string assetName;
	public string assetPath;

	public GameObject LoadPrefab()
	{
		return AssetManager.LoadPrefab(bundleName, assetName, assetPath);
	}
}

/// Several prefabs, loaded by index.
[Serializable]
public class AssetLoadInfoList
{
	public AssetLoadInfo[] infos;

	public GameObject LoadPrefab(int index)
	{
		return infos[index].LoadPrefab();
	}
}
