/*
 * Login popup that creates a game account or signs in to an existing one. Guest login records the
 * social type and opens NickPopup. JoinGame sends the stored social type with its IDs ("-1" for
 * guests), country and language, and on success stores the user ID and tempNick. CheckID, reached
 * after a successful social sign-in, asks the server whether an account exists: code 2 loads its
 * user data and code 3 opens NickPopup. Both success paths run StartServerLogin, which waits for
 * Login.LoginDone and then loads the lobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginPopup : MonoBehaviour {
    /// <summary>
    /// Static and set from outside; JoinGame's success path copies it into GameManager.NickName.
    /// </summary>
    public static string tempNick;

	/// <summary>
	/// Only OnGuestLogin assigns it in this class. CheckID and JoinGame choose IDs by it, and a
	/// type matching no case adds only socialType.
	/// </summary>
	private byte tempSocialType;

	/// <summary>
	/// Awake sets it and OnDestroy clears it, so Instance is null while no popup exists.
	/// </summary>
	private static LoginPopup instance;
	public static LoginPopup Instance {
		get { return instance; }
	}

    #region static function
	public static GameObject Create () {
		GameObject prefab = AssetManager.LoadPrefab("uiprefab", "LoginPopup", "Assets/Contents/Prefab/Main/LoginPopup.prefab");
		// The popup is added as a child of Main's game object.
		return NGUITools.AddChild (Main.Instance.cachedGameObject, prefab);
	}
    #endregion

    #region Unity Func
	void Awake () {
		instance = this;
		AdbrixManager.Instance.NewUserSession ("socialSelectLoading");
	}

	void OnDestroy () {
		instance = null;
	}
    #endregion

    #region Event func
	public void OnGoogleLogin () {
		PopupManager.Instance.ShowPopup (string.Empty, Localization.Get ("fixing"), PopupType.OK, SortID.GOLD, 0, null);
	}

	public void OnFacebookLogin () {
		PopupManager.Instance.ShowPopup (string.Empty, Localization.Get ("fixing"), PopupType.OK, SortID.GOLD, 0, null);
	}

    private void OnLoginComplete(bool loginsuccess) {
        UIManager.Instance.EndLoad();

        if (loginsuccess)
            CheckID();
    }

    private void CheckID () {
		Dictionary<string, object> dic = new Dictionary<string, object> ();

		switch ((SOCIAL_TYPE)tempSocialType) {
			case SOCIAL_TYPE.FACEBOOK:
			dic.Add ("socialID", GameManager.FacebookID);
			dic.Add ("socialIDX", GameManager.FacebookIDX);
			break;

			case SOCIAL_TYPE.GOOGLE:
			dic.Add ("socialID", GameManager.GoogleID);
			dic.Add ("socialIDX", GameManager.GoogleIDX);
			break;
		}
		dic.Add ("socialType", tempSocialType);

        NetworkManager.Instance.SendWithDictionary (GameManager.GameIP, 11001, 1102, OnCheckID, dic, true, true, PopupType.OK);
	}

	private void OnCheckID (string json, int ret) {
        if (ret == 2) {
			Dictionary<string, object> dic = MUtil.GetDictionaryByJson (json);
			GameManager.UserID = MUtil.SafeGetValue<long>(dic, "userID");
			GameManager.SocialType = tempSocialType;
			GameManager.NickName = MUtil.SafeGetValue<string>(dic, "userName");

			StartCoroutine (StartServerLogin ());
		} else if (ret == 3) {
			NickPopup.Create ();
		}
	}

	public void OnGuestLogin () {
		tempSocialType = (byte)SOCIAL_TYPE.GUEST;

        NickPopup.Create();
	}

	public void JoinGame () {
		Dictionary<string, object> dic = new Dictionary<string, object> ();
		switch ((SOCIAL_TYPE)tempSocialType) {
			case SOCIAL_TYPE.GUEST:
			dic.Add ("socialID", "-1");
			dic.Add ("socialIDX", "-1");
			break;

			case SOCIAL_TYPE.FACEBOOK:
			dic.Add ("socialID", GameManager.FacebookID);
			dic.Add ("socialIDX", GameManager.FacebookIDX);
			break;

			case SOCIAL_TYPE.GOOGLE:
			dic.Add ("socialID", GameManager.GoogleID);
			dic.Add ("socialIDX", GameManager.GoogleIDX);
			break;
		}
		dic.Add ("socialType", tempSocialType);
		dic.Add ("countryCode", GameManager.CountryCode);
        dic.Add("languageCode", Application.systemLanguage.ConvertToISO639Code());

		NetworkManager.Instance.SendWithDictionary (GameManager.GameIP, 11001, 1101, OnJoinGame, dic, true, true, PopupType.OK);
	}

	private void OnJoinGame (string json, int ret) {
        if (ret == 1) {
			Dictionary<string, object> dic = MUtil.GetDictionaryByJson (json);
			GameManager.UserID = MUtil.SafeGetValue<long> (dic, "userID");
			GameManager.SocialType = tempSocialType;
			GameManager.NickName = tempNick;
			StartCoroutine (StartServerLogin ());
		}
	}

	IEnumerator StartServerLogin () {
		Login.ServerLogin ();
		// Polls once per frame until the server login reports done.
		while (!Login.LoginDone) {
			yield return null;
		}
		UIManager.Instance.LoadScene (UIManager.SceneState.ENTRY_TO_LOBBY, true);
	}
    #endregion
}
