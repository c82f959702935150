/*
 * Shows one guild in a recommendation or invite list and opens its detail popup. SetGuild fills
 * the name, leader and emblem and picks one of three state markers from openState. When an expiry
 * callback is given, the row also runs a countdown from delTime, and at zero it destroys itself
 * and reports back through that callback. OnInfoBtn asks the server for details only when the
 * guild is not in state 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildListItem : ListItem
{
	public UILabel guildNameLb;

	public UILabel guildLeaderLb;

	public GameObject openState;

	public GameObject confirmState;

	public GameObject lockState;

	public MTimer remaintimer;

	public GameObject emblemSpot;

	private RecommendGuild guild;

	private bool onInvite;

	private Action onExpire;

	public void SetGuild(RecommendGuild data, Action onExpire = null)
	{
		this.onExpire = onExpire;
		// Passing an expiry callback marks the row as a pending invite. Only then is the countdown
		// shown and started.
		this.onInvite = (onExpire != null);
		this.guild = data;
		this.guildNameLb.text = data.guildName;
		this.guildLeaderLb.text = data.guildMaster;
		NGUITools.AddChild(this.emblemSpot, Guild.EmblemPrefab(data.guildAmblem));
		this.remaintimer.cachedGameObject.SetActive(this.onInvite);
		if (this.onInvite)
		{
			this.remaintimer.StartTimer(data.delTime, new Action(this.OnExpireInvite), Timer_Display_Type.HOUR_MIN_SEC, null, 1000f);
		}
		// State 0 shows the lock marker, 1 the open marker and 2 the confirm marker. Any other
		// value leaves all three markers as they were.
		if (data.openState == 0)
		{
			this.openState.SetActive(false);
			this.confirmState.SetActive(false);
			this.lockState.SetActive(true);
		}
		else if (data.openState == 1)
		{
			this.openState.SetActive(true);
			this.confirmState.SetActive(false);
			this.lockState.SetActive(false);
		}
		else if (data.openState == 2)
		{
			this.openState.SetActive(false);
			this.confirmState.SetActive(true);
			this.lockState.SetActive(false);
		}
	}

	private void OnExpireInvite()
	{
		// The row is destroyed before the callback runs. onExpire is set here because the timer
		// only starts when a callback was given.
		NGUITools.Destroy(this.cachedGameObject);
		this.onExpire();
	}

	public void OnInfoBtn()
	{
		// A state 0 guild gets a warning popup instead of a detail request.
		if (this.guild.openState == 0)
		{
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("privateguildwarn"), PopupType.OK, SortID.GOLD, 0u, null, null);
		}
		else
		{
			Dictionary<string, object> sendDic = new Dictionary<string, object>();
			sendDic.Add("guildName", this.guild.guildName);
			SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 9200, 9202, new Action<string, int>(this.OnGuildDetailInfo), sendDic, true, true, PopupType.YES_NO);
		}
	}

	private void OnGuildDetailInfo(string json, int ret)
	{
		if (ret == 1)
		{
			// The detail popup is built from the response JSON only when ret is 1. Other codes do
			// nothing.
			GuildDetailPopup.Create(json, 2);
		}
	}
}
