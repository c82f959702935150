/*
 * Top bar showing the user's level, gold, jewels, energy, experience, guild coins and VIP info.
 * Awake copies the current UserData values into userInfo and subscribes its handlers to the
 * matching UserData events, so later changes update the bar. OnDestroy removes the same eight
 * handlers. The energy and guild panels show one at a time, energy by default.
 */
using UnityEngine;

public class TopUserInfo : SingletonMonoBehaviour<TopUserInfo>
{
	public UIPanel								thisPanel;

	public UserInfoUI							userInfo;

	public GameObject							energyInfo;
	public GameObject							guildInfo;

	public Transform							goldIcon;
	public Transform							jewelIcon;
	public Transform							expIcon;
	public Transform							energyIcon;

    public GameObject                           energyPlus;
    public GameObject                           jewelPlus;
	public GameObject							touchBlock;

	/// <summary>
	/// Write-only: shows or hides both plus buttons together.
	/// </summary>
	public bool PlusBtnEnable
	{
		set 
		{ 
			energyPlus.SetActive(value);
			jewelPlus.SetActive(value);
		}
	}

	/// <summary>
	/// Write-only switch for the touch blocker object.
	/// </summary>
	public bool TouchBlock
	{
		set
		{
			touchBlock.SetActive(value);
		}
	}

	protected override void Awake()
	{
		base.Awake();

		TouchBlock = false;
		PlusBtnEnable = true;
		#region 기본 값 설정
		userInfo.Level = Singleton<UserData>.Instance.Level;
		userInfo.Gold = Singleton<UserData>.Instance.Gold;
		userInfo.Jewel = Singleton<UserData>.Instance.Jewel;
		userInfo.Energy = Singleton<UserData>.Instance.Energy;
		userInfo.MaxChargingEnergy = Singleton<UserData>.Instance.MaxChargingEnergy;
		userInfo.ChargeTime = Singleton<UserData>.Instance.energyTime;
        userInfo.Exp = Singleton<UserData>.Instance.expGaugeValue;
		userInfo.GuildCoin = Singleton<UserData>.Instance.GuildCoin;
		userInfo.SetVipInfo();
		#endregion
		
		#region 이벤트 등록
		Singleton<UserData>.Instance.OnLevel += userInfo.OnLevelChanged;
		Singleton<UserData>.Instance.OnExp += userInfo.OnExpChanged;
		Singleton<UserData>.Instance.OnJewel += userInfo.OnJewelChanged;
		Singleton<UserData>.Instance.OnGold += userInfo.OnGoldChanged;
		Singleton<UserData>.Instance.OnEnergy += userInfo.OnEnergyChanged;
		Singleton<UserData>.Instance.OnEnergyTime += userInfo.OnEnergyTimeChanged;
		Singleton<UserData>.Instance.OnGuildCoin += userInfo.OnGuildCoinChanged;
		Singleton<UserData>.Instance.OnMember += userInfo.SetVipInfo;
		#endregion

		SetEnergyInfo();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		#region 이벤트 해지
		// Each handler added in Awake must be removed here with the same delegate. One left behind
		// would still be invoked by UserData after this object is destroyed.
		Singleton<UserData>.Instance.OnLevel -= userInfo.OnLevelChanged;
		Singleton<UserData>.Instance.OnExp -= userInfo.OnExpChanged;
        Singleton<UserData>.Instance.OnJewel -= userInfo.OnJewelChanged;
        Singleton<UserData>.Instance.OnGold -= userInfo.OnGoldChanged;
        Singleton<UserData>.Instance.OnEnergy -= userInfo.OnEnergyChanged;
		Singleton<UserData>.Instance.OnEnergyTime -= userInfo.OnEnergyTimeChanged;
		Singleton<UserData>.Instance.OnGuildCoin -= userInfo.OnGuildCoinChanged;
		Singleton<UserData>.Instance.OnMember -= userInfo.SetVipInfo;
		#endregion
	}

	public void SetPanelDepth( int value )
	{
		thisPanel.depth = value;
	}

	/// <summary>
	/// The energy and guild panels are exclusive: each method activates one and hides the other.
	/// </summary>
	public void SetEnergyInfo()
	{
		energyInfo.SetActive(true);
		guildInfo.SetActive(false);
	}

	public void SetGuildInfo()
	{
		guildInfo.SetActive(true);
		energyInfo.SetActive(false);
	}
}
