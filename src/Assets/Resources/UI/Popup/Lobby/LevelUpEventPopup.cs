/*
 * Shows the level-up support event. Create asks GameEvent for the event info. On success, OnInfo
 * stores the reply's supportLV in LevelUpReward and then loads the prefab. Init shows the buy
 * button only while LevelUpReward is -1, fills the texts with store prices, and fills the reward
 * widgets. A completed purchase sets LevelUpReward to 0 and refreshes the rewards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelUpEventPopup : DisappearPopupUI
{
    public UILabel titleLb;
    public UILabel desc;
    public UILabel btndesc;
    public GameObject buybtn;
    public LevelUpReward[] rewards;

    public static void Create()
    {
        Singleton<GameEvent>.Instance.SendEventInfo((int)GameEventIDs.LevelUp, OnInfo);
    }

    private static void OnInfo(string json, int ret)
    {
        if (ret == 1)
        {
            // The reward value must be stored before Load runs, because Init reads it to decide
            // whether the buy button shows.
            Singleton<GameEvent>.Instance.LevelUpReward = MUtil.SafeGetValue<int>(MUtil.GetDictionaryByJson(json), "supportLV");
            CoroutineManager.Instance.SetCoroutine(Load());
        }
    }

    private static IEnumerator Load()
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "LevelUpEventPopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;

        GameObject go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);
        go.GetComponent<LevelUpEventPopup>().Init();
        yield break;
    }

    private void Init()
    {
        buybtn.SetActive(Singleton<GameEvent>.Instance.LevelUpReward == -1);
        btndesc.text = string.Format(Localization.Get("currencybuy"), IAPManager.Instance.GetCharge("1000_jewel"));
        desc.text = string.Format(Localization.Get("levelupeventdesc"), IAPManager.Instance.GetCharge("1000_jewel"), IAPManager.Instance.GetCharge("3000_jewel"));
        SetRewardList();
        Open();
    }

    /// <summary>
    /// Sorts ascending by baseValue: 10 against 20 gives -10, so the reward at 10 comes first.
    /// </summary>
    public static int SortEventData(GameEvent.EventData a, GameEvent.EventData b)
    {
        return a.baseValue - b.baseValue;
    }

    public void SetRewardList()
    {
        List<GameEvent.EventData> rewardList = Singleton<GameEvent>.Instance.GetEventData(GameEventIDs.LevelUp);
        rewardList.Sort(SortEventData);

        // One widget per sorted entry in order; the event data must hold at least as many entries
        // as there are widgets.
        for (int i = 0; i < rewards.Length; i++)
        {
            rewards[i].Init(rewardList[i].baseValue, rewardList[i].getSortID,
                rewardList[i].getItemID, rewardList[i].getAmount);
        }
    }

    public void OnBuyBtn()
    {
        // Buys the "1000_jewel" product under the LEVEL_UP reference ID and calls OnPurchase when
        // done.
        IAPManager.Instance.Purchase((int)RefID.LEVEL_UP, "1000_jewel", OnPurchase);
    }

    private void OnPurchase()
    {
        Singleton<GameEvent>.Instance.LevelUpReward = 0;
        SetRewardList();
    }
}
