/*
 * Event popup for event type 2 that lists rewards for a count of spending days. Create requests
 * event info. On success OnInfo stores totalChargeDay, and whether todayCharge equals 1, in
 * GameEvent, then loads the prefab. Its Init builds the reward rows, shows the already-today
 * marker from that flag and starts a countdown to the event end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UseMoneyEventPopup : DisappearPopupUI {
	
	public MTimer remaintimer;
	public GameObject alreadyToday;
	
	public GameObject prefab;
	public GameObject listRoot;
	
	List<LevelUpReward> rewards;

	static System.Action<string, int> anp;
	
	public static void Create()
	{
		int etype = 2;
		if(anp == null)
		{
			anp = OnInfo;
		}
		
		Singleton<GameEvent>.Instance.SendEventInfo(etype, anp);
	}

	static void OnInfo(string json, int ret) {
		
		if(ret == 1) {
			Dictionary<string, object> dicData = MUtil.GetDictionaryByJson(json);
			Singleton<GameEvent>.Instance.RelaySpendDays = MUtil.SafeGetValue<int>(dicData, "totalChargeDay");
			Singleton<GameEvent>.Instance.RelaySpendEnable = MUtil.SafeGetValue<byte>(dicData, "todayCharge") == 1;
			SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
		}
	}

	static IEnumerator Load() {
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "UseMoneyEventPopup");
		
		yield return ar;
		
		GameObject prefab = ar.asset as GameObject;
		
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		
		go.GetComponent<UseMoneyEventPopup>().Init();
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		rewards.Clear ();
	}


	void Init() {
		
		SetList();
		
		alreadyToday.SetActive(Singleton<GameEvent>.Instance.RelaySpendEnable);
		
		remaintimer.StartTimer(Singleton<GameEvent>.Instance.GetEventInfo(GameEventIDs.RelaySpend).endTime, null, Timer_Display_Type.HOUR_MIN_SEC);
		
		Open();
	}

	void SetList() {
		
		rewards = new List<LevelUpReward>();
		
		List<GameEvent.EventData> datas = Singleton<GameEvent>.Instance.GetEventData(GameEventIDs.RelaySpend);
		// Entries are sorted with the level-up event's comparer before rows are made, so row order
		// follows that comparer.
		datas.Sort (LevelUpEventPopup.SortEventData);
		
		for(int i=0 ; i<datas.Count ; ++i) {
			// The first entry reuses the prefab object itself as row 0. Every later entry clones
			// it under listRoot and is named by its index through GetDecimalStringTwo.
			if(i == 0) {
				LevelUpReward lur = prefab.GetComponent<LevelUpReward>();
				lur.InitRelaySpend(datas[i].baseValue, datas[i].getSortID, datas[i].getItemID, datas[i].getAmount);
				rewards.Add (lur);
			} else {
				GameObject obj = NGUITools.AddChild(listRoot, prefab);
				obj.name = GameObjectUtil.GetDecimalStringTwo(i);
				LevelUpReward lur = obj.GetComponent<LevelUpReward>();
				lur.InitRelaySpend(datas[i].baseValue, datas[i].getSortID, datas[i].getItemID, datas[i].getAmount);
				rewards.Add(lur);
			}
		}
	}
}
