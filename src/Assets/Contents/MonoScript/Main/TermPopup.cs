/*
 * Consent popup for terms, privacy and push notifications. Term and privacy choices persist as 0/1
 * ints in EncryptedPlayerPrefs, and the two push options go to ConfigUI. Each toggle handler
 * stores its value from UIToggle.current, plays that option's tween and keeps the all-agree button
 * in step: it turns on when all four are on, and off when the changed one is turned off.
 * OnConfirmBtn requires both agreements before setting Agree, after a 3 s notice when push is on.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System;

public class TermPopup : CachedMonoBehaviour
{
	static string termkey = "AGREETERM";
	static string privacykey = "AGREEPRIVACY";

	public UIToggle termToggle;
	public UIPlayTween termPlayer;
	public UIToggle privacyToggle;
	public UIPlayTween privacyPlayer;
	public UIToggle pushToggle;
	public UIPlayTween pushPlayer;
	public UIToggle nightPushToggle;
	public UIPlayTween nightPushPlayer;

	public GameObject allAgreeActive;
	public GameObject allAgreeDeactive;
	public UIPlayTween allAgreePlayer;

	public GameObject pushnoti;
	public UILabel pushnotiLb;


	private bool allAgree;

	public bool Agree
	{
		get; private set;
	}

	/// <summary>
	/// Missing keys read as 0, so both must have been stored as 1.
	/// </summary>
	public static bool AlreadyAgree
	{
		get 
		{
			return AgreeTerm && AgreePrivacy;
		}
	}

	public static bool AgreeTerm
	{
		get
		{
			return EncryptedPlayerPrefs.GetInt( termkey , 0) == 1 ;
		}
		set
		{
			EncryptedPlayerPrefs.SetInt( termkey, value == false ? 0 : 1 );
		}
	}

	public static bool AgreePrivacy
	{
		get
		{
			return EncryptedPlayerPrefs.GetInt( privacykey , 0) == 1 ;
		}
		set
		{
			EncryptedPlayerPrefs.SetInt( privacykey, value == false ? 0 : 1 );
		}
	}

	/// <summary>
	/// Loads the prefab and adds an instance as a child of PopupManager's object.
	/// </summary>
	public static TermPopup Create()
	{
		GameObject prefab = AssetManager.LoadPrefab( "uiprefab", "TermPopup", "Assets/Contents/Prefab/Main/TermPopup.prefab" );

		GameObject obj = NGUITools.AddChild( PopupManager.Instance.cachedGameObject, prefab );

		return obj.GetComponent<TermPopup>();
	}

	/// <summary>
	/// Reports a new user session tagged termsLoading to AdbrixManager when the popup wakes.
	/// </summary>
	void Awake()
	{
		AdbrixManager.Instance.NewUserSession("termsLoading");
	}

	public void OnTermValueChanged()
	{
		AgreeTerm = UIToggle.current.value;
		termPlayer.Play( AgreeTerm );

		// allAgree turns on here only when the other three options are already on. Turning this
		// option off clears it.
		if (AgreeTerm && !allAgree && ConfigUI.NightNoti && AgreePrivacy && ConfigUI.PushNoti)
		{
			allAgree = true;
			allAgreeActive.SetActive(true);
			allAgreeDeactive.SetActive(false);
			allAgreePlayer.Play( allAgree );
		}
		else if (!AgreeTerm && allAgree)
		{
			allAgree = false;
			allAgreeActive.SetActive(allAgree);
			allAgreeDeactive.SetActive(!allAgree);
			allAgreePlayer.Play(allAgree);
		}
	}

	public void OnPrivacyValueChanged()
	{
		AgreePrivacy = UIToggle.current.value;
		privacyPlayer.Play( AgreePrivacy );

		if (AgreePrivacy && !allAgree && ConfigUI.NightNoti && ConfigUI.PushNoti && AgreeTerm)
		{
			allAgree = true;
			allAgreeActive.SetActive(true);
			allAgreeDeactive.SetActive(false);
			allAgreePlayer.Play( allAgree );
		}
		else if (!AgreePrivacy && allAgree)
		{
			allAgree = false;
			allAgreeActive.SetActive(allAgree);
			allAgreeDeactive.SetActive(!allAgree);
			allAgreePlayer.Play(allAgree);
		}
	}

	/// <summary>
	/// Flips allAgree and sets all four toggles to the new value, turning everything on or
	/// everything off at once.
	/// </summary>
	public void OnAllAgreeBtn()
	{
		allAgree = !allAgree;
		allAgreeActive.SetActive(allAgree);
		allAgreeDeactive.SetActive(!allAgree);
		termToggle.value = allAgree;
		privacyToggle.value = allAgree;
		pushToggle.value = allAgree;
		nightPushToggle.value = allAgree;
	}

	public void OnPushValueChanged()
	{
		ConfigUI.PushNoti = UIToggle.current.value;
		pushPlayer.Play(ConfigUI.PushNoti);

		if (ConfigUI.PushNoti && !allAgree && ConfigUI.NightNoti && AgreePrivacy && AgreeTerm)
		{
			allAgree = true;
			allAgreeActive.SetActive(true);
			allAgreeDeactive.SetActive(false);
			allAgreePlayer.Play(allAgree);
		}
		else if (!ConfigUI.PushNoti && allAgree)
		{
			allAgree = false;
			allAgreeActive.SetActive(allAgree);
			allAgreeDeactive.SetActive(!allAgree);
			allAgreePlayer.Play(allAgree);
		}
	}

	public void OnNightPushValueChanged()
	{
		ConfigUI.NightNoti = UIToggle.current.value;
		nightPushPlayer.Play(ConfigUI.NightNoti);

		if (ConfigUI.NightNoti && !allAgree && ConfigUI.PushNoti && AgreePrivacy && AgreeTerm)
		{
			allAgree = true;
			allAgreeActive.SetActive(true);
			allAgreeDeactive.SetActive(false);
			allAgreePlayer.Play(allAgree);
		}
		else if (!ConfigUI.NightNoti && allAgree)
		{
			allAgree = false;
			allAgreeActive.SetActive(allAgree);
			allAgreeDeactive.SetActive(!allAgree);
			allAgreePlayer.Play(allAgree);
		}
	}

	/// <summary>
	/// Agree becomes true only here, either directly or through the delayed Invoke.
	/// </summary>
	private void SetAgree()
	{
        Agree = true;
	}

	public void OnConfirmBtn()
	{
		if ( AgreeTerm && AgreePrivacy )
		{
			if(ConfigUI.PushNoti)
			{
				if(ConfigUI.NightNoti)
				{
					// The localized text is used as a DateTime format pattern for the current
					// time. The night option picks the second pattern.
					pushnotiLb.text = System.DateTime.Now.ToString(Localization.Get("pushwarn2"));
				}
				else
				{
					pushnotiLb.text = System.DateTime.Now.ToString(Localization.Get("pushwarn1"));
				}

				pushnoti.SetActive(true);

				// Invoke finds SetAgree by name after 3 s of scaled time. Renaming the method
				// breaks this call without an error, and a timeScale of 0 holds it back.
				Invoke("SetAgree",3);
			}
			else
				SetAgree();

		}
		else
		{
			// Without both agreements, only a warning popup appears.
			PopupManager.Instance.ShowPopup( string.Empty, Localization.Get("termwarn1"), PopupType.OK);
		}
	}
}
