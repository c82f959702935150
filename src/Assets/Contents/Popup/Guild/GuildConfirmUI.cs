/*
 * Shows the guild the player has applied to, or an empty state. Init takes a network reply: ret 1
 * parses the JSON into GuildSetupInfoList and fills the body, and ret 2 shows the empty object.
 * Any other value hides both. OnRegistCancelBtn cancels the application. On success, an OK popup
 * appears whose action calls Back.
 */
using System;
using UnityEngine;

public class GuildConfirmUI : StackableUI
{
	public GameObject empty;
	public GuildDetail body;
	private GuildSetupInfoList _guildinfo;

	public void Init(string json, int ret)
	{
		this.empty.SetActive(ret == 2);
		this.body.cachedGameObject.SetActive(ret == 1);
		if (ret == 1)
		{
			this._guildinfo = JsonUtility.FromJson<GuildSetupInfoList>(json);
			this.body.SetGuild(this._guildinfo);
		}
		this.Open();
	}

	public void OnRegistCancelBtn()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 9200, 9234, new Action<string, int>(this.OnCancel), true, true, PopupType.YES_NO);
	}

	private void OnCancel(string json, int ret)
	{
		if (ret == 1)
		{
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("guildconfirmwarn2"), PopupType.OK, SortID.GOLD, 0u, new Action(this.Back), null);
		}
	}
}
