/*
 * Holds one battle fish's stats, built from server JSON, a PvP fish state or just an ID. appearID
 * picks the kind: 0 normal, 1 rare, 2 wild, 3 or 4 prize. SetServerData then fills tension, escape
 * speed, the rate values and max HP from fish data or the stage's prize data. Outside boss mode,
 * the JSON constructor also writes energy, casting and bait counts into other singletons. In boss
 * mode it reads every combat value from JSON and sets the boss battle end time.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class FishAttribute
{
    ObscuredUInt id;
    ObscuredByte boss;
    ObscuredByte big;
    ObscuredByte appearID;
    
    byte appearArea;
    byte appearSubArea;

    ObscuredUInt price;
    ObscuredUInt exp;
    ObscuredFloat str;
    ObscuredFloat weight;
    ObscuredByte star;

    ObscuredUInt tensionINC;
    ObscuredFloat escapeSpeed;
    ObscuredUInt hp;

    ObscuredByte rage;
    ObscuredByte normal;
    ObscuredByte jump;

    public uint fishID { get { return id; } }
    public bool Normal { get { return appearID == 0; } }
    public bool Rare { get { return appearID == 1; } }
    public bool Wild { get { return appearID == 2; } }
    /// <summary>
    /// The boss constructor sets star to 5, so a boss fish always counts as Big.
    /// </summary>
    public bool Big { get { return Star == 5; } }
    public bool Prize { get { return appearID == 3 || appearID == 4; } }
    public AppearType AType { get { return (AppearType)(byte)appearID; } }
    public uint HP
    {
        get { return hp; }
        set { hp = value; }
    }
    /// <summary>
    /// Current HP from the source, while HP holds the maximum.
    /// </summary>
    public uint remainHP { get; private set; }
    public float STR { get { return str; } }
    public uint NormalRatio { get { return normal; } }
    public uint RageRatio { get { return rage; } }
    public uint JumpRatio { get { return jump; } }
    public uint TensionInc { get { return tensionINC; } }    // 채워지는 양
    public float EscapeSpeed { get { return escapeSpeed; } }
    public uint Price { get { return price; } }
    public uint Exp { get { return exp; } }
    public float Weight { get { return weight; } }
    public byte Star { get { return star; } }

    public uint Graph { get; private set; }

    public FishAttribute(string json)
    {
        var dict = MUtil.GetDictionaryByJson(json);
        if (GameManager.gameMode == GameMode.BOSS)
        {
            id = MUtil.SafeGetValue<uint>(dict, "fishID");
            weight = MUtil.SafeGetValue<float>(dict, "fishWeight");
            str = MUtil.SafeGetValue<float>(dict, "fishSTR");

            tensionINC = MUtil.SafeGetValue<uint>(dict, "fishTEN");
            escapeSpeed = MUtil.SafeGetValue<float>(dict, "escapeSpeed");
            // Current and maximum HP come from separate keys.
            remainHP = MUtil.SafeGetValue<uint>(dict, "fishHP"); ;
            hp = MUtil.SafeGetValue<uint>(dict, "fishHPMax"); ;

            rage = MUtil.SafeGetValue<byte>(dict, "rageRate"); ;
            normal = MUtil.SafeGetValue<byte>(dict, "normalRate"); ;
            jump = MUtil.SafeGetValue<byte>(dict, "jumpRate"); ;
            
            star = 5;
            Graph = 100;

            Battle.Instance.bossBattleEndTime = MUtil.SafeGetValue<long>(dict, "battleUserEnd");
        }
        else
        {
            Singleton<UserData>.Instance.Energy = MUtil.SafeGetValue<ushort>(dict, "energy");
            Singleton<UserData>.Instance.energyTime = MUtil.SafeGetValue<long>(dict, "energyTime");
            if (GameManager.gameMode == GameMode.GUILD)
            {
                Singleton<StageManager>.Instance.guildCastingCount = MUtil.SafeGetValue<byte>(dict, "guildSpotCastingCount");
            }
            else
            {
                Singleton<StageManager>.Instance.castingEnergy = MUtil.SafeGetValue<byte>(dict, "casting_energy");
            }
            BattleUI.Instance.castingReady.BaitEffectCount = MUtil.SafeGetValue<byte>(dict, "remainBaitEffect");

            appearID = MUtil.SafeGetValue<byte>(dict, "appearID");
            // A prize takes only str from the stage's prize data, leaving id, weight, price, exp
            // and star at their defaults.
            if (Prize)
            {
                var prizedata = SingletonMonoBehaviour<GameManager>.Instance.GetPrizeDataByID(Singleton<StageManager>.Instance.currentStageNumber);
                str = prizedata.fishSTR;
            }
            else
            {
                id = MUtil.SafeGetValue<uint>(dict, "fishID");

                str = MUtil.SafeGetValue<float>(dict, "fishSTR");
                weight = MUtil.SafeGetValue<float>(dict, "fishWeight");
                price = MUtil.SafeGetValue<uint>(dict, "fishPrice");
                exp = MUtil.SafeGetValue<uint>(dict, "fishEXP");
                star = MUtil.SafeGetValue<byte>(dict, "fishStar");
                Graph = MUtil.SafeGetValue<uint>(dict, "starGraph");
            }
            // Runs after appearID and id are set, because it branches on the first and looks up
            // the second.
            SetServerData();
        }
    }

    /// <summary>
    /// SetServerData fills max HP and the rates from fish data, while the visible values come from
    /// the PvP state.
    /// </summary>
    public FishAttribute(PvPFish.FishState fs)
    {
        // 화면 노출 필요한 정보만
        appearID = fs.fishRare;
        id = fs.fishID;
        SetServerData();

        star = fs.fishStar;

        remainHP = fs.fishHP;
        exp = (uint)fs.fishExp;
        price = (uint)fs.fishPrice;
        weight = fs.fishWeight;
        str = fs.fishStr;
    }

    /// <summary>
    /// Builds a one-star normal fish with fixed values: 100000 remaining HP, weight 0.5, str 80 and
    /// no exp or price.
    /// </summary>
    public FishAttribute(uint fid)
    {
        appearID = 0;
        id = fid;
        SetServerData();

        star = 1;

        remainHP = 100000;
        exp = 0;
        price = 0;
        weight = 0.5f;
        str = 80;
    }

    void SetServerData()
    {
        var type = (AppearType)(byte)appearID;
        switch(type)
        {
            case AppearType.NORMAL:
            case AppearType.RARE:
            case AppearType.WILD:
                {
                    var data = SingletonMonoBehaviour<GameManager>.Instance.GetFishDataByID(id);
                    tensionINC = data.fishTEN;
                    escapeSpeed = data.escapeSpeed;
                    rage = data.rageRate;
                    normal = data.normalRate;
                    jump = data.jumpRate;
                    hp = data.fishHP;
                }
                break;
            // Boss values come only from JSON in the constructor, so nothing is overwritten here.
            case AppearType.BOSS:
                break;
            case AppearType.CAN:
            case AppearType.CHEST:
                {
                    var prizedata = SingletonMonoBehaviour<GameManager>.Instance.GetPrizeDataByID(Singleton<StageManager>.Instance.currentStageNumber);
                    tensionINC = prizedata.fishTEN;
                    escapeSpeed = prizedata.escapeSpeed;
                    rage = prizedata.rageRate;
                    normal = prizedata.normalRate;
                    jump = prizedata.jumpRate;
                    hp = prizedata.fishHP;
                }
                break;
        }
    }

    /// <summary>
    /// False without a quest or when the quest's area differs from the current stage. A quest
    /// fishID of 0 matches any fish, and rareFishFlag 1 also requires Rare. bigFishFlag 1 then
    /// requires five stars; otherwise the star count must reach the quest's, e.g. quest 3 and fish
    /// 4 gives true.
    /// </summary>
    public bool QuestFish
    {
        get
        {
            var qd = SingletonMonoBehaviour<GameManager>.Instance.GetMainQuestData(Quest.Instance.currentMainQuestID);
            if (qd.HasValue)
            {
                if (qd.Value.areaID != Singleton<StageManager>.Instance.currentStageNumber)
                    return false;
                if (qd.Value.fishID == 0 || qd.Value.fishID == fishID)
                {
                    if (qd.Value.rareFishFlag == 1)
                    {
                        if (Rare)
                        {
							if (qd.Value.bigFishFlag == 1)
							{
								if (Big)
									return true;
							}
							else
							{
								if ( qd.Value.fishStar <= Star)
									return true;
							}
                        }
                    }
                    else
                    {
						if (qd.Value.bigFishFlag == 1)
						{
							if (Big)
								return true;
						}
						else
						{
							if (qd.Value.fishStar <= Star)
								return true;
						}
                    }
                }
            }
            return false;
        }
    }
}
