/*
 * Popup listing a subarea's fish without its boss, each row showing the player's fishbook records
 * for that fish. Create loads the prefab and calls Init at depth 1. Init builds one wild record
 * for a wild fish, or a normal and a rare record otherwise. It makes blank placeholders for
 * records the player lacks and hands each set to the matching AreaFishInfo row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AreaFishListPopup : DisappearPopupUI
{
    public UISprite subareaPicture;
    public UILabel subareaName;

    public List<AreaFishInfo> fishs;

    public static void Create(uint subarea_id)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(subarea_id, "AreaFishListPopup"));
    }

    public static void CreateGuild(uint subarea_id)
    {
    }

    private static IEnumerator Load(uint subarea_id, string asset_name)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", asset_name);
        yield return ar;

        var prefab = ar.asset as GameObject;
        var go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab); 

        var p = go.GetComponent<AreaFishListPopup>();
        p.Init(1, subarea_id);
    }

    private void Init(int depth, uint subarea_id) 
    {
        subareaName.text = ServerFisheryData.GetSubAreaName(subarea_id);

        List<ServerFishData> fishes = SingletonMonoBehaviour<GameManager>.Instance.GetSubAreaFishsWithoutBoss(subarea_id);

        // One list is reused for every row and cleared at the top of each pass. This holds because
        // AreaFishInfo.Init reads the entries at once and keeps no reference.
        List<Collect.FishbookInfo> fish_books = new List<Collect.FishbookInfo>();
        // Only as many rows as both counts allow are filled. Extra rows are left unchanged.
        for(int i = 0; i < fishs.Count && i < fishes.Count; ++i)
        {
            fish_books.Clear();

            if(fishes[i].isWild)
            {
                Collect.FishbookInfo wild_fish = Singleton<Collect>.Instance.fishbooklist.GetFishbook(fishes[i].fishID, (uint)Collect.APPEAR_TYPE.WILD);
                if (wild_fish == null)
                {
                    // The placeholder gets only fishID and appearID, with its other fields at
                    // their defaults, so the row still shows the fish.
                    wild_fish = new Collect.FishbookInfo();
                    wild_fish.fishID = fishes[i].fishID;
                    wild_fish.appearID = (byte)Collect.APPEAR_TYPE.WILD;
                }

                fish_books.Add(wild_fish);
            }
            else
            {
                Collect.FishbookInfo normal = Singleton<Collect>.Instance.fishbooklist.GetFishbook(fishes[i].fishID, (uint)Collect.APPEAR_TYPE.NORMAL);
                Collect.FishbookInfo rare = Singleton<Collect>.Instance.fishbooklist.GetFishbook(fishes[i].fishID, (uint)Collect.APPEAR_TYPE.RARE);

                if (normal == null)
                {
                    normal = new Collect.FishbookInfo();
                    normal.fishID = fishes[i].fishID;
                    normal.appearID = (byte)Collect.APPEAR_TYPE.NORMAL;
                }

                if (rare == null)
                {
                    rare = new Collect.FishbookInfo();
                    rare.fishID = fishes[i].fishID;
                    rare.appearID = (byte)Collect.APPEAR_TYPE.RARE;
                }

                // Normal must come first and rare second, since AreaFishInfo puts entry 0 in its
                // first slot and entry 1 in its second.
                fish_books.Add(normal);
                fish_books.Add(rare);
            }

            this.fishs[i].Init(fish_books);
        }

        Open(depth);
    }
}
