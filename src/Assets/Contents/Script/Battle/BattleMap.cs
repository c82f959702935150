/*
 * Loads the battle map asynchronously on Awake and adds it as a child. PvP uses Map_Guild, and
 * other modes use the current stage's map, falling back to Map101.
 */
using UnityEngine;
using System.Collections;

public class BattleMap : SingletonMonoBehaviour<BattleMap>
{
    public GameObject focusEffect;
    public GameObject baitEffect;

    public Camera mainCam;

    public GameObject can;
    public GameObject box;

    public GameObject map;

    protected override void Awake()
    {
        base.Awake();
        StartCoroutine(SetMap());
    }

    private IEnumerator SetMap()
    {
        GameObject prefab = null;
        if (GameManager.gameMode == GameMode.PVP)
        {
            AssetBundleRequest ar = AssetManager.LoadPrefabAsync("mapprefab", "Map_Guild");
            yield return ar;
            prefab = ar.asset as GameObject;
        }
        else
        {
            // The stage number is padded to three digits, so stage 7 loads "Map007". A null
            // request or an asset that is not a GameObject falls back to Map101.
            string map = string.Format("{0:d3}", StageManager.Instance.currentStageNumber);
            AssetBundleRequest ar = AssetManager.LoadPrefabAsync("mapprefab", "Map" + map);
            if (ar != null)
            {
                yield return ar;
                prefab = ar.asset as GameObject;
            }
            else
            {
                prefab = null;
            }

            if (prefab == null)
            {
                AssetBundleRequest abr = AssetManager.LoadPrefabAsync("mapprefab", "Map101");
                yield return abr;
                prefab = abr.asset as GameObject;
            }
        }
        
        this.map = NGUITools.AddChild(cachedGameObject, prefab);
        mapSetter = this.map.GetComponent<MapSetter>();
        
    }

    /// <summary>
    /// Null until the asynchronous load in SetMap completes.
    /// </summary>
    public MapSetter mapSetter { get; private set; }
}
