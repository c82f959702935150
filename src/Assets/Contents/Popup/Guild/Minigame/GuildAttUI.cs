/*
 * Guild attendance screen. It shows the player's check-in state, the claimed reward tiers, and
 * guild-wide attendance ratios for today and the other listed day. Init parses the reply into
 * ainfo and draws it. OnAttBtn and OnRewardBtn send requests, and on success they queue a new
 * attendance fetch whose completion action redraws through RefreshInfo. A countdown to
 * guildUpgradeCountResetTime drives the remaining-time bar in FixedUpdate; when it expires, the
 * guild info is fetched again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildAttUI : StackableUI
{
	public GameObject attdone;
	public GameObject rewarddone;
	public FixedUILabel todayRatio;
	public FixedUILabel yesterRatio;
	public UIProgressBar manyProgress;
	public UILabel[] manyLbs;
	public TweenScale[] manyTweens;
	public UISprite[] manyBacks;
	public UILabel[] manyRewardLbs;
	public UISprite[] manyRewardIcons;
	public UISprite[] manyLines;
	public UIProgressBar remainTimerProgress;
	public MTimer remainTimer;
	public UISprite[] rewardCounter;
	public Color rewardEnableColor;
	public Color manyLbEnableColor;
	public Color lineTopColor;
	public Color lineBtColor;
	public GameObject attdoneEffect;
	private GuildAttendInfo ainfo;
	/// <summary>
	/// Minutes in a day, set in RefreshInfo; used as the denominator of the remaining-time bar.
	/// </summary>
	private float atttime;

	public override void OnTop()
	{
		base.OnTop();
		SingletonMonoBehaviour<TopUserInfo>.Instance.SetGuildInfo();
	}

	private void SetInfo(string json)
	{
		this.ainfo = JsonUtility.FromJson<GuildAttendInfo>(json);
	}

	/// <summary>
	/// Repaints everything from ainfo and Guild.myGuildInfo, so ainfo must be set first.
	/// </summary>
	private void RefreshInfo()
	{
		string serverDay = UtcTime.serverDay;
		this.atttime = 1440f;
		// Tiers below my_att_get_count are drawn as claimed; for example, a count of 2 lights
		// tiers 0 and 1 and runs their tweens, while tiers 2 and up stay dark.
		// guild_att_reward_list and the other arrays need at least rewardCounter.Length entries.
		for (int j = 0; j < this.rewardCounter.Length; j++)
		{
			this.rewardCounter[j].color = ((j >= this.ainfo.my_att_get_count) ? Color.black : this.rewardEnableColor);
			this.manyLbs[j].color = ((j >= this.ainfo.my_att_get_count) ? Color.white : this.manyLbEnableColor);
			this.manyLbs[j].text = Singleton<Guild>.Instance.myGuildInfo.guild_att_reward_list[j].attCount.ToString();
			this.manyBacks[j].color = ((j >= this.ainfo.my_att_get_count) ? Color.black : this.rewardEnableColor);
			this.manyRewardLbs[j].color = ((j >= this.ainfo.my_att_get_count) ? Color.white : Color.black);
			this.manyRewardLbs[j].text = Singleton<Guild>.Instance.myGuildInfo.guild_att_reward_list[j].getAmount.ToString();
			this.manyRewardIcons[j].spriteName = PopupComponent.CurrencyIcon((SortID)Singleton<Guild>.Instance.myGuildInfo.guild_att_reward_list[j].sortID);
			this.manyLines[j].gradientTop = ((j >= this.ainfo.my_att_get_count) ? this.lineTopColor : this.manyLbEnableColor);
			this.manyLines[j].gradientBottom = ((j >= this.ainfo.my_att_get_count) ? this.lineBtColor : this.rewardEnableColor);
			this.manyTweens[j].enabled = (j < this.ainfo.my_att_get_count);
		}
		// The timer is restarted on every refresh.
		this.remainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.guildUpgradeCountResetTime, new Action(this.OnEndTimer), Timer_Display_Type.HOUR_MIN_SEC, null, 1000f);
		// Attendance is marked done when my_att_day equals the server day string.
		this.attdone.SetActive(serverDay.Equals(this.ainfo.my_att_day));
		this.attdoneEffect.SetActive(this.attdone.activeSelf);
		// The reward-done mark shows only at exactly 5 claims.
		this.rewarddone.SetActive(this.ainfo.my_att_get_count == 5);
		bool todayShown = false;
		bool yesterdayShown = false;
		// The entry whose day matches the server day fills the today fields. Every other entry
		// writes the yesterday label, so if there are several, the last one wins.
		for (int i = 0; i < this.ainfo.guild_att_list.Count; i++)
		{
			GuildAttendInfo.GuildAttend guildAttend = this.ainfo.guild_att_list[i];
			if (guildAttend.attendDay.Equals(serverDay))
			{
				this.manyProgress.value = this.ainfo.guild_att_list[i].ManRatio;
				this.todayRatio.SetText(new object[]
				{
					this.ainfo.guild_att_list[i].atCount,
					this.ainfo.guild_att_list[i].allCount,
					this.ainfo.guild_att_list[i].Ratio
				});
				todayShown = true;
			}
			else
			{
				this.yesterRatio.SetText(new object[]
				{
					this.ainfo.guild_att_list[i].atCount,
					this.ainfo.guild_att_list[i].allCount,
					this.ainfo.guild_att_list[i].Ratio
				});
				yesterdayShown = true;
			}
		}
		// With no entry for today, the label shows 0%, the bar is empty and its thumb is hidden.
		if (!todayShown)
		{
			this.todayRatio.uiLabel.text = "0%";
			this.manyProgress.value = 0f;
			this.manyProgress.thumb.gameObject.SetActive(false);
		}
		if (!yesterdayShown)
		{
			this.yesterRatio.uiLabel.text = "0%";
		}
	}

	public void Init(string json)
	{
		this.SetInfo(json);
		this.RefreshInfo();
		this.Open();
	}

	/// <summary>
	/// When the countdown ends, the guild info is requested again.
	/// </summary>
	private void OnEndTimer()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 9200, 9200, new Action<string, int>(this.OnGuildInfo), true, true, PopupType.YES_NO);
	}

	private void OnGuildInfo(string json, int ret)
	{
		// ret 1 stores the info, clears GuildName and closes the screen. ret 2 stores the info and
		// guild name, then queues an energy sync and an attendance fetch.
		if (ret == 1)
		{
			Singleton<Guild>.Instance.myGuildInfo = JsonUtility.FromJson<GuildInfo>(json);
			Singleton<UserData>.Instance.GuildName = string.Empty;
			Singleton<UserData>.Instance.GuildCoin = Singleton<Guild>.Instance.myGuildInfo.guildCoin;
			this.Back();
		}
		else if (ret == 2)
		{
			Singleton<Guild>.Instance.myGuildInfo = JsonUtility.FromJson<GuildInfo>(json);
			Singleton<UserData>.Instance.GuildName = Singleton<Guild>.Instance.myGuildInfo.myGuild;
			Singleton<UserData>.Instance.GuildCoin = Singleton<Guild>.Instance.myGuildInfo.guildCoin;
			// OnEndAttInfo is given to InitQueue. The queued replies only store data, so the
			// redraw comes from that action.
			SingletonMonoBehaviour<NetworkManager>.Instance.InitQueue(new Action(this.OnEndAttInfo));
			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(GameManager.GameIP, 11001, 1106, new Action<string, int>(this.OnEnergySync), null, true, false, null);
			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(GameManager.GameIP, 9200, 9231, new Action<string, int>(this.OnAttInfo), null, true, false, null);
			SingletonMonoBehaviour<NetworkManager>.Instance.SendQueue();
		}
	}

	public void OnRewardBtn()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 9200, 9233, new Action<string, int>(this.OnReward), true, true, PopupType.YES_NO);
	}

	private void OnReward(string json, int ret)
	{
		// ret 1 refetches attendance and redraws; ret 2 clears the guild name and closes; ret 3
		// shows the no-reward toast.
		if (ret == 1)
		{
			SingletonMonoBehaviour<NetworkManager>.Instance.InitQueue(new Action(this.RefreshInfo));
			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(GameManager.GameIP, 9200, 9231, new Action<string, int>(this.OnAttInfo), null, true, false, null);
			SingletonMonoBehaviour<NetworkManager>.Instance.SendQueue();
		}
		else if (ret == 2)
		{
			Singleton<UserData>.Instance.GuildName = string.Empty;
			this.Back();
		}
		else if (ret == 3)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("noreward"));
		}
	}

	public void OnAttBtn()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 9200, 9232, new Action<string, int>(this.OnAtt), true, true, PopupType.YES_NO);
	}

	private void OnAtt(string json, int ret)
	{
		if (ret == 1)
		{
			// After check-in, energy and attendance are refreshed together. OnEndAttInfo then
			// redraws and reports daily quest 12.
			SingletonMonoBehaviour<NetworkManager>.Instance.InitQueue(new Action(this.OnEndAttInfo));
			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(GameManager.GameIP, 11001, 1106, new Action<string, int>(this.OnEnergySync), null, true, false, null);
			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(GameManager.GameIP, 9200, 9231, new Action<string, int>(this.OnAttInfo), null, true, false, null);
			SingletonMonoBehaviour<NetworkManager>.Instance.SendQueue();
		}
		else if (ret == 2)
		{
			Singleton<UserData>.Instance.GuildName = string.Empty;
			this.Back();
		}
	}

	private void OnEndAttInfo()
	{
		this.RefreshInfo();
		SingletonMonoBehaviour<NetworkManager>.Instance.SendDailyQuestDone(12u, new Action<string, int>(Singleton<Quest>.Instance.DailyQuestDone));
	}

	private void OnAttInfo(string json, int ret)
	{
		// Only stores the new data. Drawing is left to the queue's action.
		if (ret == 1)
		{
			this.SetInfo(json);
		}
	}

	private void OnEnergySync(string json, int ret)
	{
		if (ret == 1)
		{
			// Copies energy, energyTime and the server time from the reply. SafeGetValue reads
			// each key from the parsed dictionary.
			Dictionary<string, object> dictionaryByJson = MUtil.GetDictionaryByJson(json);
			Singleton<UserData>.Instance.Energy = MUtil.SafeGetValue<ushort>(dictionaryByJson, "energy");
			Singleton<UserData>.Instance.energyTime = MUtil.SafeGetValue<long>(dictionaryByJson, "energyTime");
			UtcTime.ServerTime = MUtil.SafeGetValue<long>(dictionaryByJson, "serverTime");
		}
	}

	private void FixedUpdate()
	{
		// Remaining minutes over a full day; for example, 720 minutes left gives 0.5.
		this.remainTimerProgress.value = this.remainTimer.GetRemainMinutes() / this.atttime;
	}
}
