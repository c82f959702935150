/*
 * Nickname entry popup. Input is checked locally (not empty, at least 2 characters, and no problem
 * reported by GameObjectUtil.CheckNick) before it is sent to the server. The name is kept in a
 * static field until the reply arrives, and on success it is either passed to the login flow or
 * applied to the user info display.
 */
using UnityEngine;
using System.Collections.Generic;

public class NickPopup : PopupUI {
	
	public UILabel nickLb;		//닉네임 타이틀
	public UIPlayTween errorPlayer;
	/// <summary>
	/// Holds the submitted name until OnRegistComplete, because the reply does not carry it back.
	/// </summary>
	static string tempNickName;

	public static void Create() {
		GameObject prefab = AssetManager.LoadPrefab("uiprefab","NickPopup","Assets/Contents/Prefab/Main/NickPopup.prefab");
		GameObject go = NGUITools.AddChild (PopupManager.Instance.cachedGameObject, prefab);
		go.GetComponent<NickPopup>().Init();
	}

	public void OnNickSummit() {
		
		if(string.IsNullOrEmpty(UIInput.current.value)) {
			ToastManager.Instance.SetToast(Localization.Get("plzinputnick"));
			return;
		}

		//2글자 이상
		if(UIInput.current.value.Length < 2) {
			ToastManager.Instance.SetToast(Localization.Get("nickwarn"));
			return;	
		}
		
		string str = string.Empty;
		// CheckNick returns a non-empty string when the name fails, and that string is added to
		// the warning.
		if(!string.IsNullOrEmpty(str = GameObjectUtil.CheckNick(UIInput.current.value))) {
			ToastManager.Instance.SetToast(Localization.Get("nickinputwarn2")+ ": " + str);
			return;
		}
		
		tempNickName = UIInput.current.value;
		
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("userName", UIInput.current.value);
		NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11001, 1109, OnRegistComplete,
			dic,true,true,PopupType.YES_NO);
	}
	
	void Init() {
		nickLb.text =  Localization.Get("plzinputnick");	
		AdbrixManager.Instance.NewUserSession("nickMakingLoading");
		Open();
	}
	
	void OnRegistComplete(string json, int ret)
    {
		if(ret == 1) {
			GameManager.NickName = tempNickName;
			// Without braces, only SetNickName belongs to the else; Back() runs on every success.
			if(LoginPopup.Instance != null) {
				LoginPopup.tempNick = tempNickName;
				LoginPopup.Instance.JoinGame();
			} else
			UserInfo.Instance.userinfo.SetNickName(tempNickName);
			
			Back();
		} else if(ret == 2) {
			ToastManager.Instance.SetToast(Localization.Get("nickinputwarn1"));
			errorPlayer.Play(true);
		} else if(ret == 3) {
			ToastManager.Instance.SetToast(Localization.Get("nickinputwarn2"));
			errorPlayer.Play(true);
		} else if(ret == 4) {
			Back();
			ToastManager.Instance.SetToast(Localization.Get("nickinputwarn3"));
			errorPlayer.Play(true);
		}
		
	}
}
