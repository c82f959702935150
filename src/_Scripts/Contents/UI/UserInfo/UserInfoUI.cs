/*
 * Header widget that shows level, gold, jewel, the experience gauge, energy, guild coin, the
 * membership icon and the energy recharge countdown. The On...Changed handlers forward values to
 * write-only properties. Each property does nothing when its widget is unassigned, so a layout may
 * leave any of them out.
 */
using UnityEngine;

public class UserInfoUI : MonoBehaviour {
	
	public UILabel lvLabel;
	public FixedUILabel goldLabel;
	public FixedUILabel jewelLabel;
	public UISprite expFillGage;
	public UILabel currenEnergyLabel;
	public FixedUILabel maxEnergyLabel;
	public UILabel guildCoinLb;
	public UISprite vipSpr;
	
	public MTimer chargeTimer;
	

	public int Energy
	{
		set
		{
			if(currenEnergyLabel == null) return;
			currenEnergyLabel.text = value.ToString();
		}
	}
	
	public int MaxChargingEnergy
	{
		set
		{
			if(maxEnergyLabel == null) return;
			maxEnergyLabel.text = value;
		}
	}
	
	public float Exp
	{
		set
		{
			if(expFillGage == null) return;
			expFillGage.fillAmount = value;
		}
	}
	
	public int Level
	{
		set
		{
			if(lvLabel == null) return;
			lvLabel.text = value.ToString();
		}
	}
	
	public ulong Gold
	{
		set
		{
			if(goldLabel == null) return;
			goldLabel.text = value;
		}
	}
	
	public ulong Jewel
	{
		set
		{
			if(jewelLabel == null) return;
			jewelLabel.text = value;
		}
	}

	public uint GuildCoin
	{
		set
		{
			if(guildCoinLb == null) return;
			guildCoinLb.text = value.ToString();
		}
	}


	public long ChargeTime
	{
		set
		{
			if(chargeTimer == null) return;

			// A full energy bar or a zero time shows MAX; otherwise a minute-second countdown runs
			// and calls OnChargeTimeExpired at zero.
			if(Singleton<UserData>.Instance.IsFullEnergy || value==0)
			{
				chargeTimer.TimerLabel = "MAX";
			}
			else
			{
				chargeTimer.StartTimer(value, OnChargeTimeExpired, Timer_Display_Type.MIN_SEC);
			}

		}
	}

	void Awake()
	{
		if(chargeTimer != null)
		{
			chargeTimer.initialString = "MAX";
		}
	}
	
	void OnChargeTimeExpired()
	{
		// Energy is resynced only while this header is active in the hierarchy.
		if(gameObject.activeInHierarchy)
		{
			Singleton<UserData>.Instance.EnergySync(false);
		}
	}

	/// <summary>
	/// Indexed by MemberGrade's enum value: 0 sets an empty sprite name and 1 and 2 the two icons,
	/// so grade values must stay within 0 to 2.
	/// </summary>
	static readonly string[] VipSprite = {string.Empty,"ico_mg1","ico_mg2"};
	public void SetVipInfo() {
		if (vipSpr == null) return;
		vipSpr.spriteName = VipSprite[(int)Singleton<UserData>.Instance.MemberGrade];
	}
	
	//EVENT
	public void OnExpChanged(float value)
	{
		Exp = value;
	}
	
	public void OnJewelChanged(ulong value)
	{
		Jewel = value;
	}
	
	public void OnGoldChanged(ulong value)
	{
		Gold = value;
	}
	
	public void OnEnergyChanged(ushort value)
	{
		Energy = value;
		// Reaching full energy replaces whatever the countdown shows with MAX.
		if(Singleton<UserData>.Instance.IsFullEnergy && chargeTimer != null)
		{
			chargeTimer.TimerLabel = "MAX";
		}
	}
	
	public void OnEnergyTimeChanged(long value)
	{
		ChargeTime = value;
	}

	public void OnGuildCoinChanged (uint value) {
		GuildCoin = value;
	}
	
	public void OnLevelChanged(int value)
	{
		Level = value;
	}
}
