/*
 * Confirms selling a list of aquarium fish at once. Init totals the list's gold and jewel prices
 * and shows the count; OnYes sends the tank indices to the server, and OnSell either clears the
 * sold fish from the aquarium and updates balances or enables the button again.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaxFishDumpPopup : DisappearPopupUI {
	
	public UILabel maxfishCountLb;
	public UILabel totalGoldLb;
	public UILabel totalJewelLb;
	public UIButton sellBtn;
	List<AquaFishData> fishs;
	
	public static void Create(int dp, List<AquaFishData> lt) {
		GameObject prefab = AssetManager.LoadPrefab("uiprefab","MaxFishDumpPopup","Assets/Contents/Prefab/Lobby/MaxFishDumpPopup.prefab");
		GameObject go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);
		go.GetComponent<MaxFishDumpPopup>().Init(dp, lt);
	}
	
	void Init(int depth, List<AquaFishData> lt) {
		sellBtn.enabled = true;
		// The list is kept by reference and is used again for the request and for removing items
		// after the sale.
		fishs = lt;

		uint totGold = 0;
		uint totJewel = 0;
		// Fish priced in any currency other than gold or jewel add to neither total.
		for(int i=0; i<fishs.Count; i++) {
			if(fishs[i].PriceType == SortID.GOLD) {
				totGold += fishs[i].Price;
			} else if(fishs[i].PriceType == SortID.JEWEL) {
				totJewel += fishs[i].Price;
			}
		}
		totalGoldLb.text = totGold.ToString ();
		totalJewelLb.text = totJewel.ToString ();
		maxfishCountLb.text = fishs.Count.ToString();
		
		Open(depth);
	}
	
	public void OnYes() {
		// The button's enabled flag also blocks a second request while one is still pending.
		if(!sellBtn.enabled) {
			return;
		}
		sellBtn.enabled = false;
		
		Dictionary<string, object> dic = new Dictionary<string, object>();
		
		string fishList = string.Empty;
		// Tank indices are joined with commas, for example "12,15,20".
		for(int i=0; i<fishs.Count; i++) {
			if(i != 0) {
				fishList += ",";
			}
			fishList += fishs[i].fishtankIDX;
		}
		dic.Add("fishList", fishList);
		NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11004, 1403, OnSell, dic, true, true, PopupType.YES_NO);
	}
	
	void OnSell(string json, int ret) {
		// On success this popup and the aquarium detail popup are both closed, and each sold
		// fish's tank list item is removed before the new balances are applied.
		if(ret == 1) {
			Back();
			Aquarium.Instance.detailPopup.Back();
			Aquarium.Instance.inTank.ResetCursor();
			
			for(int i=0; i<fishs.Count; i++) {
				Aquarium.Instance.inTank.DeleteFishTankListItem(fishs[i]);
			}
			
			Dictionary<string, object> res = MUtil.GetDictionaryByJson(json);
			Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<ulong>(res, "userGold");
			Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<ulong>(res, "userJewel");
			
		} else if(ret == 2) {
			// Result 2 resyncs energy and asks the player to retry; every failure enables the sell
			// button again.
			Singleton<UserData>.Instance.EnergySync(true);
			PopupManager.Instance.ShowPopup(string.Empty,Localization.Get("plzretry"), PopupType.OK, SortID.GOLD, 0);
			sellBtn.enabled = true;
		} else {
			sellBtn.enabled = true;
		}
		
	}
}
