/*
 * Asks a player whose social account already has a game account whether to use that account or a
 * new one. Create loads the popup, and Init fills the labels and opens it. Both buttons send the
 * same sync request with useNew 0 or 1, plus the Facebook or Google IDs. A successful reply stores
 * the user ID, nickname and social type and loads the entry scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AccountSelectPopup : DisappearPopupUI {
	public	UILabel		socialid;
	public	UILabel		lvLb;

	private	SOCIAL_TYPE	socialtype;

	public	static	void	Create(SOCIAL_TYPE stype, string sid, string nick, int lv) {
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(stype, sid, nick, lv));
	}

	private	static	IEnumerator	Load(SOCIAL_TYPE stype, string sid, string nick, int lv) {
		AssetBundleRequest		ar = AssetManager.LoadPrefabAsync("uiprefab", "AccountSelectPopup");
		yield return ar;

		GameObject				prefab	= ar.asset as GameObject;
		GameObject				go		= NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		AccountSelectPopup		instance	= go.GetComponent<AccountSelectPopup>();
		instance.Init(stype, sid, nick, lv);
	}

	private	void	Init(SOCIAL_TYPE stype, string sid, string nick, int lv) {
		socialtype		= stype;
		lvLb.text		= lv.ToString();
		// sid fills argument 0 and nick fills argument 1 of the localized format.
		socialid.text	= string.Format(Localization.Get("alreadyexistaccount"), sid, nick);
		Open();
	}

	public	void	OnUseOldBtn() {
		Dictionary<string, object>	 dic = new Dictionary<string, object> {
			{ "socialType",	(byte)socialtype },
			{ "useNew",		0 },
		};
		// Only Facebook and Google add IDs. Any other social type sends just socialType and
		// useNew.
		switch(socialtype) {
		case SOCIAL_TYPE.FACEBOOK:
				dic.Add("socialID",		GameManager.FacebookID);
				dic.Add("socialIDX",	GameManager.FacebookIDX);
				break;
		case SOCIAL_TYPE.GOOGLE:
				dic.Add("socialID",		GameManager.GoogleID);
				dic.Add("socialIDX",	GameManager.GoogleIDX);
				break;
		}
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11001, 1103, OnSyncID, dic, true, true, PopupType.YES_NO);
	}

	private	void	OnSyncID(string json, int ret) {
		// Any ret other than 1 changes nothing here.
		if(ret == 1) {
			Dictionary<string, object>	dic = MUtil.GetDictionaryByJson(json);
			GameManager.UserID		= MUtil.SafeGetValue<long>(dic, "userID");
			GameManager.NickName	= MUtil.SafeGetValue<string>(dic, "userName");
			GameManager.SocialType	= (byte)socialtype;
			SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_ENTRY, true);
		}
	}

	public	void	OnUseNewBtn() {
		Dictionary<string, object>	 dic = new Dictionary<string, object> {
			{ "socialType",	(byte)socialtype },
			{ "useNew",		1 },
		};
		switch(socialtype) {
		case SOCIAL_TYPE.FACEBOOK:
				dic.Add("socialID",		GameManager.FacebookID);
				dic.Add("socialIDX",	GameManager.FacebookIDX);
				break;
		case SOCIAL_TYPE.GOOGLE:
				dic.Add("socialID",		GameManager.GoogleID);
				dic.Add("socialIDX",	GameManager.GoogleIDX);
				break;
		}
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11001, 1103, OnSyncID, dic, true, true, PopupType.YES_NO);
	}

	public	void	OnBackBtn() {
		// Only Google is handled here. Back runs after a successful sign-out, a failed one shows a
		// toast, and other social types leave the popup open.
		switch(socialtype) {
		case SOCIAL_TYPE.GOOGLE:
				Login.SingOut((bool value) => {
					if(value) {
						Back();
					}
					else {
						SingletonMonoBehaviour<ToastManager>.Instance.SetToast("GOOGLE LOGOUT FAIL");
					}
				});
				break;
		}
	}
}
