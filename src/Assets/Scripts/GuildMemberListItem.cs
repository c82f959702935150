/*
 * Shows one guild member or join applicant and drives the guild-management actions for that
 * person. SetMember stores the member, and every button handler reads that stored member. Accept
 * and deny send the same request with different jType values and share one callback. On success,
 * that callback updates the static pending list and, for an accept, the static member list, then
 * redraws the matching GuildManagerUI panels. Class changes move the shared classFocus marker and
 * open a removal or class-change popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildMemberListItem : ListItem
{
	public UILabel guildCoinRankLb;

	public UILabel guildCoinLb;

	public UILabel nameLb;

	public FixedUILabel lvLb;

	public UILabel licenseLb;

	public GameObject configbtn;

	public ProfileInfo profile;

	public UISprite license;

	public Transform[] classBtns;

	private GuildMember _member;

	private int changeClass;

	private bool isCancel;

	/// <summary>
	/// This overload also fills the rank and weekly-coin labels. The other overload leaves those
	/// labels untouched.
	/// </summary>
	public void SetMember(GuildMember member, int rank)
	{
		this._member = member;
		this.guildCoinRankLb.text = rank.ToString();
		this.guildCoinLb.text = member.guildWeekCoin.ToString();
		this.nameLb.text = member.userName;
		this.lvLb.text = member.userLV;
		this.licenseLb.text = member.licenseID.ToString();
		// licenseID starts at 1, so license 1 uses licenseColor[0].
		this.license.color = SingletonMonoBehaviour<UIManager>.Instance.licenseColor[(int)(member.licenseID - 1)];
		this.profile.SetOtherProfile(member.socialType, member.socialIDX, member.profileType, member.pictureID);
	}

	public void SetMember(GuildMember member)
	{
		this._member = member;
		this.nameLb.text = member.userName;
		this.lvLb.text = member.userLV;
		this.licenseLb.text = member.licenseID.ToString();
		this.license.color = SingletonMonoBehaviour<UIManager>.Instance.licenseColor[(int)(member.licenseID - 1)];
		this.profile.SetOtherProfile(member.socialType, member.socialIDX, member.profileType, member.pictureID);
	}

	public void OnDenyBtn()
	{
		// isCancel records which button started the request, because both buttons share OnConfirm.
		this.isCancel = true;
		Dictionary<string, object> sendDic = new Dictionary<string, object>();
		sendDic.Add("joinUserName", this._member.userName);
		// Deny sends jType 2. The accept button below sends jType 1 to the same request.
		sendDic.Add("jType", 2);
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 9200, 9217, new Action<string, int>(this.OnConfirm), sendDic, true, true, PopupType.YES_NO);
	}

	public void OnConfirmBtn()
	{
		this.isCancel = false;
		Dictionary<string, object> sendDic = new Dictionary<string, object>();
		sendDic.Add("joinUserName", this._member.userName);
		sendDic.Add("jType", 1);
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 9200, 9217, new Action<string, int>(this.OnConfirm), sendDic, true, true, PopupType.YES_NO);
	}

	/// <summary>
	/// On ret 1 the applicant is removed from the pending list and that panel is redrawn. An
	/// accepted applicant is also added to the member list, which is then redrawn. Ret 3 removes
	/// the applicant without adding them. Ret 2 and 4 only show a message.
	/// </summary>
	private void OnConfirm(string json, int ret)
	{
		if (ret == 1)
		{
			GuildConfirm.confirmList.RemoveMember(this._member.userName);
			GuildManagerUI.Instance.confirm.SetList();
			if (!this.isCancel)
			{
				GuildMemberConfig.list.AddMember(this._member);
				GuildManagerUI.Instance.memberconfig.SetList();
			}
		}
		else if (ret == 2)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("guildrightwarn"));
		}
		else if (ret == 3)
		{
			GuildConfirm.confirmList.RemoveMember(this._member.userName);
			GuildManagerUI.Instance.confirm.SetList();
		}
		else if (ret == 4)
		{
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("guildinvitewarn2"), PopupType.OK, SortID.GOLD, 0u, null, null);
		}
	}

	public void OnChangeClassBtn(int value)
	{
		// Choosing the member's current class does nothing, not even a focus move.
		if (value == this._member.guildClass)
		{
			return;
		}
		// Moves the shared focus marker under the pressed button. MarkParentAsChanged lets the
		// NGUI widgets under that object pick up their new parent.
		GuildManagerUI.Instance.memberconfig.classFocus.parent = UIButton.current.transform;
		NGUITools.MarkParentAsChanged(UIButton.current.gameObject);
		// Value 0 opens the removal popup. Any other value is stored in changeClass and passed on
		// as a byte.
		if (value == 0)
		{
			GuildMemberOutPopup.Create(false, this._member.userName);
		}
		else
		{
			this.changeClass = value;
			GuildClassChangePopup.Create(this._member, (byte)this.changeClass);
		}
	}

	/// <summary>
	/// Sends the class stored by OnChangeClassBtn, so it must run after that method. The response
	/// goes to memberconfig.OnChangeClass.
	/// </summary>
	private void OnYesChangeClass()
	{
		Dictionary<string, object> sendDic = new Dictionary<string, object>();
		sendDic.Add("guildName", Singleton<UserData>.Instance.GuildName);
		sendDic.Add("chUserName", this._member.userName);
		sendDic.Add("chClass", this.changeClass);
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 9200, 9212, new Action<string, int>(GuildManagerUI.Instance.memberconfig.OnChangeClass), sendDic, true, true, PopupType.YES_NO);
	}

	public void OnGoAwayBtn()
	{
	}

	public void OnOpenConfigClass()
	{
		// guildClass starts at 1, so class 2 puts the marker under classBtns[1]. Local position
		// and scale are reset so the marker sits exactly on that button.
		GuildManagerUI.Instance.memberconfig.classFocus.parent = this.classBtns[(int)(this._member.guildClass - 1)];
		GuildManagerUI.Instance.memberconfig.classFocus.gameObject.SetActive(true);
		GuildManagerUI.Instance.memberconfig.classFocus.localPosition = Vector3.zero;
		GuildManagerUI.Instance.memberconfig.classFocus.localScale = Vector3.one;
		NGUITools.MarkParentAsChanged(this.classBtns[(int)(this._member.guildClass - 1)].gameObject);
	}
}
