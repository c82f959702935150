/*
 * Event popup for event type 5 that shows a remaining catch count and a countdown to the event's
 * end, and claims rewards. Create requests event info. On success OnInfo stores catchFishCount in
 * GameEvent and loads the prefab, whose Init reads that stored count, so the count must be written
 * before loading. Claiming sends the current count minus one and redraws from the server's reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UseEnergyEventPopup : DisappearPopupUI {
	public MTimer remaintimer;
	public UILabel remaincnt;

	int RemainCount{set{remaincnt.text = value.ToString();}}

	/// <summary>
	/// Delegate cached in a static, so every Create passes the same instance.
	/// </summary>
	static System.Action<string, int> ano;

	public static void Create()
	{
		int etype = 5;
		if(ano == null)
		{
			ano = OnInfo;
		}
		
		Singleton<GameEvent>.Instance.SendEventInfo(etype, ano);
	}

	static void OnInfo(string json, int ret) {

		// Any result other than 1 leaves the popup unopened.
		if(ret == 1) {
			Dictionary<string, object> dicData = MUtil.GetDictionaryByJson(json);
			Singleton<GameEvent>.Instance.FishCatchRemainCount = MUtil.SafeGetValue<int>(dicData, "catchFishCount");
			SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
		}
	}

	static IEnumerator Load() {
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "UseEnergyEventPopup");
		
		yield return ar;
		
		GameObject prefab = ar.asset as GameObject;
		
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		
		go.GetComponent<UseEnergyEventPopup>().Init();
	}


	void Init() {

		RemainCount = Singleton<GameEvent>.Instance.FishCatchRemainCount;
		remaintimer.StartTimer(Singleton<GameEvent>.Instance.GetEventInfo(GameEventIDs.UseEnergy).endTime, null, Timer_Display_Type.HOUR_MIN_SEC);
		Open();
	}

	public void OnRecvBtn() {

		// A count of 0 means nothing to claim, so the toast is shown instead of a request.
		if(Singleton<GameEvent>.Instance.FishCatchRemainCount == 0) {
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast (Localization.Get("noreward"));
			return;
		}

		// The value sent is the count minus one; e.g. 3 remaining sends 2.
		Singleton<GameEvent>.Instance.SendEventReward(5, Singleton<GameEvent>.Instance.FishCatchRemainCount-1, OnReward);
	}

	void OnReward(string json, int ret) {
		if(ret == 1) {
			Dictionary<string, object> dicData = MUtil.GetDictionaryByJson(json);
			// The server's new count, gold and jewel overwrite the local values, and the received
			// item is shown as a toast.
			Singleton<GameEvent>.Instance.FishCatchRemainCount = MUtil.SafeGetValue<int>(dicData, "catchFishCount");
			Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<ulong>(dicData, "userGold");
			Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<ulong>(dicData, "userJewel");

			SortID rcvsortid = (SortID)MUtil.SafeGetValue<byte>(dicData, "getSortID");
			int rcvitemid = MUtil.SafeGetValue<int>(dicData, "getItemID");
			uint rcvitemcnt = MUtil.SafeGetValue<uint>(dicData, "getAmount");

			RemainCount = Singleton<GameEvent>.Instance.FishCatchRemainCount;

			SingletonMonoBehaviour<ToastManager>.Instance.SetToast (rcvsortid, (uint)rcvitemid, rcvitemcnt);
		}
	}
}
