/*
 * Popup listing the fish of one subarea in a fixed array of SimpleFishListItem slots. Create and
 * CreateGuild differ only in the prefab name they load, and both end in Init at depth 1. Init sets
 * the subarea name, gets the subarea's fish from GameManager, appends one boss fish chosen by
 * subarea ID range, fills the slots and opens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AppearFishListPopup : DisappearPopupUI
{
    public UILabel subareaName;

    public SimpleFishListItem[] fishs;

    public static void Create(uint _subid)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(_subid, "AppearFishListPopup"));
    }

    public static void CreateGuild(uint _subid)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(_subid, "GuildFishListPopup"));
    }

    private static IEnumerator Load(uint _subid, string assetname)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", assetname);
        yield return ar;

        var prefab = ar.asset as GameObject;
        var go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);

        var p = go.GetComponent<AppearFishListPopup>();

        p.Init(1, _subid);
    }

    void Init(int depth, uint subareaid)
    {
        subareaName.text = ServerFisheryData.GetSubAreaName(subareaid);

        List<ServerFishData> fishsList = SingletonMonoBehaviour<GameManager>.Instance.GetSubAreaFishs(subareaid);

        // Boss fish exception
        if (subareaid < 200)
        {
            fishsList.Add(SingletonMonoBehaviour<GameManager>.Instance.GetFishDataByID(101u));
        }
        else if (subareaid < 300)
        {
            fishsList.Add(SingletonMonoBehaviour<GameManager>.Instance.GetFishDataByID(102u));
        }
        else if (subareaid < 400)
        {
            fishsList.Add(SingletonMonoBehaviour<GameManager>.Instance.GetFishDataByID(103u));
        }
        else if (subareaid < 500)
        {
            fishsList.Add(SingletonMonoBehaviour<GameManager>.Instance.GetFishDataByID(104u));
        }
        else if (subareaid < 600)
        {
            fishsList.Add(SingletonMonoBehaviour<GameManager>.Instance.GetFishDataByID(105u));
        }


        // Only as many slots as both counts allow are filled. With 6 slots and 4 fish, slots 4 and
        // 5 keep whatever they showed before.
        for (int i = 0; i < fishs.Length && i < fishsList.Count; ++i)
        {
            fishs[i].SetFish(fishsList[i]);
        }

        Open(depth);
    }
}
