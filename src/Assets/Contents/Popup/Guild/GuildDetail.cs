/*
 * Read-only guild view filled from a GuildSetupInfoList. It shows name, leader, member count,
 * level and experience, four buffs looked up by id, the emblem and the open policy. SetGuild
 * stores the info so that the member and buff buttons can open their popups later, which means
 * SetGuild must run before those buttons are used.
 */
using UnityEngine;

public class GuildDetail : CachedMonoBehaviour
{
	public UILabel guildName;
	public UILabel guildLeaderName;
	public FixedUILabel guildMemCount;
	public UILabel guildMsg;
	public FixedUILabel guildLv;
	public UIProgressBar guildLvProgress;
	public FixedUILabel guildLvExp;
	public FixedUILabel guildFisheryLv;
	public UIProgressBar guildFisheryProgress;
	public FixedUILabel guildfisheryExp;
	public FixedUILabel guildGotchaLv;
	public UIProgressBar guildGotchaProgress;
	public FixedUILabel guildGotchaExp;
	public FixedUILabel goldBuffLv;
	public UIProgressBar goldBuffProgress;
	public FixedUILabel goldBuffExp;
	public FixedUILabel expBuffLv;
	public UIProgressBar expBuffProgress;
	public FixedUILabel expBuffExp;
	public FixedUILabel limitLv;
	public UILabel policyLb;
	public GameObject[] policy;
	public GameObject emblemSpot;
	private GuildSetupInfoList guild;

	public void SetGuild(GuildSetupInfoList _guildinfo)
	{
		this.guild = _guildinfo;
		this.guildName.text = _guildinfo.guildInfo.guildName;
		this.guildLeaderName.text = _guildinfo.guildInfo.guildMaster;
		this.guildMemCount.SetText(new object[]
		{
			_guildinfo.guildInfo.guildMember,
			_guildinfo.guildInfo.maxGuildMember
		});
		this.guildLv.text = _guildinfo.guildInfo.guildLv;
		this.guildLvExp.SetText(new object[]
		{
			_guildinfo.guildInfo.guildExp,
			_guildinfo.guildInfo.guildNextExp
		});
		// Progress is a fraction of the next level's requirement; for example, exp 250 of 1000
		// gives 0.25. The same pattern is used for each buff below.
		this.guildLvProgress.value = (float)_guildinfo.guildInfo.guildExp / (float)_guildinfo.guildInfo.guildNextExp;
		this.limitLv.text = _guildinfo.guildInfo.limitLv;
		this.guildMsg.text = _guildinfo.guildInfo.Msg;
		// Buff ids map to the label groups: 1 fishery, 2 gotcha, 3 gold buff, 4 exp buff.
		GuildSetupInfo.GuildBuffInfo buff = _guildinfo.GetBuff(1);
		this.guildFisheryLv.text = buff.bLv;
		this.guildfisheryExp.SetText(new object[]
		{
			buff.bExp,
			buff.bNextExp
		});
		this.guildFisheryProgress.value = (float)buff.bExp / (float)buff.bNextExp;
		buff = _guildinfo.GetBuff(2);
		this.guildGotchaLv.text = buff.bLv;
		this.guildGotchaExp.SetText(new object[]
		{
			buff.bExp,
			buff.bNextExp
		});
		this.guildGotchaProgress.value = (float)buff.bExp / (float)buff.bNextExp;
		buff = _guildinfo.GetBuff(3);
		this.goldBuffLv.text = buff.bLv;
		this.goldBuffExp.SetText(new object[]
		{
			buff.bExp,
			buff.bNextExp
		});
		this.goldBuffProgress.value = (float)buff.bExp / (float)buff.bNextExp;
		buff = _guildinfo.GetBuff(4);
		this.expBuffLv.text = buff.bLv;
		this.expBuffExp.SetText(new object[]
		{
			buff.bExp,
			buff.bNextExp
		});
		this.expBuffProgress.value = (float)buff.bExp / (float)buff.bNextExp;
		// Adds the emblem prefab for guildAmblem under emblemSpot.
		NGUITools.AddChild(this.emblemSpot, Guild.EmblemPrefab(_guildinfo.guildInfo.guildAmblem));
		// Only the policy object whose index equals openState is shown; for example, openState 1
		// shows only policy[1].
		for (int i = 0; i < this.policy.Length; i++)
		{
			this.policy[i].SetActive(i == (int)_guildinfo.guildInfo.openState);
		}
		// openState values other than 0, 1 and 2 leave policyLb unchanged.
		if (_guildinfo.guildInfo.openState == 0)
		{
			this.policyLb.text = Localization.Get("privateinfo");
		}
		else if (_guildinfo.guildInfo.openState == 1)
		{
			this.policyLb.text = Localization.Get("publicinfo");
		}
		else if (_guildinfo.guildInfo.openState == 2)
		{
			this.policyLb.text = Localization.Get("protectedinfo");
		}
	}

	public void OnMemberInfoBtn()
	{
		GuildMemberPopup.Create(this.guild.guildInfo.guildName);
	}

	/// <summary>
	/// value is a buff id, using the same ids as SetGuild. The buff is serialized to JSON and
	/// handed to GuildEffectPopup.
	/// </summary>
	public void OnGuildBuffInfoBtn(int value)
	{
		string json;
		GuildSetupInfo.GuildBuffInfo buff = this.guild.GetBuff(value);
		json = JsonUtility.ToJson(buff);
		GuildEffectPopup.Create(json);
	}
}
