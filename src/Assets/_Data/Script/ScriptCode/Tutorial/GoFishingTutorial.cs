/*
 * Shows the popup that sends the player into the first fishing area. Init hides the popup and
 * picks a girl text based on which base tutorial points are done. After the text, keys are blocked
 * and the popup appears. The Go button sends an enter-area request, and the reply either loads the
 * battle scene or shows a toast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoFishingTutorial : BaseTutorial {
	public	int						tutorialQuestID;

	public	static	void			Create() {
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
	}

	private	static	IEnumerator		Load() {
		AssetBundleRequest			ar = AssetManager.LoadPrefabAsync("uiprefab", "GoFishingTutorial");
		yield return ar;

		GameObject					prefab	= ar.asset as GameObject;
		GameObject					go		= NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		GoFishingTutorial			instance	= go.GetComponent<GoFishingTutorial>();
		instance.Init();
	}

	private	void			Init() {
		cachedGameObject.SetActive(false);
		// If GoFishingBtn is not done, the start text shows. If it is done but MakeBaitBtn is not,
		// the go text shows. If both are done, no text appears, OnTextEnd never runs and the popup
		// stays hidden.
		if(!EndBaseTutorial((int)BasePoint.GoFishingBtn)) {
			GirlTextPopup.Create("tutorialstart", false, OnTextEnd);
		}
		else if(!EndBaseTutorial((int)BasePoint.MakeBaitBtn)) {
			GirlTextPopup.Create("gotutorialgirltext", false, OnTextEnd);
		}
	}

	private	void			OnTextEnd() {
		SingletonMonoBehaviour<UIManager>.Instance.keyBlock = true;
		cachedGameObject.SetActive(true);
	}

	public	void			OnGoBtn() {
		Singleton<StageManager>.Instance.currentStageNumber = 101;
		Dictionary<string, object>	dic	= new Dictionary<string, object> {
			{ "areaID",	Singleton<StageManager>.Instance.currentStageNumber }
		};
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11002, 1204, OnEnterFishing, dic, true, true, PopupType.YES_NO);
	}

	private	void			OnEnterFishing(string json, int ret) {
		// ret 1 lifts the key block, removes the popup, stores castingEnergy from the reply and
		// loads the battle scene. ret 2 shows the needclearpre toast, and any other value does
		// nothing.
		if(ret == 1) {
			SingletonMonoBehaviour<UIManager>.Instance.keyBlock = false;
			NGUITools.Destroy(cachedGameObject);
			Loading.IsTutorialLoading	= true;
			GameManager.gameMode	= GameMode.PVE;
			Dictionary<string , object>	dic	= MUtil.GetDictionaryByJson(json);
			Singleton<StageManager>.Instance.castingEnergy	= MUtil.SafeGetValue<byte>(dic, "castingEnergy");
			Time.timeScale	= 1;
			SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_BATTLE, true);
		}
		else if(ret == 2) {
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("needclearpre"));
		}
	}
}
