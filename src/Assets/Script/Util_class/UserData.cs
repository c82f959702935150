/*
 * Holds the signed-in player's live state: currencies, level, experience, energy, membership,
 * guild and equipped gear, with most numeric fields kept in ObscuredTypes. Many setters raise the
 * matching On... callback so listeners can refresh. Currency setters also play a spend or gain
 * sound unless UIManager.onEntry is set. Equipment is chosen by inventory index: setting
 * equipRodIdx, equipLineIdx or equipLureIdx looks the item up in Inventory, and battle values such
 * as strength, distance, tension, damage and critical chance are then read from those items.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserData : Singleton<UserData>
{
    /// <summary>
    /// DB 외 필요정보
    /// </summary>
    public System.Action<ulong> OnJewel;
    public System.Action<ulong> OnGold;
    public System.Action<ushort> OnEnergy;
    public System.Action<long> OnEnergyTime;
    public System.Action<float> OnExp;
    public System.Action<uint> OnGuildCoin;
    public System.Action<int> OnLevel;
    public System.Action OnMember;

    public byte profileType { get; set; }
    public int profileID { get; set; }

    ///길드 이름, null이면 길드 비가입임
    public string GuildName { get; set; }

    /// <summary>
    /// Treats both a null and an empty name as no guild.
    /// </summary>
    public bool OnGuild { get { return !string.IsNullOrEmpty(GuildName); } }

    public int chargedAmount { get; set; }

    private MembershipGrade _memberGrade = 0;
    public MembershipGrade MemberGrade
    {
        get { return _memberGrade; }
        set
        {
            // OnMember fires only when the grade actually changes.
            if (_memberGrade != value)
            {
                _memberGrade = value;
                if (OnMember != null) OnMember();
            }
            else
                _memberGrade = value;
        }
    }

    long _memberEndTime = 0;
    public long MemberEndTime
    {
        get { return _memberEndTime; }
        set
        {
            _memberEndTime = value;
            // Only a future end time schedules the timer. When it fires, OnEndMemberShip resets
            // the grade to NORMAL and the charged amount to 0.
            if (_memberEndTime > UtcTime.NowMillis)
                SingletonMonoBehaviour<TimerManager>.Instance.SetTimer(TimerManager.TimerIDs.MemberShip, value, OnEndMemberShip);            
        }
    }

    public long MemberNextRewardTime { get; set; }

    ObscuredInt _level = 0;
    public int Level
    {
        get { return _level; }
        set
        {
            // Setting the same level again raises no OnLevel.
            if(_level != (ObscuredInt)value)
            {
                _level = value;
                if (OnLevel != null) OnLevel(value);
            }
        }
    }

    ObscuredUInt _guildcoin = 0;
    public uint GuildCoin
    {
        get { return _guildcoin; }
        set
        {
            // While onEntry is set no sound plays. Otherwise a drop plays the spend sound, a rise
            // plays the gain sound, and an equal value plays none.
            var ui = SingletonMonoBehaviour<UIManager>.Instance;
            if (ui.onEntry == false)
            {
                var sound = SingletonMonoBehaviour<SoundManager>.Instance;
                if (_guildcoin > value)
                    sound.PlayUseCurrency();
                else if (_guildcoin < value)
                    sound.PlayGetCurrency();
            }
            _guildcoin = value;
            // Also copies the value into the guild's own info. OnGuildCoin fires on every
            // assignment, even when the value is unchanged.
            Singleton<Guild>.Instance.myGuildInfo.guildCoin = value;
            if (OnGuildCoin != null) OnGuildCoin(value);
        }
    }

    ObscuredULong _gold = 0, _jewel = 0;
    public ulong Gold
    {
        get { return _gold; }
        set
        {
            var ui = SingletonMonoBehaviour<UIManager>.Instance;
            if (ui.onEntry == false)
            {
                var sound = SingletonMonoBehaviour<SoundManager>.Instance;
                if (_gold > value)
                    sound.PlayUseCurrency();
                else if (_gold < value)
                    sound.PlayGetCurrency();
            }

            _gold = value;
            // Unlike Level, OnGold fires on every assignment, changed or not.
            if (OnGold != null) OnGold(_gold);
        }
    }

    public ulong Jewel
    {
        get { return _jewel; }
        set
        {
            var ui = SingletonMonoBehaviour<UIManager>.Instance;
            if (ui.onEntry == false)
            {
                var sound = SingletonMonoBehaviour<SoundManager>.Instance;
                if (_jewel > value)
                    sound.PlayUseCurrency();
                else if(_jewel < value)
                    sound.PlayGetCurrency();
            }
            _jewel = value;
            if (OnJewel != null) OnJewel(_jewel);
        }
    }

    public ObscuredByte LicenseID { get; set; }

    ObscuredULong _nowExp = 0;
    public ulong NowExp
    {
        get { return _nowExp; }
        set
        {
            _nowExp = value;
            // Passes the gauge ratio to OnExp, not the raw value.
            if (OnExp != null) OnExp(expGaugeValue);
        }
    }
    public ObscuredULong MaxExp { get; set; }

    public ObscuredUShort EnergyChargeSec { get; set; }

    ObscuredUShort _energy = 0;
    public ushort Energy
    {
        get { return _energy; }
        set
        {
            var ui = SingletonMonoBehaviour<UIManager>.Instance;
            if (ui.onEntry == false)
            {
                // Only an increase plays a sound; spending energy is silent.
                if (_energy < value)
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayGetCurrency();
            }
            
            _energy = value;
            if (OnEnergy != null) OnEnergy(_energy);
        }
    }


    uint _openSubAreaID;
    public uint openSubAreaID {
        get { return _openSubAreaID;  }
        set
        {
            _openSubAreaID = value;
        }
    }
    public long openSubAreaTime { get; set; }

    public int MaxChargingEnergy //입장권 최대
    {
        get
        {
            return (int)GameManager.maxChargingEnergy;
        }
    }

    // 입장권 중체
    public bool IsFullEnergy
    {
        get
        {
            return _energy >= MaxChargingEnergy;
        }
    }

    public long _energyTime;
    public long energyTime
    {
        get
        {
            return _energyTime;
        }
        set
        {
            _energyTime = value;
            if (OnEnergyTime != null) OnEnergyTime(_energyTime);
        }
    }

	// 유저의 장비 정보
    ObscuredLong _equipRodIdx = -1, _equipLineIdx = -1, _equipLureIdx = -1;
    public long equipRodIdx
    {
        get { return _equipRodIdx; }
        set
        {
            _equipRodIdx = value;
            // Storing the index also replaces equippedRod with the Inventory item, so the
            // inventory must already hold that item when this is set; the line and lure setters
            // work the same way.
            EquipRod(value);
        }
    }

    public EncInvenRod EquippedRod
    {
        get { return equippedRod; }
    }

    public long equipLineIdx
    {
        get { return _equipLineIdx; }
        set
        {
            _equipLineIdx = value;
            EquipFishLine(value);
        }
    }

    public EncInvenLine EquippedLine
    {
        get { return equippedLine; }
    }

    public long equipLureIdx
    {
        get { return _equipLureIdx; }
        set
        {
            _equipLureIdx = value;
            EquipLure(value);
        }
    }

    public EncInvenLure EquippedLure
    {
        get { return equippedLure; }
    }

    //조합된 미끼의 정보
    public int combineBaitID { get; set; }
    public long combineEndTime { get; set; }
	
	ObscuredUShort normalKey = 0;
    ObscuredUShort luxuryKey = 0;

    ObscuredFloat reelPerformance = 0.3f;
    EncInvenRod equippedRod;
    EncInvenLine equippedLine;
    EncInvenLure equippedLure;

    public bool checkEquipmentEndurance
    {
        // Needs both a rod and a line equipped, and neither may be marked cantUse. The lure is not
        // checked.
        get { return !equippedRod.cantUse && !equippedLine.cantUse; }
    }
    
    public UserData()
    {
        reelPerformance = 0.3f;
    }
	
    ObscuredByte autoCount = 0;

    /// <summary>
    /// NowExp / MaxExp as a fill ratio: 250 of 1000 gives 0.25. A MaxExp of 0 makes the float
    /// division return infinity, or NaN when NowExp is also 0.
    /// </summary>
    public float expGaugeValue { get { return (float)NowExp / (float)MaxExp; } }

    public byte AutoCount
    {
        get { return autoCount; }
        set { autoCount = value; }
    }
    #region 유저 전투 요소

    public uint Strength
    {
        get { return equippedRod.Strength; }
    }

    public uint Distance
    {
        get { return equippedLine.Distance; }
    }

    public float GearRate
    {
        get { return reelPerformance; }
    }

    public uint LineTension
    {
        get { return equippedLine.Tension; }
    }

    public float HookSetDmg
    {
        get { return equippedLure.HookDMG; }
    }

    private bool SetCritical
    {
        get
        {
            if (SingletonMonoBehaviour<Battle>.Instance.fd.isStun)
                return true;

            // Random.Range with ints returns 0 to 9999, so CriticalRate is in hundredths of a
            // percent: 2500 gives a 25% chance. A stunned fish always yields a critical.
            return Random.Range(0, 10000) < equippedLure.CriticalRate;
        }
    }

    //장비 원상복구 시 지불해야할 비용
    public uint AllRepairPrice
    {
        get
        {
            // Only the line and the rod are counted; the lure adds nothing.
            return equippedLine.RepairPrice + equippedRod.RepairPrice;
        }
    }

    #endregion

    public void EnergySync(bool eventblk)
    {
        // Requests the server's energy state, and OnEnergySync applies the reply.
        SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 11001, 1106, OnEnergySync, eventblk, true, PopupType.OK);
    }

    public void OnEnergySync(string json, int ret)
    {
        // When ret is not 1, server time, energy and energyTime all keep their previous values.
        if (ret == 1)
        {
            var data = MUtil.GetDictionaryByJson(json);

            UtcTime.ServerTime = MUtil.SafeGetValue<long>(data, "serverTime");
            Energy = MUtil.SafeGetValue<ushort>(data, "energy");
            energyTime = MUtil.SafeGetValue<long>(data, "energyTime");
        }

    }

    public float CrazyHPRecover(float hp)
    {
        // Base recovery is crazyRecoverHP percent of hp, then reduced by the line's CrazyHPRecover
        // percent. With crazyRecoverHP 10 and hp 500 the base is 50, and a line value of 20 leaves
        // 50 x 0.8 = 40.
        float ch = SingletonMonoBehaviour<GameManager>.Instance.FormulaData.crazyRecoverHP * hp * 0.01f;
        ch *= (100f - equippedLine.CrazyHPRecover) * 0.01f;

        return ch;
    }

    #region 멤버십 관련
    public enum MembershipGrade
    {
        NORMAL,
        SILVER,
        GOLD,
        /// <summary>
        /// NONE is an alias of NORMAL, so the two compare equal.
        /// </summary>
        NONE = NORMAL,
    }
    
    void OnEndMemberShip()
    {
        chargedAmount = 0;
        MemberGrade = MembershipGrade.NORMAL;
    }
    #endregion

    
    #region 장비 관련 
    public void EquipRod(long ridx)
    {
        equippedRod = Singleton<Inventory>.Instance.GetRod(ridx);
    }

    public void EquipFishLine(long lidx)
    {
        equippedLine = Singleton<Inventory>.Instance.GetLine(lidx);
    }

    public void EquipLure(long lidx)
    {
        equippedLure = Singleton<Inventory>.Instance.GetLure(lidx);
    }

    #endregion

    public float GetTensionByFishState(FishBattleState fs)
    {
        return equippedLine.CurrentTension(fs);
    }

    public float BaseDamage(float fstr, bool rare)
    {
        return equippedRod.Damage(fstr, rare, false);
    }

    public float Damage(float fstr, bool rare, bool fever, out bool isCritical)
    {
        // isCritical is set before the tutorial check, so the out value can be true even when 1 is
        // returned.
        isCritical = SetCritical;

        if (GameManager.gameMode == GameMode.TUTORIAL)
            return 1;
        
        if (isCritical)
        {
            var cdmg = equippedRod.Damage(fstr, rare, fever);
            // CriticalDMG is a bonus percent: 50 gives 1.5 times the rod damage.
            cdmg *= (equippedLure.CriticalDMG + 100f) * 0.01f;

            return cdmg;
        }
        else
            return equippedRod.Damage(fstr, rare, fever);
    }
	
    /// <summary>
    /// 상점 로컬처리: 소유한 재화가 가격보다 낮으면 상점팝업으로 유도
    /// </summary>
    public bool CheckCharge(SortID sid, uint amount)
    {
        // Only JEWEL and GOLD are checked, and any other SortID passes. A shortfall opens the
        // matching shop prompt and returns false.
        if(sid == SortID.JEWEL)
        {
            if(Jewel < amount)
            {
                Shop.ShowAskJewelShopPopup();
                return false;
            }
        }
        else if(sid == SortID.GOLD)
        {
            if(Gold < amount)
            {
                Shop.ShowAskGoldShopPopup();
                return false;
            }
        }

        return true;
    }
}
