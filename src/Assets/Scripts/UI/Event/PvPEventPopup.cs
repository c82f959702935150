/*
 * Opens the PvP event popup in three steps. Create asks the server for event info, and OnInfo
 * stores the play count and the three claimed flags in GameEvent. Load runs on the persistent
 * CoroutineManager because these methods are static; it loads the prefab from an asset bundle and
 * attaches it under the popup root. Init then shows a reward row only for each 5, 10 or 20 target
 * found in the event data, fills the count label and countdown, and opens the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvPEventPopup : DisappearPopupUI
{
    public UILabel pvpPlayCountLb;
    public MTimer remaintimer;
    public LevelUpReward reward5;
    public LevelUpReward reward10;
    public LevelUpReward reward20;

	public static void Create()
	{
        GameEvent.Instance.SendEventInfo(9, OnInfo);
    }

    private static void OnInfo(string json, int ret)
    {
        // On any other result nothing is shown.
        if (ret == 1)
        {
            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);

            Singleton<GameEvent>.Instance.pvpPlayCount = MUtil.SafeGetValue<int>(dic, "PVPCount");
            Singleton<GameEvent>.Instance.pvp5Reward = MUtil.SafeGetValue<byte>(dic, "PVP5Reward") == 1;
            Singleton<GameEvent>.Instance.pvp10Reward = MUtil.SafeGetValue<byte>(dic, "PVP10Reward") == 1;
            Singleton<GameEvent>.Instance.pvp20Reward = MUtil.SafeGetValue<byte>(dic, "PVP20Reward") == 1;

            CoroutineManager.Instance.SetCoroutine(Load());
        }
    }

	private static IEnumerator Load()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync ("uiprefab", "PvPEventPopup");
		yield return ar;

		GameObject prefab = (ar.asset)as GameObject;
		GameObject go = NGUITools.AddChild (PopupManager.Instance.cachedGameObject, prefab);
		go.GetComponent<PvPEventPopup> ().Init ();
	}
    private void Init()
    {
        // Rows start hidden so a target missing from the event data stays hidden.
        reward5.gameObject.SetActive(false);
        reward10.gameObject.SetActive(false);
        reward20.gameObject.SetActive(false);

        List<GameEvent.EventData> ev = GameEvent.Instance.GetEventData(GameEventIDs.PvP);
        int index = ev.FindIndex((t) => t.baseValue == 5);

        if (index != -1)
        {
            GameEvent.EventData d = ev[index];
            // The matching claimed flag decides whether the row starts as done.
            reward5.InitPvpCount(d.baseValue, (SortID)d.getSortID, d.getItemID, d.getAmount, GameEvent.Instance.pvp5Reward);
            reward5.gameObject.SetActive(true);
        }
        index = ev.FindIndex((t) => t.baseValue == 10);
        if(index != -1)
        {
            GameEvent.EventData d = ev[index];
            reward10.InitPvpCount(d.baseValue, (SortID)d.getSortID, d.getItemID, d.getAmount, GameEvent.Instance.pvp10Reward);
            reward10.gameObject.SetActive(true);
        }
        index = ev.FindIndex((t) => t.baseValue == 20);
        if (index != -1)
        {
            GameEvent.EventData d = ev[index];
            reward20.InitPvpCount(d.baseValue, (SortID)d.getSortID, d.getItemID, d.getAmount, GameEvent.Instance.pvp20Reward);
            reward20.gameObject.SetActive(true);
        }

        pvpPlayCountLb.text = GameEvent.Instance.pvpPlayCount.ToString();
        remaintimer.StartTimer(GameEvent.Instance.GetEventInfo(GameEventIDs.PvP).endTime, null, Timer_Display_Type.HOUR_MIN_SEC, null);
        // Open runs last, after every row and label has been filled.
        Open();
    }
}
