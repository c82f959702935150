/*
 * A settings screen that keeps each option as a 0/1 int in PlayerPrefs behind a static bool
 * property, and shows account info and Google login and logout. Each property setter returns early
 * when the stored value already matches, and otherwise writes the new value and plays a positive
 * or negative sound. Init fills the labels and sets each toggle's startsActive from the saved
 * values before Open, and the toggle callbacks pass UIToggle.current.value back into the
 * properties. Google login runs OnGoogleLoginBtn, Login.SignIn, OnResultLogin, request 1102,
 * OnCheckID, then either AccountSelectPopup or request 1103 and OnSyncID, with tempSocialType
 * carried between the callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigUI : StackableUI
{
	public UIToggle	backmusicToggle  ;
	public UIToggle	effectToggle ;
	public UIToggle	vibToggle ;
	public UIToggle	screenToggle ;
	
	public UIToggle	gamenotiToggle ;
	public UIToggle	nightnotiToggle ;
	public UIToggle	pushnotiToggle ;
	public UIToggle	feetonToggle ;

	public UILabel nick ;
	public UILabel emailLb ;

	public GameObject fbloginBtn ;
	public GameObject ggloginbtn ;
	public GameObject logoutBtn ;

	public GameObject guestmark ;
	public GameObject fbmark ;
	public GameObject googlemark ;

	public static bool BackMusic
	{
		get
		{
			
			// Defaults to 1, so background music counts as on until the player turns it off.
			return PlayerPrefs.GetInt("BACKMUSIC", 1) == 1 ;
		}
		set
		{
			// `==` groups left to right, so this compares the stored flag with value; e.g. stored
			// 1 and value true gives true == true, and the setter returns without writing or
			// playing a sound.
			if(PlayerPrefs.GetInt("BACKMUSIC", 1) == 1 == value )
				return ;

			PlayerPrefs.SetInt("BACKMUSIC", value ? 1 : 0);

			if(value)
			{
				// Turning music back on restarts the main menu's bgm clip right away instead of
				// waiting for the next scene.
				SoundManager.Instance.PlayBg(MainMenuUI.Instance.bgm );
				PopupManager.Instance.PlayPositive(); 
			}
			else
			{
				PopupManager.Instance.PlayNagative(); 
				SoundManager.Instance.StopBg() ;
			}
		}
	}
	public static bool Effect
	{
		get
		{
			return PlayerPrefs.GetInt("EFFECT", 1) == 1 ;
		}
		set
		{
			if(PlayerPrefs.GetInt("EFFECT", 1) == 1 == value )
				return ;

			PlayerPrefs.SetInt("EFFECT", value ? 1 : 0);

			// Only enabling plays a sound; turning effects off plays nothing.
			if(value)
			{
				PopupManager.Instance.PlayPositive(); 
			}
		}
	}

	public static bool Vibration
	{
		get
		{
			return PlayerPrefs.GetInt("VIBRATION", 1) == 1 ;
		}
		set
		{
			if(PlayerPrefs.GetInt("VIBRATION", 1) == 1 == value )
				return ;
			
			PlayerPrefs.SetInt("VIBRATION", value ? 1 : 0);

			if(value)
			{
				PopupManager.Instance.PlayPositive(); 
			}
			else
			{
				PopupManager.Instance.PlayNagative(); 
			}

		}
	}

	public static bool ScreenLock
	{
		get
		{
			// ScreenLock and the four notification flags below default to 0 (off), unlike the
			// three sound and vibration flags above.
			return PlayerPrefs.GetInt("SCREENLOCK", 0) == 1 ;
		}
		set
		{
			if(PlayerPrefs.GetInt("SCREENLOCK", 0) == 1 == value )
				return ;
			
			PlayerPrefs.SetInt("SCREENLOCK", value ? 1 : 0);

			if(value)
			{
				PopupManager.Instance.PlayPositive(); 
			}
			else
			{
				PopupManager.Instance.PlayNagative(); 
				
			}
		}
	}

	public static bool GameNoti
	{
		get
		{
			return PlayerPrefs.GetInt("GAMENOTI", 0) == 1 ;
		}
		set
		{
			if(PlayerPrefs.GetInt("GAMENOTI", 0) == 1 == value )
				return ;
			
			PlayerPrefs.SetInt("GAMENOTI", value ? 1 : 0);

			if(value)
			{
				PopupManager.Instance.PlayPositive(); 
			}
			else
			{
				PopupManager.Instance.PlayNagative(); 
				
			}
		}
	}


	public static bool NightNoti
	{
		get
		{
			return PlayerPrefs.GetInt("NIGHTNOTI", 0) == 1 ;
		}
		set
		{
			if(PlayerPrefs.GetInt("NIGHTNOTI", 0) == 1 == value )
				return ;
			
			PlayerPrefs.SetInt("NIGHTNOTI", value ? 1 : 0);

			if(value)
			{
				PopupManager.Instance.PlayPositive(); 
			}
			else
			{
				PopupManager.Instance.PlayNagative(); 
				
			}
		}
	}

	public static bool PushNoti
	{
		get
		{
			return PlayerPrefs.GetInt("PUSHNOTI", 0) == 1 ;
		}
		set
		{
			if(PlayerPrefs.GetInt("PUSHNOTI", 0) == 1 == value )
				return ;
			
			PlayerPrefs.SetInt("PUSHNOTI", value ? 1 : 0);
			
			// The push setting is also forwarded to AdbrixManager, so the saved flag and the push
			// service change together.
			AdbrixManager.Instance.EnablePush(value);

			if(value)
			{
				PopupManager.Instance.PlayPositive(); 
			}
			else
			{
				PopupManager.Instance.PlayNagative(); 
				
			}
		}
	}

	public static bool FeetOn
	{
		get
		{
			return PlayerPrefs.GetInt("FEETON", 0) == 1 ;
		}
		set
		{
			if(PlayerPrefs.GetInt("FEETON", 0) == 1 == value )
				return ;
			
			PlayerPrefs.SetInt("FEETON", value ? 1 : 0);

			if(value)
			{
				PopupManager.Instance.PlayPositive(); 
			}
			else
			{
				PopupManager.Instance.PlayNagative(); 
				
			}
		}
	}

	private void OnDisable() {

		// When game notifications are off, the four scheduled client pushes are cleared as the
		// screen closes; the null check covers the case where AdbrixManager no longer exists.
		if(GameNoti == false && AdbrixManager.Instance != null)
		{
			AdbrixManager.Instance.ClearClientPush(ClientPushEventIDs.BAITMATMIX) ;
			AdbrixManager.Instance.ClearClientPush(ClientPushEventIDs.CONTEST_START) ;
			AdbrixManager.Instance.ClearClientPush(ClientPushEventIDs.CONTEST_END) ;
			AdbrixManager.Instance.ClearClientPush(ClientPushEventIDs.SPECIALSHOP_REFRESH) ;
		}
	}

	public void Init()
	{
		nick.text = GameManager.NickName ;
	
		// Social types other than these three change nothing here, so the logout button and marks
		// stay as the prefab set them.
		switch((SOCIAL_TYPE)GameManager.SocialType)
		{
		case SOCIAL_TYPE.GUEST:
			logoutBtn.SetActive(false) ;
			// Guests have no social ID, so the label shows the numeric UserID instead.
			emailLb.text = GameManager.UserID.ToString() ;
			guestmark.SetActive(true) ;
			break ;
		case SOCIAL_TYPE.FACEBOOK:
			logoutBtn.SetActive(true) ;
			fbmark.SetActive(true) ;
			emailLb.text = GameManager.FacebookID ;
			break ;
		case SOCIAL_TYPE.GOOGLE:
			logoutBtn.SetActive(true) ;
			emailLb.text = GameManager.GoogleID ;
			googlemark.SetActive(true) ;
			break ;
		}

		// startsActive is set before Open so each toggle first appears in its saved state without
		// firing its change callback.
		backmusicToggle.startsActive = BackMusic ;
		effectToggle.startsActive = Effect ;
		vibToggle.startsActive = Vibration ;
		screenToggle.startsActive = ScreenLock ;
		
		gamenotiToggle.startsActive = GameNoti ;
		nightnotiToggle.startsActive = NightNoti ;
		pushnotiToggle.startsActive = PushNoti ;
		feetonToggle.startsActive = FeetOn ;

		Open() ;
	}

	public void OnFBLoginBtn()
	{
	}


	/// <summary>
	/// Holds the login type chosen before the async sign-in, because OnResultLogin, OnCheckID and
	/// OnSyncID receive only a result and use it to pick which IDs to send. Only OnGoogleLoginBtn
	/// assigns it here.
	/// </summary>
	SOCIAL_TYPE tempSocialType ;

	public void OnGoogleLoginBtn()
	{
		// Shows the loading overlay, which OnResultLogin closes when the sign-in result arrives.
		SingletonMonoBehaviour<UIManager>.Instance.OpenLoad() ;
		tempSocialType = SOCIAL_TYPE.GOOGLE ;

		Login.SignIn(OnResultLogin) ;
	}

	void OnResultLogin(bool success)
	{
		SingletonMonoBehaviour<UIManager>.Instance.EndLoad() ;

		if(success)
		{
			Dictionary<string, object> data ;
			data = new Dictionary<string, object>()	;

			// Sends the socialID, socialIDX and socialType for the chosen provider to request 1102
			// on port 11001; the reply goes to OnCheckID.
			switch(tempSocialType)
			{
				
			case SOCIAL_TYPE.FACEBOOK:
				data.Add("socialID", GameManager.FacebookID) ;
				data.Add("socialIDX", GameManager.FacebookIDX) ;
				data.Add("socialType", SOCIAL_TYPE.FACEBOOK);
				break ;
				
			case SOCIAL_TYPE.GOOGLE:
				
				data.Add("socialID", GameManager.GoogleID) ;
				data.Add("socialIDX", GameManager.GoogleIDX) ;
				data.Add("socialType", SOCIAL_TYPE.GOOGLE);
				break ;
			}
				
			SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11001, 1102, OnCheckID, data, true, true, PopupType.OK) ;

		}
		else
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast("Google login is Failed!!") ;
		}
	}

	void OnCheckID(string json, int ret)
	{
		// Result 2 opens AccountSelectPopup with the userName and userLV from the reply; result 3
		// sends request 1103 with useNew set to 1; any other result does nothing.
		if(ret == 2)
		{
			Dictionary<string, object> data = MUtil.GetDictionaryByJson(json) ;

			string sID = string.Empty ;
			SOCIAL_TYPE sType = tempSocialType ;
			switch(sType)
			{
				
			case SOCIAL_TYPE.FACEBOOK:
				sID = GameManager.FacebookID ;
				break ;
				
			case SOCIAL_TYPE.GOOGLE:
				sID = GameManager.GoogleID ;
				break ;
			}

			AccountSelectPopup.Create(tempSocialType, sID, 
			                          MUtil.SafeGetValue<string>(data, "userName"), MUtil.SafeGetValue<int>(data, "userLV"));
			
		}
		else if(ret == 3)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			// Here socialType is sent as a byte, and useNew is added before the provider IDs.
			data.Add("socialType", (byte)tempSocialType);
			data.Add("useNew", 1);
			
			switch(tempSocialType)
			{
				
			case SOCIAL_TYPE.FACEBOOK:
				data.Add("socialID", GameManager.FacebookID);
				data.Add("socialIDX", GameManager.FacebookIDX);
				break ;

			case SOCIAL_TYPE.GOOGLE:
				data.Add("socialID", GameManager.GoogleID);
				data.Add("socialIDX", GameManager.GoogleIDX);
				break ;
			}

			SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11001, 
			                                                                   1103, OnSyncID, data, true, true, PopupType.OK);
		}
	}

	void OnSyncID(string json, int ret)
	{
		// On success the returned userID and userName, plus the login type, replace the local
		// account, and the scene reloads through LOBBY_TO_ENTRY so the new account takes effect.
		if(ret == 1)
		{
			Dictionary<string, object> data = MUtil.GetDictionaryByJson(json) ;
			
			GameManager.UserID = MUtil.SafeGetValue<long>(data, "userID") ;
			GameManager.NickName = MUtil.SafeGetValue<string>(data, "userName") ;
			GameManager.SocialType = (byte)tempSocialType;
			
			SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_ENTRY, true) ;
		}
	}

	public void OnLogoutBtn()
	{
		// Calls OnResultLogout directly with success, so it clears local account data and reloads
		// the entry scene without any provider sign-out.
		OnResultLogout(true) ;

	}


	void OnLogout()
	{
		switch((SOCIAL_TYPE)GameManager.SocialType)
		{
		case SOCIAL_TYPE.GUEST:
			break ;
		case SOCIAL_TYPE.FACEBOOK:
			SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_ENTRY, true) ;

			return ;
		case SOCIAL_TYPE.GOOGLE:

			// A Google session that is still authenticated is signed out first; otherwise the
			// logout is treated as a success right away.
			if(Social.localUser.authenticated)
			{
				Login.SingOut(OnResultLogout) ;
			}
			else
			{
				OnResultLogout(true) ;
			}

			break ;
		}

	}


	void OnResultLogout(bool success)
	{
		SingletonMonoBehaviour<UIManager>.Instance.EndLoad() ;
		
		if(success)
		{
			//로컬 정보 삭제
			GameManager.ClearUserAccountData() ;
			// The local account data is cleared before the reload, so the entry scene starts
			// without the old account.
			SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_ENTRY, true) ;
		}
		else
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast("Google logout is failed!!") ;
		}
	}


	/// <summary>
	/// Each toggle callback reads UIToggle.current, the toggle that is firing, so it must only be
	/// wired to that toggle's change event.
	/// </summary>
	public void BackMusicToggle()
	{
		BackMusic = UIToggle.current.value;
	}

	public void EffectToggle()
	{
		Effect = UIToggle.current.value;
	}

	public void VibToggle()
	{
		Vibration = UIToggle.current.value;
	}

	public void ScreenToggle()
	{
		ScreenLock = UIToggle.current.value;

		//잠금설정
		if(!UIToggle.current.value)
		{
			// SystemSetting returns control of screen dimming to the OS; NeverSleep keeps the
			// display awake while ScreenLock is on.
			Screen.sleepTimeout = SleepTimeout.SystemSetting ;
		}
		else
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep ;
		}
	}



	public void GamenotiToggle()
	{
		GameNoti = UIToggle.current.value;
	}

	public void NightnotiToggle()
	{
		NightNoti = UIToggle.current.value;
	}

	public void PushnotiToggle()
	{
		PushNoti = UIToggle.current.value;
	}

	public void FeetonToggle()
	{
		FeetOn = UIToggle.current.value;
	}


	public void OnSendMailBtn()
	{
		SendMail() ;
	}

	public void OnViewTermBtn()
	{
		// Korean shows its own terms page; every other language shares one page.
		if(Localization.language.Equals("KO"))
		{
			Application.OpenURL("http://terms.example/gb5/bbs/board.php?bo_table=rival_terms&wr_id=1") ;
		}
		else
		{
			Application.OpenURL("http://terms.example/gb5/bbs/board.php?bo_table=rival_terms_en&wr_id=2") ;
		}
	}



	public void OnChangeLanguageBtn()
	{
		LanguagePopup.Create() ;
	}

	
	public void OnUseCouponBtn()
	{
		CouponPopup.Create() ;
	}

	public void SendMail()
	{
		//버그리포트 구현
		string email = "help@support.example" ;
		string subject = EscapeURL("[FishingTour] Bug Report / Other Questions");
		// The body starts with version, device model, OS and UserID so that support messages carry
		// this information without the player typing it.
		string body = EscapeURL("Version : " + GameManager.Instance.GameVersion + "\n" + 
		                        "Device Model : " + SystemInfo.deviceModel + "\n" + 
		                        "Device OS : " + SystemInfo.operatingSystem + "\n" + 
		                        "UserID : " + GameManager.UserID + "\n" + 
								"___________________________________\n\n\n" + 
		                        "Please fill in the contents here.\n ");
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

	private string EscapeURL (string url)
	{
		return WWW.EscapeURL(url).Replace("+","%20");
	}

}
