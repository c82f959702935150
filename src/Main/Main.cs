using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Main : SingletonMonoBehaviour<Main> {

	public FixedUILabel versionLabel;
	public UIProgressBar downloadProgress;

	public FixedUILabel bundleCountLb;

	public GameObject logo;
	public GameObject startGo;

	private TermPopup termPopup;

	private GameObject loginPopup;

	public string devServerURL;
	public AssetManager.AssetBundleInfo[] devBundles;
	public string devAssetbundleManifestURL;

	public string qaServerURL;
	public AssetManager.AssetBundleInfo[] qaBundles;
	public string qaAssetbundleManifestURL;

	private bool checkAsset;
	private bool startWithLogo;

	/// <summary>
	/// 메인 UI를 생성합니다.
	/// </summary>
	public static GameObject Create(bool checkasset, bool withlogo = true) {
		GameObject prefab = AssetManager.LoadResource<GameObject>("TitlePanel");
        GameObject main = NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.cachedGameObject, prefab);
		Main mainUI = main.GetComponent<Main>();
		mainUI.Init(checkasset, withlogo);

		return main;
	}

	/// <summary>
	/// 초기화
	/// </summary>
	private void Init(bool check, bool withlogo) {
		startWithLogo = withlogo;

		checkAsset = check;
        SingletonMonoBehaviour<UIManager>.Instance.keyBlock = true;
        cachedGameObject.SetActive(true);
        logo.SetActive(startWithLogo);
        startGo.SetActive(!startWithLogo);
		if(!startWithLogo)
			StartCoroutine(PlayBGSound());
	}

	protected override void Awake() {
		base.Awake();

		SingletonMonoBehaviour<AdbrixManager>.Instance.NewUserSession("titleLoading");
		versionLabel.text = SingletonMonoBehaviour<GameManager>.Instance.GameVersionStr;
		downloadProgress.value = 0f;

		bundleCountLb.cachedGameObject.SetActive(false);

		logo.SetActive(false);
		startGo.SetActive(false);
	}

	IEnumerator PlayBGSound() {
		while(true) {
			if(SingletonMonoBehaviour<SoundManager>.Instance != null) {
				SingletonMonoBehaviour<SoundManager>.Instance.PlayTitleBg();
				break;
			}
			yield return null;
		}
	}

	IEnumerator StartDownload() {
		if(checkAsset) {
			SingletonMonoBehaviour<GameManager>.Instance.StartServerCheck();

			// client check
			if(!Application.genuine) {
				SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, "App Check Error", PopupType.OK, SortID.GOLD, 0, MUtil.QuitGame, null);
                yield break;
            }

			while(!SingletonMonoBehaviour<GameManager>.Instance.ServerCheckDone)
				yield return null;

			SpawnMonoBehaviour<AssetManager>.Instance.DownloadAssetBundleManifest();
			while(true) {
				yield return null;
				if(SpawnMonoBehaviour<AssetManager>.Instance.downloadReady)
					break;
			}
			bundleCountLb.cachedGameObject.SetActive(true);

			bundleCountLb.SetText(SpawnMonoBehaviour<AssetManager>.Instance.downloadDoneCount, SpawnMonoBehaviour<AssetManager>.Instance.needDownloadCount);
		}

		CheckAgreeNLogin();
    }

	public void CheckAgreeNLogin() {
		StartCoroutine(ProgressUpdate());
	}

	IEnumerator ProgressUpdate() {
		while(true) {
			downloadProgress.value = SpawnMonoBehaviour<AssetManager>.Instance.downloadProgress;
			bundleCountLb.SetText(SpawnMonoBehaviour<AssetManager>.Instance.downloadDoneCount, SpawnMonoBehaviour<AssetManager>.Instance.needDownloadCount);
			yield return null;
			if(SpawnMonoBehaviour<AssetManager>.Instance.readyAssetBundle)
				break;
		}
		downloadProgress.gameObject.SetActive(false);

		SingletonMonoBehaviour<UIPopup>.Instance.Init();
		SingletonMonoBehaviour<GameManager>.Instance.SetFishScale();

        if(!TermPopup.AlreadyAgree && Application.systemLanguage.ConvertToISO639Code().Equals("KO")) {
            termPopup = TermPopup.Create();
	        termPopup.cachedGameObject.SetActive(true);

            do {
                yield return null;
            } while(!termPopup.Agree);

            Destroy(termPopup.cachedGameObject);
        }

		while(!SingletonMonoBehaviour<GameManager>.Instance.ServerCheckDone)
			yield return null;

		Login.Init();

		Singleton<ProfileManager>.Instance.Init();
		SingletonMonoBehaviour<SoundManager>.Instance.Init();


		if(GameManager.UserID == -1) {
			SingletonMonoBehaviour<UIManager>.Instance.OpenLoad();
			using(WWW www = new WWW("http://203.0.113.10/get_region.php")) {
				yield return www;
				if(string.IsNullOrEmpty(www.error)) {
					GameManager.CountryCode = www.text;
				}
			}

			Login.SignIn(OnResultLogin);
		} else {
			StartCoroutine(StartServerLogin());
		}

		UIDrawCall.ReleaseInactive();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

        SingletonMonoBehaviour<UIManager>.Instance.keyBlock = false;
    }

	public void JoinGame(SOCIAL_TYPE type) {
		GameManager.SocialType = (byte)type;

		// 1101 레이트 게임 최초 접속 - 신규유저 생성 또는 계정 연동
		var dic = new Dictionary<string, object>();

		switch(type) {
			case SOCIAL_TYPE.GUEST:
				dic.Add("socialID", "-1");
				dic.Add("socialIDX", "-1");
				break;
			case SOCIAL_TYPE.FACEBOOK:
				dic.Add("socialID", GameManager.FacebookID);
				dic.Add("socialIDX", GameManager.FacebookIDX);
				break;
			case SOCIAL_TYPE.GOOGLE:
				dic.Add("socialID", GameManager.GoogleID);
				dic.Add("socialIDX", GameManager.GoogleIDX);
				break;
		}

		dic.Add("socialType", (byte)type);
		dic.Add("countryCode", GameManager.CountryCode);
		dic.Add("languageCode", Application.systemLanguage.ConvertToISO639Code());

		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(
			GameManager.GameIP,
			11001, 1101,
			OnJoinGame,
			dic, true, true, PopupType.OK
		);
	}

	void OnResultLogin(bool success) {
		SingletonMonoBehaviour<UIManager>.Instance.EndLoad();

		if(success) {
			// 1102
			var dic = new Dictionary<string, object>();
			dic.Add("socialID", GameManager.GoogleID);
			dic.Add("socialIDX", GameManager.GoogleIDX);
			dic.Add("socialType", SOCIAL_TYPE.GOOGLE);

			SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(
				GameManager.GameIP,
				11001, 1102,
				OnCheckID,
				dic, true, true, PopupType.OK
			);
		} else {
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast("Google login is Failed!!");
			loginPopup = LoginPopup.Create();
		}
	}

	void OnCheckID(string json, int ret) {
		if(ret == 1) {
			JoinGame(SOCIAL_TYPE.GOOGLE);
		} else if(ret == 2) {
			var data = MUtil.GetDictionaryByJson(json);
			GameManager.UserID = MUtil.SafeGetValue<long>(data, "userID");
			GameManager.SocialType = (byte)SOCIAL_TYPE.GOOGLE;
			GameManager.NickName = MUtil.SafeGetValue<string>(data, "userName");

			StartCoroutine(StartServerLogin());
		} else if(ret == 3) {
			var dic = new Dictionary<string, object>();
			dic.Add("socialID", GameManager.GoogleID);
			dic.Add("socialIDX", GameManager.GoogleIDX);
			dic.Add("socialType", SOCIAL_TYPE.GOOGLE);
			dic.Add("useNew", 1);
			SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(
				GameManager.GameIP,
				11001, 1103,
				OnSyncID,
				dic, true, true, PopupType.OK
			);
		}
	}

	void OnSyncID(string json, int ret) {
		if(ret == 1) {
			var data = MUtil.GetDictionaryByJson(json);
			GameManager.UserID = MUtil.SafeGetValue<long>(data, "userID");
			GameManager.NickName = MUtil.SafeGetValue<string>(data, "userName");

			StartCoroutine(StartServerLogin());
		}
	}

	void OnJoinGame(string json, int ret) {
		if(ret == 1) {
			var data = MUtil.GetDictionaryByJson(json);

			GameManager.UserID = MUtil.SafeGetValue<long>(data, "userID");
			GameManager.NickName = MUtil.SafeGetValue<string>(data, "userName");

			StartCoroutine(StartServerLogin());

			#if UNITY_ANDROID
			if(GameManager.SocialType == 3 && Social.localUser.authenticated) {
				Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100.0, null);
			}
			#endif
		}
	}

	IEnumerator StartServerLogin() {
		Login.ServerLogin();
		while(!Login.LoginDone) {
			yield return null;
		}
        SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.ENTRY_TO_LOBBY, true);
    }

	public void OnEndLogo() {
		logo.SetActive(false);
        startGo.SetActive(true);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayTitleBg();
    }

	public void OnEndTitleLogo() {
        StartCoroutine(StartDownload());
    }
}
