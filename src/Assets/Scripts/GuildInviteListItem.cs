/*
 * Shows one user found by a guild-invite search and sends the invite for that user. SetUser fills
 * the labels and keeps the caller's callback. OnInviteBtn sends the nickname shown in the label.
 * OnInvite turns the result code into a toast and calls the stored callback only on success, so
 * SetUser must run before the button is used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildInviteListItem : MonoBehaviour
{
	public FixedUILabel lvlb;

	public UILabel nickLb;

	public UILabel licenseLb;

	public UISprite license;

	public ProfileInfo profile;

	private Action onInvite;

	public void SetUser(FindUserInfo userinfo, Action oninvite)
	{
		this.onInvite = oninvite;
		this.lvlb.text = userinfo.userLV;
		this.nickLb.text = userinfo.userName;
		this.licenseLb.text = userinfo.licenseID.ToString();
		// licenseID starts at 1, so license 1 uses licenseColor[0].
		this.license.color = SingletonMonoBehaviour<UIManager>.Instance.licenseColor[(int)(userinfo.licenseID - 1)];
		this.profile.SetOtherProfile(userinfo.socialType, userinfo.socialIDX, userinfo.profileType, userinfo.pictureID);
	}

	public void OnInviteBtn()
	{
		Dictionary<string, object> sendDic = new Dictionary<string, object>();
		// The name is read back from the label, so it is whatever SetUser last wrote there.
		sendDic.Add("inviteUserName", this.nickLb.text);
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 9200, 9215, new Action<string, int>(this.OnInvite), sendDic, true, true, PopupType.YES_NO);
	}

	private void OnInvite(string json, int ret)
	{
		if (ret == 1)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("invitedone"));
			// Only code 1 calls the stored callback. Codes outside 1 to 5 show nothing.
			this.onInvite();
		}
		else if (ret == 2)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("cantfinduser"));
		}
		else if (ret == 3)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("guildinvitewarn"));
		}
		else if (ret == 4)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("noright"));
		}
		else if (ret == 5)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("guildinvitewarn2"));
		}
	}
}
