/*
 * Announces a newly opened sub-area with its minimap, area logo and name. During battle it also
 * offers a shortcut that asks the server to enter that area and reloads the battle scene on
 * success.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewMapOpenPopup : DisappearPopupUI {
	
	public GameObject logoSpot;
	public FixedUILabel mapName;
	public UISprite minimap;
	public GameObject shortcutbtn;
	
	uint openedMap;
	
	public static void Create(uint openmap) {
		GameObject prefab = AssetManager.LoadPrefab("uiprefab","NewMapOpenPopup","Assets/Contents/Prefab/Lobby/NewMapOpenPopup.prefab");
		GameObject go = NGUITools.AddChild (PopupManager.Instance.cachedGameObject, prefab);
		go.GetComponent<NewMapOpenPopup>().Init(openmap);
	}
	
	
	void Init(uint openmap) {
		openedMap = openmap;
		minimap.spriteName = "mini"+openmap;
		// Logo prefab is chosen by area: map 305 loads AreaLogo3, which is then put on layer 12.
		GameObject logo = NGUITools.AddChild(logoSpot, AssetManager.LoadPrefab("uiprefab","AreaLogo" + (openmap/100),"Assets/Contents/Prefab/Lobby/AreaLogo" + (openmap/100) + ".prefab"));
		NGUITools.SetLayer(logo, 12);
		mapName.text = Localization.Get("area" + openmap);
		shortcutbtn.SetActive(UIManager.Instance.onBattle);
		Open();
	}
	
	public void OnShortCutBtn () {
		// The stage number is set before the request and is also the area id sent with it.
		Singleton<StageManager>.Instance.currentStageNumber = openedMap;
	
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("areaID", Singleton<StageManager>.Instance.currentStageNumber);
		NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11002, 1204, OnEnterFishing, dic, true, true, PopupType.YES_NO);
	}
	
	void OnEnterFishing(string json, int ret)
	{
		// Result 1 switches to PVE with the returned casting energy and loads a battle-to-battle
		// scene; result 2 reports that an earlier area must be cleared first.
		if(ret == 1) {
			GameManager.gameMode = GameMode.PVE;
			
			Dictionary<string, object> res = MUtil.GetDictionaryByJson(json);
			Singleton<StageManager>.Instance.castingEnergy = MUtil.SafeGetValue<byte>(res, "castingEnergy");
			
			UIManager.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_BATTLE, true);
		} else if(ret == 2) {
			ToastManager.Instance.SetToast(Localization.Get("needclearpre"));
		}
	}
	
}
