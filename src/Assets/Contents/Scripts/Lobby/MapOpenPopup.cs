/*
 * Shows the unlock popup for one sub-area spot and drives its paid or timed opening through the
 * server. Create starts a coroutine that loads the prefab asynchronously, parents it under the
 * popup root and calls Init, which fills the name, thumbnail and area badge. OnEnable chooses
 * between the plain open button and the boost button from the shared UserData open timer. Every
 * server success ends the same way: a listener that creates NewMapOpenPopup is queued on onBack,
 * then Back() closes this popup, so the result popup replaces this one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MapOpenPopup : DisappearPopupUI {
	
	public UILabel mapName;
	public UISprite mapThumbnail;
	/// <summary>
	/// Area number shown on the license badge, derived in Init as spotid / 100.
	/// </summary>
	public UILabel licenseLb;		//맵 단계 숫자
	public UISprite license;
	public MTimer opentimer;
	public GameObject openBtn;
	public GameObject boostopenbtn;
	
	/// <summary>
	/// Spot id from Init, reused by every later button handler and server request.
	/// </summary>
	uint currentspotid;
	
	public static void Create (uint spotid)
	{
		CoroutineManager.Instance.SetCoroutine(Load(spotid));
	}
	
	/// <summary>
	/// Waits on the async bundle request before instantiating, so Init runs only after the asset
	/// has arrived.
	/// </summary>
	static IEnumerator Load (uint spotid)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "MapOpenPopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;
		GameObject go =  NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);
		go.GetComponent<MapOpenPopup>().Init(spotid);
  	}
	
	void Init(uint spotid) {
		currentspotid = spotid;
		mapName.text = ServerFisheryData.GetSubAreaName(spotid);
		mapThumbnail.spriteName = "mini" + spotid;
		// Integer division keeps the hundreds digit: spot 203 gives area 2, which then picks
		// colour index 1, so area must be at least 1 and within the colour arrays.
		int area = (int)spotid / 100;
		licenseLb.text = area.ToString();
		license.gradientTop = UIManager.Instance.licenseTopColors[area - 1];
		license.gradientBottom = UIManager.Instance.licenseBtColors[area - 1];

		Open();
	}
	
	void OnEnable() {
		// A stored open time still in the future means an opening is already counting down, so
		// only the boost button is offered and the timer flips back to the plain button when it
		// expires.
		if(Singleton<UserData>.Instance.openSubAreaTime > UtcTime.NowMillis) {
			openBtn.SetActive(false);
			boostopenbtn.SetActive(true);
			opentimer.StartTimer(Singleton<UserData>.Instance.openSubAreaTime, OnExpireOpenMap);
		} else {
			openBtn.SetActive(true);
			boostopenbtn.SetActive(false);
		}
	}
	
	void OnExpireOpenMap() {
		openBtn.SetActive(true);
		boostopenbtn.SetActive(false);		
	}
	
	/// <summary>
	/// Does nothing if the spot has no sub-area data.
	/// </summary>
	public void OnBoostOpenBtn() {
		ServerFisheryData subMapdata = GameManager.Instance.GetSubAreaDataByID(currentspotid);
		if(subMapdata != null) {
			
			int remainminutes = opentimer.GetRemainMinutes();
			//10분단위로 내림을 하므로 10분이하면 한번의 과금으로 열수있다. 비용은 10분단위까지 책정된거기에 1인 경우는 따로 처리
			if(remainminutes == 0) {
				remainminutes = 1;
			} else {
				remainminutes /= 10;
				remainminutes++;
			}
			
			// Total price is payAmount times the unit count, in the currency given by paySortID;
			// OnBoostYes runs only if the player confirms.
			PopupManager.Instance.ShowPopup(string.Empty,Localization.Get("askcompletenow"), PopupType.CURRENCY, 
				(SortID)subMapdata.paySortID, (uint)((ulong)subMapdata.payAmount * (uint)remainminutes), OnBoostYes);
		}
	}
	
	void OnBoostYes() {
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("areaID", currentspotid);
		NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11003, 1309, OnBoost, dic, true, true, PopupType.YES_NO);
	}
	
	/// <summary>
	/// For any positive result, the open id, open time and both balances are refreshed before the
	/// result is checked further.
	/// </summary>
	void OnBoost(string json, int ret) {
		if(ret > 0) {
			Dictionary<string, object> res = MUtil.GetDictionaryByJson(json);
			Singleton<UserData>.Instance.openSubAreaID = MUtil.SafeGetValue<uint>(res, "openAreaID");
			Singleton<UserData>.Instance.openSubAreaTime = MUtil.SafeGetValue<long>(res, "openAreaTime");
			Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<ulong>(res, "userGold");
			Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<ulong>(res, "userJewel");
			// Results 1 and 2 both count as opened and hand off to the new-map popup.
			if(ret == 1 || ret == 2) {
				onBack.AddListener(() => {
					NewMapOpenPopup.Create(currentspotid);
				});
				Back();
			} else if(ret == 3) {
				ServerFisheryData subMapdata = GameManager.Instance.GetSubAreaDataByID(currentspotid);
				if (subMapdata.paySortID == 1) {
					Shop.ShowAskGoldShopPopup();
				} else if (subMapdata.paySortID == 2) {
					Shop.ShowAskJewelShopPopup();
				}
			}
		}
		
	}
	
	public void OnOpenBtn() {
		// In the lobby the actual unlock is left to MapSelectUI after this popup closes, and
		// nothing happens if no map select screen exists; outside the lobby the open request goes
		// straight to the server.
		if(UIManager.Instance.onLobby) {
			//맵오픈시 결제될 수 도 있기때문에 실제 활성화는 서버로 보내서 처리하기로 한다.

			if(MapSelectUI.Instance != null)  {
				onBack.AddListener(() => {
					MapSelectUI.Instance.UnlockSubArea(currentspotid);
				});
				Back();	
			}
		} else { 
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic["areaID"] = currentspotid;
			NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11003, 1308, OnOpen, dic, true, true, PopupType.YES_NO);
		}
	}
	
	/// <summary>
	/// Only result 1 is handled; any other result leaves the popup open with no change.
	/// </summary>
	void OnOpen(string json, int ret) {
		if(ret == 1) {
			Dictionary<string, object> res = MUtil.GetDictionaryByJson(json);
			Singleton<UserData>.Instance.openSubAreaID = MUtil.SafeGetValue<uint>(res, "openAreaID");
			Singleton<UserData>.Instance.openSubAreaTime = MUtil.SafeGetValue<long>(res, "openAreaTime");
			
			//맵오픈 팝업이 갱신문제로 덮어쓰지 못해서, 하나 띄우고 지우고 다시 띄우는 걸로...
			onBack.AddListener(() => {
				NewMapOpenPopup.Create(currentspotid);
			});
			
			Back();
		}
	}
}
