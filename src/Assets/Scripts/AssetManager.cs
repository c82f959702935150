/*
 * Loads the game's downloadable asset bundles and hands out assets from them. SetBundleInfo reads
 * the bundle list from JSON and splits off the manifest entry. DownloadAssetBundleManifest then
 * fetches the manifest, and MakeDownLoadList uses it to choose, for each bundle, a cached local
 * file, a remote URL or no load at all. DownloadAssetBundle loads the chosen bundles one by one
 * into a static dictionary and sets readyAssetBundle at the end. The calls must run in that order,
 * because the later steps read the manifest and loadURL values set by the earlier ones; the static
 * loaders and SetIcon only work once the bundles they name are in the dictionary.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class AssetManager : SpawnMonoBehaviour<AssetManager>
{
	public const string ContentFolder = "Assets/Contents";
	public const string PrefabFolder = ContentFolder + "/Prefab";
	public const string DataFolder = ContentFolder + "/Data";

	#region for Runtime loda Asset-Bundle

	[Serializable]
	public class AssetBundleInfo
	{
		public string aName;
		[HideInInspector] public string aURL;
		[HideInInspector] public string loadURL;
	}

	[Serializable]
	public class AssetBundlePack
	{
		public List<AssetBundleInfo> data;
	}

	/// <summary>
	/// Taken from the JSON entry whose aName is "AssetBundles"; that entry is removed from
	/// bundlesInfo.
	/// </summary>
	public string 			assetbundleManifestURL;

	public AssetBundleInfo[]	bundlesInfo;
	/// <summary>
	/// Becomes true only after DownloadAssetBundle has walked through every entry without a
	/// download error.
	/// </summary>
	public bool				readyAssetBundle;
    public int needDownloadCount { get; private set; }
    public int downloadDoneCount { get; private set; }
    public bool downloadReady { get; set; }
	/// <summary>
	/// Progress of the current request only, from 0 to 1; it starts again for each bundle and is
	/// not an overall total.
	/// </summary>
	public float 			downloadProgress;

	/// <summary>
	/// Set in AssetBundleManifest. MakeDownLoadList and DownloadAssetBundle read bundle hashes from
	/// it, so they must run after it is set.
	/// </summary>
	private UnityEngine.AssetBundleManifest manifest;

	/// <summary>
	/// The PlayerPrefs key is whatever string is passed; the callers here pass the bundle name, so
	/// each bundle keeps one stored hash.
	/// </summary>
	public static void SetBundleHash(string url, string hash) { PlayerPrefs.SetString(url, hash); }
	public static string GetBundleHash(string url) { return PlayerPrefs.GetString(url, string.Empty); }

	/// <summary>
	/// Expects an object with a "data" array. If no entry is named "AssetBundles", Find returns
	/// null and reading aURL throws. Only aName and aURL are copied, so every loadURL starts null
	/// and DownloadAssetBundle skips each bundle until MakeDownLoadList has run.
	/// </summary>
	public void SetBundleInfo(string json) {
		AssetBundlePack asset = JsonUtility.FromJson<AssetBundlePack>(json);

		AssetBundleInfo manifestInfo = asset.data.Find(t => t.aName.Equals("AssetBundles"));
		assetbundleManifestURL = manifestInfo.aURL;

		asset.data.Remove(manifestInfo);

		bundlesInfo = new AssetBundleInfo[asset.data.Count];
		
		for(int i=0; i < asset.data.Count; i++)
		{
			bundlesInfo[i] = new AssetBundleInfo();
			bundlesInfo[i].aName = asset.data[i].aName;
			bundlesInfo[i].aURL = asset.data[i].aURL;
		}
	}

	protected override void Awake() {
		base.Awake();
		
		downloadProgress = 0;
        downloadReady = false;
        needDownloadCount = 0;
        downloadDoneCount = 0;
		readyAssetBundle = false;
	}

	/// <summary>
	/// Static, so it is shared by every instance and outlives scene changes. Keys are bundle names
	/// cut at the first dot, so variant bundles such as "uiatlas.etc2" and "uiatlas.16b" both map
	/// to "uiatlas".
	/// </summary>
	private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

	/// <summary>
	/// The indexer throws KeyNotFoundException if the bundle has not been loaded yet.
	/// </summary>
	public static T LoadBundle<T>(string bname, string pname, string path = null) where T : UnityEngine.Object {
		return bundles[bname].LoadAsset<T>(pname);
	}

    /// <summary>
    /// Returns null when the bundle exists but does not contain the asset; a missing bundle still
    /// throws.
    /// </summary>
    public static GameObject LoadPrefab(string bname, string pname, string path = null) {
        if(!bundles[bname].Contains(pname)) return null;
        return bundles[bname].LoadAsset<GameObject>(pname);
    }

    /// <summary>
    /// Returns the pending request, and the caller must wait on it. It returns null for a missing
    /// asset, as LoadPrefab does.
    /// </summary>
    public static AssetBundleRequest LoadPrefabAsync(string bname, string pname) {
        if(!bundles[bname].Contains(pname)) return null;
        AssetBundleRequest obj = bundles[bname].LoadAssetAsync<GameObject>(pname);
        return obj;
    }

	public static T LoadResource<T>(string path) where T : UnityEngine.Object { 
		return Resources.Load<T>(path);
	}

	private void StartDownload()
	{
		readyAssetBundle = false;
		StartCoroutine(DownloadAssetBundle());
	}

    /// <summary>
    /// Used as the OK callback of the download error popup. Clearing the dictionary first matters
    /// because bundles.Add would throw on keys already loaded before the failure.
    /// </summary>
    private void RestartDownload()
    {
        ReleaseAll();
        downloadProgress = 0;
        downloadDoneCount = 0;
        StartDownload();
    }

	IEnumerator DownloadAssetBundle()
	{
		for(int i=0; i < bundlesInfo.Length; ++i)
		{
			// Empty loadURL marks a texture variant that does not match this device and was
			// excluded by MakeDownLoadList.
			if (String.IsNullOrEmpty(bundlesInfo[i].loadURL))
				continue;

			AssetBundle bundle = null;

			if (bundlesInfo[i].loadURL.StartsWith("file:///"))
			{
                AssetBundleCreateRequest ab = AssetBundle.LoadFromFileAsync(bundlesInfo[i].loadURL.Substring(8));

				do {
					downloadProgress = ab.progress;
						
					yield return null;

				} while(!ab.isDone);

				bundle = ab.assetBundle;
			}
			else
			{
				using (WWW www = new WWW(bundlesInfo[i].loadURL))
				{
					do {
						downloadProgress = www.progress;
						
						yield return null;
						
					} while(!www.isDone);

                    // Counted before the error check, so a failed request is counted too. Cached
                    // file loads are not counted.
                    ++downloadDoneCount;
					
					if (String.IsNullOrEmpty(www.error))
					{
						// The folder name is the Base64 of the UTF-8 bundle name, for example "ab"
						// becomes "YWI=". It must match the path built in MakeDownLoadList, which
						// also creates the folder.
						string converted = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(bundlesInfo[i].aName));
						string folderPath = Application.persistentDataPath + "/" + converted;
						string filePath = folderPath + "/__data";

						File.WriteAllBytes(filePath, www.bytes); // save data

						// The hash is stored only after the file has been written. On the next
						// launch, MakeDownLoadList finds a matching hash and reads the file
						// instead of downloading again.
						SetBundleHash(bundlesInfo[i].aName, manifest.GetAssetBundleHash(bundlesInfo[i].aName).ToString());

						bundle = www.assetBundle;
					}
					else
					{
                        // Stops the coroutine with readyAssetBundle still false; the popup's OK
                        // restarts the whole download through RestartDownload.
                        PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("assetdownerror"), PopupType.OK, SortID.GOLD, 0, RestartDownload);
						yield break;
					}
				}
			}

			string bname = bundlesInfo[i].aName;

			int didx = bname.IndexOf(".");
			if(didx >= 0) {
				bname = bname.Substring(0, didx);
			}

            // Add throws if two bundles reduce to the same key, such as both variants of one
            // bundle, so MakeDownLoadList must leave only one of them loadable.
            bundles.Add(bname, bundle);
		}

		readyAssetBundle = true;
	}

    public void DownloadAssetBundleManifest()
	{
		StartCoroutine(AssetBundleManifest());
	}

    /// <summary>
    /// Waits for Caching.ready and then downloads the manifest bundle. Only the AssetBundleManifest
    /// object is kept, because Unload(false) frees the bundle but keeps loaded objects. On error,
    /// the popup's OK calls DownloadAssetBundleManifest again.
    /// </summary>
    IEnumerator AssetBundleManifest()
	{
        downloadReady = false;

        UIManager.Instance.OpenLoad();

        while (!Caching.ready)
        {
            yield return null;
        }

        using (WWW www = new WWW(assetbundleManifestURL))
		{
			do {
				downloadProgress = www.progress;
				
				yield return null;
				
			} while(!www.isDone);

			if (String.IsNullOrEmpty(www.error))
			{
                manifest = www.assetBundle.LoadAsset<UnityEngine.AssetBundleManifest>("AssetBundleManifest");
                www.assetBundle.Unload(false);
            }
			else
			{
				UIManager.Instance.EndLoad();
				PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("assetdownerror"), PopupType.OK, SortID.GOLD, 0, DownloadAssetBundleManifest);
				yield break;
			}
        }

        UIManager.Instance.EndLoad();

        // If anything must be fetched from the network, the player is asked first and the download
        // starts from the popup callback; otherwise cached bundles load right away.
        if (MakeDownLoadList())
        {
            PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("checknetwork"), PopupType.OK, SortID.GOLD, 0, StartDownload);
            yield break;
        }

        StartDownload();
    }

	/// <summary>
	/// Unload(false) frees the bundle data but keeps assets already loaded from it alive.
	/// </summary>
	public void ReleaseAll() {
		foreach (KeyValuePair<string, AssetBundle> bundle in bundles) {
			bundle.Value.Unload(false);
		}
		bundles.Clear();
	}

    /// <summary>
    /// Returns true when at least one bundle needs a network download. needDownloadCount is reset
    /// here, so calling it again recounts from zero.
    /// </summary>
    private bool MakeDownLoadList()
	{
        bool isNeedDownload = false;
        bool isOpenGL30 = GameObjectUtil.IsOpenGL30();
        needDownloadCount = 0;
        
        for (int i=0; i < bundlesInfo.Length; ++i)
		{
            // Keeps one texture variant per device: OpenGL ES 3.0 devices skip ".16b" bundles, and
            // all others skip ".etc2" bundles.
            if(isOpenGL30)
            {
                if(bundlesInfo[i].aName.Contains(".16b"))
                {
                    bundlesInfo[i].loadURL = string.Empty;
                    continue;
                }
            }
            else
            {
                if(bundlesInfo[i].aName.Contains(".etc2"))
                {
                    bundlesInfo[i].loadURL = string.Empty;
                    continue;
                }
            }
                
			string converted = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(bundlesInfo[i].aName));	
			string folderPath = Application.persistentDataPath + "/" + converted;
			string filePath = folderPath + "/__data";

			string hashValue = GetBundleHash(bundlesInfo[i].aName);
			
			// Created here so the later File.WriteAllBytes in DownloadAssetBundle has an existing
			// folder.
			if(!Directory.Exists(folderPath)) Directory.CreateDirectory(folderPath);

            if (String.IsNullOrEmpty(hashValue))
			{ 
                isNeedDownload = true;
				bundlesInfo[i].loadURL = bundlesInfo[i].aURL;
                ++needDownloadCount;
			}                
			else if (hashValue.Equals(manifest.GetAssetBundleHash(bundlesInfo[i].aName).ToString()))
			{
				if (File.Exists(filePath))
					bundlesInfo[i].loadURL = "file:///" + filePath;
                else
                {
                    isNeedDownload = true;
                    bundlesInfo[i].loadURL = bundlesInfo[i].aURL;
                    ++needDownloadCount;
                }
            }
			else
			{
                isNeedDownload = true;
                bundlesInfo[i].loadURL = bundlesInfo[i].aURL;
                ++needDownloadCount;
            }
        }

        downloadReady = true;

        return isNeedDownload;
	}

	/// <summary>
	/// Sort IDs for gear, option, material and recipe items use sprites from Ico_gearsAtlas, and
	/// all others use the currency icon in UIAtlas; both atlases come from the "uiatlas" bundle.
	/// The aspect is set to Free so MakePixelPerfect can set the sprite's native size. Setting
	/// BasedOnWidth and then the width scales the height to match, so a 64x32 sprite with width 128
	/// becomes 128x64.
	/// </summary>
	public void SetIcon(UISprite icon, SortID sortID, uint itemID, int width){
		icon.color = Color.white;
		icon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        
        switch (sortID) {
			case SortID.ROD:	
                icon.atlas = LoadPrefab("uiatlas", "Ico_gearsAtlas", AssetManager.ContentFolder + "/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas> ();
				icon.spriteName = ServerRodData.Icon (itemID);
			break;
			case SortID.LINE:
                icon.atlas = LoadPrefab("uiatlas", "Ico_gearsAtlas", AssetManager.ContentFolder + "/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas> ();
				icon.spriteName = ServerLineData.Icon (itemID);
			break;
			case SortID.LURE:
                icon.atlas = LoadPrefab("uiatlas", "Ico_gearsAtlas", AssetManager.ContentFolder + "/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas> ();
				icon.spriteName = ServerLureData.Icon (itemID);
			break;
			case SortID.OPTIONCHG:
                icon.atlas = LoadPrefab("uiatlas", "Ico_gearsAtlas", AssetManager.ContentFolder + "/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas> ();
				icon.spriteName = "tickets1";
			break;
			case SortID.OPTIONCNT:
                icon.atlas = LoadPrefab("uiatlas", "Ico_gearsAtlas", AssetManager.ContentFolder + "/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas> ();
				icon.spriteName = "tickets1";
                icon.color = UIManager.Instance.optionCountColor;
			break;
			case SortID.OPTIONUNDO:
                icon.atlas = LoadPrefab("uiatlas", "Ico_gearsAtlas", AssetManager.ContentFolder + "/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas> ();
				icon.spriteName = "tickets2";
                icon.color = UIManager.Instance.optionundoColor;
			break;
            case SortID.FISHMEAL:
                icon.atlas = LoadPrefab("uiatlas", "Ico_gearsAtlas", AssetManager.ContentFolder + "/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas> ();
                icon.spriteName = ServerFishmealData.Icon(itemID);
            break;
            case SortID.FLOUR:
                icon.atlas = LoadPrefab("uiatlas", "Ico_gearsAtlas", AssetManager.ContentFolder + "/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas> ();
                icon.spriteName = ServerFlourData.Icon(itemID);
            break;
            case SortID.FIBER:
                icon.atlas = LoadPrefab("uiatlas", "Ico_gearsAtlas", AssetManager.ContentFolder + "/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
                icon.spriteName = ServerFiberData.Icon(itemID);
                break;
            case SortID.RECIPE:
                icon.atlas = LoadPrefab("uiatlas", "Ico_gearsAtlas", AssetManager.ContentFolder + "/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
                icon.spriteName = ItemIconInMail.RecipeIcon;
                break;
			default:
                icon.atlas = LoadPrefab("uiatlas", "UIAtlas", AssetManager.ContentFolder + "/Atlas/UIAtlas.prefab").GetComponent<UIAtlas> ();
				icon.spriteName = PopupComponent.CurrencyIcon(sortID);
			break;
		}

		icon.MakePixelPerfect ();
		icon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		icon.width = width;
    }
	#endregion
}
