/*
 * Stackable screen showing the player's profile, strength, distance, item options and membership
 * state, with buttons that open related popups. Open fills the labels, publishes this as the
 * static Instance so UpgradePopup can push new strength or distance, and subscribes SetVipInfo to
 * UserData.OnMember. OnDestroy clears Instance, refreshes the top bar's energy display and
 * unsubscribes.
 */
using UnityEngine;

public class UserInfo : StackableUI {
	
	public DetailUserListItem userinfo;
	
	public UILabel str;
	public UILabel distance;
	public ItemOptionUI option;

	public GameObject[] vipInfos;
	public MTimer vipRemainTimer;
	public MTimer vipRewardTimer;

	public MTimer vvipRemainTimer;
	public MTimer vvipRewardTimer;

	/// <summary>
	/// Null until Open runs and again after OnDestroy, so callers must check it.
	/// </summary>
	static UserInfo instance;
	public static UserInfo Instance {
		get {
			return instance;
		}
	}
	
	public uint Strength{set{str.text = value.ToString();}}
	public uint Distance{set{distance.text = value.ToString();}}

	public override void Open()
	{
		userinfo.SetUser(Singleton<UserData>.Instance);
		
		Strength = Singleton<UserData>.Instance.Strength;
		
		Distance = Singleton<UserData>.Instance.Distance;
		
		option.SetAllOption ();

		instance = this;

		// vip 정보
		SetVipInfo();

		SingletonMonoBehaviour<TopUserInfo>.Instance.SetGuildInfo();

		Singleton<UserData>.Instance.OnMember += SetVipInfo;

		base.Open();
		
	}

	void SetVipInfo() {
		// All panels are hidden, then the one at the MemberGrade enum value is shown, so vipInfos
		// needs an entry for every grade value.
		for(int i=0 ; i<vipInfos.Length ; ++i) {
			vipInfos[i].SetActive(false);
		}
		vipInfos[(int)Singleton<UserData>.Instance.MemberGrade].SetActive (true);

		// Silver uses the vip timers and gold the vvip timers; other grades start none. Labels are
		// set to "-" before each timer starts.
		if(Singleton<UserData>.Instance.MemberGrade == UserData.MembershipGrade.SILVER) {
			vipRemainTimer.TimerLabel = "-";
			vipRewardTimer.TimerLabel = "-";
			vipRemainTimer.StartTimer(Singleton<UserData>.Instance.MemberEndTime, null, Timer_Display_Type.DAY_HOUR_MIN, Localization.Get("membershipremainformat"));
			vipRewardTimer.StartTimer(Singleton<UserData>.Instance.MemberNextRewardTime, null, Timer_Display_Type.HOUR_MIN, Localization.Get("rewardremainformat"));
		} else if (Singleton<UserData>.Instance.MemberGrade == UserData.MembershipGrade.GOLD) {
			vvipRemainTimer.TimerLabel = "-";
			vvipRewardTimer.TimerLabel = "-";
			vvipRemainTimer.StartTimer(Singleton<UserData>.Instance.MemberEndTime, null, Timer_Display_Type.DAY_HOUR_MIN, Localization.Get("membershipremainformat"));
			vvipRewardTimer.StartTimer(Singleton<UserData>.Instance.MemberNextRewardTime, null, Timer_Display_Type.HOUR_MIN, Localization.Get("rewardremainformat"));
		}
	}

    public override void OnTop()
    {
        base.OnTop();

        // A SocialType of 3 selects the Google index; any other value selects the Facebook index.
        userinfo.SetProfilePicture (Singleton<UserData>.Instance.profileType, Singleton<UserData>.Instance.profileID, GameManager.SocialType, GameManager.SocialType != 3 ? GameManager.FacebookIDX : GameManager.GoogleIDX);
    }

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		instance = null;

		if(SingletonMonoBehaviour<TopUserInfo>.Instance != null) {
			SingletonMonoBehaviour<TopUserInfo>.Instance.SetEnergyInfo();
		}

		Singleton<UserData>.Instance.OnMember -= SetVipInfo;
	}

	public void OnProfileBtn()
	{
		ProfileSelectPopup.Create (Singleton<UserData>.Instance.profileType, Singleton<UserData>.Instance.profileID);
	}
	
	public void OnLicenseInfoBtn()
	{
		EquipInfoPopup.CreateLicense ();
	}
	
	public void OnStrengthInfoBtn()
	{
		EquipInfoPopup.CreateStrength ();
	}
	
	public void OnDistanceInfoBtn()
	{
		EquipInfoPopup.CreateDistance ();
	}
	
	public void OnRodUpgradeBtn()
	{
        // Both upgrade buttons target the inventory index of the currently equipped item.
        UpgradePopup.Create(SortID.ROD, Singleton<UserData>.Instance.equipRodIdx);
	}
	
	public void OnLineUpgradeBtn()
	{
        UpgradePopup.Create(SortID.LINE, Singleton<UserData>.Instance.equipLineIdx);
	}

	public void OnMembershipInfoBtn() {
		// Users without a grade get the purchase popup; all others get the info popup.
		if(Singleton<UserData>.Instance.MemberGrade == UserData.MembershipGrade.NONE) {
			MembershipBuyPopup.Create();
		} else {
			MembershipInfoPopup.Create();
		}
	}

	public void OnChangeNickname() {
		NickPopup.Create();
	}
}
