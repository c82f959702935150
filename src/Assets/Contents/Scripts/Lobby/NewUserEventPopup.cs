/*
 * Shows the new-user event popup with one done mark for each reward day already claimed. Create
 * requests event info with id 8, OnInfo stores the reached day in GameEvent, and only a result of
 * 1 goes on to load and show the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewUserEventPopup : DisappearPopupUI {
	
	public GameObject [] doneMarks;
	
	public static void Create() {
    	Singleton<GameEvent>.Instance.SendEventInfo(8, OnInfo);
	}
	
	static void OnInfo(string json, int ret)
    {
		if(ret == 1) {
			Dictionary<string, object> res = MUtil.GetDictionaryByJson(json);
			// Flags are checked from day 3 down, so the highest claimed day wins, and 0 means
			// none.
			bool reward3 = MUtil.SafeGetValue<byte>(res, "newUserReward3") == 1;
			if(reward3) {
    			Singleton<GameEvent>.Instance.NewUserDay = 3;
			} else {
				bool reward2 = MUtil.SafeGetValue<byte>(res, "newUserReward2") == 1;
				if(reward2) {
	    			Singleton<GameEvent>.Instance.NewUserDay = 2;
				} else {
					bool reward1 = MUtil.SafeGetValue<byte>(res, "newUserReward1") == 1;
					if(reward1) {
		    			Singleton<GameEvent>.Instance.NewUserDay = 1;
					} else {
		    			Singleton<GameEvent>.Instance.NewUserDay = 0;
						
					}
				}
			}
	        CoroutineManager.Instance.SetCoroutine(Load());
		}
	}
	
	static IEnumerator Load ()
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","NewUserEventPopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild (PopupManager.Instance.cachedGameObject, prefab);
		go.GetComponent<NewUserEventPopup>().Init();
  	}
	
	void Init() {
		
		// Marks the first NewUserDay entries: day 2 shows doneMarks[0] and [1], so the array needs
		// at least three entries.
		for(int i=0; i<Singleton<GameEvent>.Instance.NewUserDay; i++) {
			doneMarks[i].SetActive(true);
		}
		
		Open();
		

	}
	
	
}
