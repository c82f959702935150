/*
 * Guild settings panel for the emblem, welcome message, minimum level and join policy. OnEnable
 * copies the current values from the Guild singleton into the UI and local fields. Each apply or
 * submit handler sends its local value through SendGuildSetup, with setting type 1 for the emblem,
 * 2 for the message, 3 for the level and 4 for the policy. Each reply callback commits the local
 * value into Guild on ret 1 and reverts the local state to Guild's value on ret 2. OnSetup then
 * shows the matching toast.
 */
using System;
using UnityEngine;

public class GuildConfig : MonoBehaviour
{
	public UILabel welcomeMsgLb;
	public UILabel limitLvLb;
	public UIInput welcomeMsgInput;
	public UIInput limitLvInput;
	public GameObject[] policy;
	public Transform policyCursor;
	public UILabel policyinfo;
	public GameObject emblemSpot;
	private string welcommsg;
	private uint currentLimitLv;
	[HideInInspector]
	public byte changedEmblemId;
	private byte _policy;

	/// <summary>
	/// Indexed by the policy byte: 0 private, 1 public, 2 protected.
	/// </summary>
	public static string[] policyinfos = new string[]
	{
		"privateinfo",
		"publicinfo",
		"protectedinfo"
	};

	/// <summary>
	/// Write-only property that only updates the label. Callers that change the level assign
	/// currentLimitLv as well.
	/// </summary>
	private uint LimitLv
	{
		set
		{
			this.limitLvLb.text = value.ToString();
		}
	}

	/// <summary>
	/// Keeps _policy, the cursor position and the description text in step. The value must be a
	/// valid index into both policy and policyinfos, which means 0 to 2.
	/// </summary>
	private byte PolicyCursor
	{
		set
		{
			this._policy = value;
			this.policyCursor.parent = this.policy[(int)value].transform;
			this.policyCursor.localPosition = Vector3.zero;
			NGUITools.MarkParentAsChanged(this.policy[(int)value]);
			this.policyinfo.text = Localization.Get(GuildConfig.policyinfos[(int)value]);
		}
	}

	private void OnEnable()
	{
		this.welcomeMsgLb.text = Singleton<Guild>.Instance.GuildMsg;
		this.currentLimitLv = Singleton<Guild>.Instance.GuildLimitLv;
		this.LimitLv = this.currentLimitLv;
		this.PolicyCursor = Singleton<Guild>.Instance.Policy;
		GameObjectUtil.ClearChild(this.emblemSpot.transform);
		this.changedEmblemId = Singleton<Guild>.Instance.EmblemID;
		NGUITools.AddChild(this.emblemSpot, Guild.EmblemPrefab(this.changedEmblemId));
	}

	/// <summary>
	/// Redraws only when the pending emblem differs from the committed one in Guild.
	/// </summary>
	public void ResetEmblem()
	{
		if (this.changedEmblemId != Singleton<Guild>.Instance.EmblemID)
		{
			GameObjectUtil.ClearChild(this.emblemSpot.transform);
			NGUITools.AddChild(this.emblemSpot, Guild.EmblemPrefab(this.changedEmblemId));
		}
	}

	public void OnEmblemBtn()
	{
		// The emblem popup is opened with the committed emblem id, not the pending one.
		EmblemPopup.Create(Singleton<Guild>.Instance.EmblemID);
	}

	public void OnEmblemApplyBtn()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.SendGuildSetup(1, this.changedEmblemId.ToString(), new Action<string, int>(this.OnEmblemSetup));
	}

	private void OnEmblemSetup(string json, int ret)
	{
		if (ret == 1)
		{
			Singleton<Guild>.Instance.EmblemID = this.changedEmblemId;
		}
		else if (ret == 2)
		{
			// On ret 2 the pending emblem falls back to the committed one. emblemSpot is not
			// redrawn here.
			this.changedEmblemId = Singleton<Guild>.Instance.EmblemID;
		}
		this.OnSetup(ret);
	}

	public void OnWelcomeMsgSubmit()
	{
		this.welcommsg = this.welcomeMsgInput.value;
		// Null or empty input is replaced by the localized default message. That default is what
		// gets sent and, on success, stored in Guild.
		if (string.IsNullOrEmpty(this.welcommsg))
		{
			this.welcommsg = Localization.Get("guildwelcomdefault");
		}
		SingletonMonoBehaviour<NetworkManager>.Instance.SendGuildSetup(2, this.welcommsg, new Action<string, int>(this.OnMsgSetup));
	}

	private void OnMsgSetup(string json, int ret)
	{
		if (ret == 1)
		{
			Singleton<Guild>.Instance.GuildMsg = this.welcommsg;
		}
		else if (ret == 2)
		{
			// On ret 2 only the label is restored; welcommsg keeps the rejected text.
			this.welcomeMsgLb.text = Singleton<Guild>.Instance.GuildMsg;
		}
		this.OnSetup(ret);
	}

	/// <summary>
	/// Shared toast for all four setup replies. ret values other than 1 and 2 show nothing.
	/// </summary>
	private void OnSetup(int ret)
	{
		if (ret == 1)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("applydone"));
		}
		else if (ret == 2)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("noright"));
		}
	}

	public void OnLvRightBtn()
	{
		this.currentLimitLv += 1u;
		// Upper bound of 30: pressing right at 30 stays at 30. The input text is set without
		// firing its change notification.
		if (this.currentLimitLv > 30u)
		{
			this.currentLimitLv = 30u;
		}
		this.limitLvInput.Set(this.currentLimitLv.ToString(), false);
		this.LimitLv = this.currentLimitLv;
	}

	public void OnLvLeftBtn()
	{
		// The guard keeps the unsigned value from wrapping below zero. The floor of 5 then
		// applies, so going left from 5 gives 4, which is raised back to 5.
		if (this.currentLimitLv > 0u)
		{
			this.currentLimitLv -= 1u;
		}
		if (this.currentLimitLv < 5u)
		{
			this.currentLimitLv = 5u;
		}
		this.limitLvInput.Set(this.currentLimitLv.ToString(), false);
		this.LimitLv = this.currentLimitLv;
	}

	public void OnLimitLvSubmit()
	{
		uint currentLimitLv = 0u;
		// Parsed text is accepted as typed, without the 5 to 30 bounds used by the buttons; for
		// example, "50" is sent as 50. Non-numeric text falls back to 5, and the label shows 5.
		if (uint.TryParse(this.limitLvInput.value, out currentLimitLv))
		{
			this.currentLimitLv = currentLimitLv;
		}
		else
		{
			this.currentLimitLv = 5u;
			this.LimitLv = 5u;
		}
		SingletonMonoBehaviour<NetworkManager>.Instance.SendGuildSetup(3, this.currentLimitLv.ToString(), new Action<string, int>(this.OnLimitLvSetup));
	}

	private void OnLimitLvSetup(string json, int ret)
	{
		if (ret == 1)
		{
			Singleton<Guild>.Instance.GuildLimitLv = this.currentLimitLv;
		}
		else if (ret == 2)
		{
			this.currentLimitLv = Singleton<Guild>.Instance.GuildLimitLv;
			this.LimitLv = this.currentLimitLv;
		}
		this.OnSetup(ret);
	}

	public void OnPolicy(int value)
	{
		// Only moves the cursor and changes _policy locally. Nothing is sent until
		// OnPolicyApplyBtn.
		this.PolicyCursor = (byte)value;
	}

	public void OnPolicyApplyBtn()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.SendGuildSetup(4, this._policy.ToString(), new Action<string, int>(this.OnPolicySetup));
	}

	private void OnPolicySetup(string json, int ret)
	{
		if (ret == 1)
		{
			Singleton<Guild>.Instance.Policy = this._policy;
		}
		else if (ret == 2)
		{
			// On ret 2 the cursor and _policy go back to the committed policy.
			this.PolicyCursor = Singleton<Guild>.Instance.Policy;
		}
		this.OnSetup(ret);
	}
}
