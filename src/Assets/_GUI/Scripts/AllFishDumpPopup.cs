/*
 * Shows a confirmation popup that totals the sale value of a list of tank fish and, on
 * confirmation, asks the server to dump them all at once. Create runs a coroutine that loads the
 * prefab from the "uiprefab" bundle, parents it under the popup manager and calls Init. Init keeps
 * the list, sums prices per currency, fills the labels and opens the popup. OnYes sends the joined
 * tank indices, and OnSell applies the result. sellBtn.enabled doubles as the guard that blocks
 * repeat requests while one is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllFishDumpPopup : DisappearPopupUI
{
    public UILabel allfishCountLb;
    public UILabel totalGoldLb;
    public UILabel totalJewelLb;

    public UIButton sellBtn;

    /// <summary>
    /// Kept by reference from Init, so the fish sent by OnYes are the same ones OnSell removes from
    /// the tank list.
    /// </summary>
    private List<AquaFishData> fishs;

    public static void Create(int dp, List<AquaFishData> lt)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(dp, lt));
    }

    private static IEnumerator Load(int dp, List<AquaFishData> lt)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "AllFishDumpPopup");
        yield return ar;

        var prefab = ar.asset as GameObject;
        var go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
        go.GetComponent<AllFishDumpPopup>().Init(dp, lt);
    }

    void Init(int depth, List<AquaFishData> lt)
    {
        sellBtn.enabled = true;

        fishs = lt;

        // Fish priced in any currency other than gold or jewel count in neither total. Example:
        // prices 100 gold, 50 gold and 3 jewel give labels 150 and 3, with a count of 3.
        uint gold = 0;
        uint jewel = 0;

        for (int i = 0; i < fishs.Count; ++i)
        {
            if (fishs[i].PriceType == SortID.GOLD)
            {
                gold += fishs[i].Price;
            }
            else if (fishs[i].PriceType == SortID.JEWEL)
            {
                jewel += fishs[i].Price;
            }
        }

        totalGoldLb.text = gold.ToString();
        totalJewelLb.text = jewel.ToString();
        allfishCountLb.text = fishs.Count.ToString();

        Open(depth);
    }

    public void OnYes()
    {
        // The button is disabled below and only re-enabled when OnSell fails, so further taps
        // return here while a request is in flight.
        if (sellBtn.enabled == false) { return; }

        sellBtn.enabled = false;

        Dictionary<string, object> body = new Dictionary<string, object>();

        string fishlist = string.Empty;

        // Joins fishtankIDX values with commas, for example "12,15,20". An empty list sends an
        // empty string.
        for (int i = 0; i < fishs.Count; ++i)
        {
            if (i != 0)
            {
                fishlist += ",";
            }

            fishlist += fishs[i].fishtankIDX;
        }

        body.Add("fishList", fishlist);
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, (short)PROTOCOL.AQUA_DUMP_ALL_REQ, 1403, OnSell, body, true, true, PopupType.YES_NO);
    }

    void OnSell(string json, int ret)
    {
        // On 1 the popup and the fish detail popup close, each sold fish leaves the tank list, and
        // the user's gold and jewel are overwritten with the server totals. Code 2 resyncs energy
        // and asks the user to retry.
        if (ret == 1)
        {
            Back();
            Aquarium.Instance.detailPopup.Back();

            Aquarium.Instance.inTank.ResetCursor();
            for (int i = 0; i < fishs.Count; ++i)
            {
                Aquarium.Instance.inTank.DeleteFishTankListItem(fishs[i]);
            }

            Dictionary<string, object> res = MUtil.GetDictionaryByJson(json);
            Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<ulong>(res, "userGold");
            Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<ulong>(res, "userJewel");
        }
        else if (ret == 2)
        {
            Singleton<UserData>.Instance.EnergySync(true);

            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("plzretry"), PopupType.OK, SortID.GOLD, 0, null, null);
            sellBtn.enabled = true;
        }
        else
        {
            sellBtn.enabled = true;
        }
    }
}
