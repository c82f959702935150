/*
 * Holds the player's guild state loaded from server JSON and answers level-based questions about
 * it. GuildSetupInfo and its list wrapper carry the guild's own level and experience plus a level
 * for each buff type, where type 0 stands for the guild level itself. GuildUpgradeInfo carries the
 * per-level tables. The Guild singleton fills myGuildInfo, guildUpgradeInfo and myGuildSetupInfo
 * through its three On... response handlers, then reads a buff's current level from the setup info
 * and looks up that level's values in the tables. The max-level properties expect
 * OnGuildUpgradeInfo to have run, since it sorts the tables by level.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GuildSetupInfo
{
    public string guildName;
    public string guildMaster;
    public int masterIndex;
    public uint guildExp;
    public uint guildNextExp;
    public byte guildLv;
    public uint limitLv;
    public byte guildAmblem;
    public byte openState;
    public uint guildMember;
    public uint maxGuildMember;

    public string guild_message;
    /// <summary>
    /// Falls back to the localized default greeting when no message is set, whether it is null or
    /// empty.
    /// </summary>
    public string Msg
    {
        get
        {
	        if (string.IsNullOrEmpty(guild_message)) 
                return Localization.Get("guildwelcomdefault");
            return guild_message;
        }
    }

    public List<GuildBuffInfo> buff_list;
    [System.Serializable]
    public class GuildBuffInfo
    {
        public byte bType;
        public byte bLv;
        public System.UInt32 bExp;
        public System.UInt32 bNextExp;
    }
}

[System.Serializable]
public class GuildSetupInfoList
{
    public GuildSetupInfo guildInfo;

    /// <summary>
    /// Lv, Exp and NextExp forward to guildInfo so that type 0 in GetBuff and SetBuff can treat the
    /// guild level like a buff; only SetBuff uses the private setters.
    /// </summary>
    public byte Lv
    { 
	    get { return guildInfo.guildLv; }
        private set { guildInfo.guildLv = value; }
    }
    public uint Exp 
    {
        get { return guildInfo.guildExp; } 
        private set { guildInfo.guildExp = value; }
    }
    public uint NextExp {
        get { return guildInfo.guildNextExp; } 
        private set { guildInfo.guildNextExp = value; }
    }

    public GuildSetupInfo.GuildBuffInfo GetBuff(uint type) { return GetBuff((int)type); }
    /// <summary>
    /// Type 0 builds a new GuildBuffInfo from the guild's level fields, so changing the returned
    /// object does not alter the guild. Any other type returns the matching buff_list entry itself,
    /// or null when no entry has that type.
    /// </summary>
    public GuildSetupInfo.GuildBuffInfo GetBuff(int type)
    {
        if(type == 0)
        {
            GuildSetupInfo.GuildBuffInfo bi = new GuildSetupInfo.GuildBuffInfo();
            bi.bLv = this.Lv;
            bi.bExp = this.Exp;
            bi.bNextExp = this.NextExp;
            bi.bType = 0;
            return bi;
        }

        return guildInfo.buff_list.Find(t => t.bType == type);
    }
    /// <summary>
    /// Type 0 writes to the guild level fields. Other types write into the buff_list entry returned
    /// by GetBuff, so that entry must already exist.
    /// </summary>
    public void SetBuff(int type, byte lv, uint exp, uint nextexp)
    {
        if(type == 0)
        {
            this.Lv = lv;
            this.Exp = exp;
            this.NextExp = nextexp;
            return;
        }

        GuildSetupInfo.GuildBuffInfo bi = GetBuff(type);
        bi.bLv = lv;
        bi.bExp = exp;
        bi.bNextExp = nextexp;
    }
}

[System.Serializable]
public struct GuildUpgradeInfo
{
    [System.Serializable]
    public struct GradeInfo
    {
        public int lv;
        public int nextExp;
        public System.UInt32 guildMember;
    }
    [System.Serializable]
    public struct FisheryInfo
    {
        public int lv;
        public int nextExp;
        public System.UInt32 appearAreaID;
        public int bossRatio;
    }
    [System.Serializable]
    public struct GotchaInfo
    {
        public int lv;
        public int nextExp;
        public int price;
    }
    [System.Serializable]
    public struct BuffInfo
    {
        public int lv;
        public int nextExp;
        public System.UInt32 skillTime;
        public System.UInt32 skillRatio;
        public System.UInt32 waitTime;
    }

    public List<GradeInfo> guild_level_info;
    public int GradeMaxLevel
    {
        // Reads the lv of the last entry, which is the highest level only after SortLists has run;
        // an empty list throws.
        get { return guild_level_info[guild_level_info.Count-1].lv;}
    }

    public List<FisheryInfo> spot_level_info;
    public int FisheryMaxLevel
    {
        get { return spot_level_info[spot_level_info.Count - 1].lv; }
    }
    public List<GotchaInfo> gacha_level_info;
    public int GotchaMaxLevel
    {
        get { return gacha_level_info[gacha_level_info.Count - 1].lv; }
    }
    public List<BuffInfo> skill_level_info;
    /// <summary>
    /// Gold and experience buffs share skill_level_info, so both max levels come from the same
    /// table.
    /// </summary>
    public int GoldBuffMaxLevel
    {
        get { return skill_level_info[skill_level_info.Count - 1].lv; }
    }
    public int ExpBuffMaxLevel
    {
        get { return skill_level_info[skill_level_info.Count - 1].lv; }
    }
    

    /// <summary>
    /// btype is not used; every buff reads skill_level_info. Find on a struct list returns a
    /// default row when no row has the level, so an unknown level gives 0 here and in the lookups
    /// below.
    /// </summary>
    public System.UInt32 BuffDuration(int btype, uint lv)
    {
        return skill_level_info.Find(t => t.lv == lv).skillTime;
    }
    public System.UInt32 BuffEffect(int btype, uint lv)
    {
        return skill_level_info.Find(t => t.lv == lv).skillRatio;
    }
    public System.UInt32 BuffCoolTime(int btype, uint lv)
    {
        return skill_level_info.Find(t => t.lv == lv).waitTime;
    }
    public System.UInt32 MaxGuildMember(uint lv)
    {
        return guild_level_info.Find(t => t.lv == lv).guildMember;
    }
    public System.UInt32 LastGuildFishery(uint lv)
    {
        return spot_level_info.Find(t => t.lv == lv).appearAreaID;
    }

    /// <summary>
    /// Orders rows ascending by lv: a negative result puts a before b.
    /// </summary>
    private static int GradeSort(GradeInfo a, GradeInfo b)
    {
        return a.lv - b.lv;
    }
    private static int FisherySort(FisheryInfo a, FisheryInfo b)
    {
        return a.lv - b.lv;
    }
    private static int GotchaSort(GotchaInfo a, GotchaInfo b)
    {
        return a.lv- b.lv;
    }
    private static int SkillSort(BuffInfo a, BuffInfo b)
    {
        return a.lv - b.lv;
    }
    /// <summary>
    /// Orders each table by level so that the last entry holds the maximum the MaxLevel properties
    /// read.
    /// </summary>
    public void SortLists()
    {
        guild_level_info.Sort(GradeSort);
        spot_level_info.Sort(FisherySort);
        gacha_level_info.Sort(GotchaSort);
        skill_level_info.Sort(SkillSort);
    }
}

public class Guild : Singleton<Guild>
{
    /// <summary>
    /// Set by OnGuildInfo.
    /// </summary>
    public GuildInfo myGuildInfo;
    /// <summary>
    /// Set by OnDetailGuildInfo; the buff getters and lookups below dereference it without a null
    /// check.
    /// </summary>
    public GuildSetupInfoList myGuildSetupInfo;
    public GuildMember myInfo;
    /// <summary>
    /// Set and sorted by OnGuildUpgradeInfo.
    /// </summary>
    public GuildUpgradeInfo guildUpgradeInfo;

    /// <summary>
    /// Reads the level from the buff_list entry for this type; a missing entry makes GetBuff return
    /// null and this getter throw.
    /// </summary>
    public uint GoldBuffLv
    {
        get { return myGuildSetupInfo.GetBuff((int)GuildBuffType.GoldBuff).bLv; }
    }
    public uint ExpBuffLv
    {
        get { return myGuildSetupInfo.GetBuff((int)GuildBuffType.ExpBuff).bLv; }
    }

    /// <summary>
    /// Loads prefab emblem{id} from the uiprefab bundle, e.g. id 3 loads emblem3, using the
    /// matching asset path under the Lobby prefab folder.
    /// </summary>
    public static GameObject EmblemPrefab(byte id)
    {
        return AssetManager.LoadPrefab("uiprefab", "emblem" + id
                        , "Assets/Contents/Prefab/Lobby/emblem" + id + ".prefab");
    }
    /// <summary>
    /// An lv of 0 means the guild's current gold buff level; any other value is looked up directly
    /// in the skill table.
    /// </summary>
    public uint GoldBuffEffect(uint lv=0)
    {
        GuildSetupInfo.GuildBuffInfo bi = myGuildSetupInfo.GetBuff((int)GuildBuffType.GoldBuff);
        if(lv==0)
            lv = bi.bLv;
        return guildUpgradeInfo.BuffEffect((int)GuildBuffType.GoldBuff, lv);
    }
    public uint ExpBuffEffect(uint lv = 0)
    {
        GuildSetupInfo.GuildBuffInfo bi = myGuildSetupInfo.GetBuff((int)GuildBuffType.ExpBuff);
        if (lv == 0)
            lv = bi.bLv;
        return guildUpgradeInfo.BuffEffect((int)GuildBuffType.ExpBuff, lv);
    }

    /// <summary>
    /// Fills the localized template with the duration divided by 60 using integer division, then
    /// the effect ratio. A skillTime of 1800 gives 30, and 90 gives 1.
    /// </summary>
    public string GoldBuffEffectDesc(uint lv=0)
    {
        GuildSetupInfo.GuildBuffInfo bi = myGuildSetupInfo.GetBuff((int)GuildBuffType.GoldBuff);
        if(lv==0)
            lv = bi.bLv;
        string xml = Localization.Get("goldbuffeffect");
        return string.Format(
            xml,
            guildUpgradeInfo.BuffDuration((int)GuildBuffType.GoldBuff, lv) / 60,
            guildUpgradeInfo.BuffEffect((int)GuildBuffType.GoldBuff, lv));
    }
    /// <summary>
    /// Works like GoldBuffEffectDesc, using the experience buff entry and its template.
    /// </summary>
    public string ExpBuffEffectDesc(uint lv=0)
    {
        GuildSetupInfo.GuildBuffInfo bi = myGuildSetupInfo.GetBuff((int)GuildBuffType.ExpBuff);
        if (lv == 0)
            lv = bi.bLv;
        string xml = Localization.Get("expbuffeffect");
        return string.Format(
            xml,
            guildUpgradeInfo.BuffDuration((int)GuildBuffType.ExpBuff, lv) / 60,
            guildUpgradeInfo.BuffEffect((int)GuildBuffType.ExpBuff, lv));
    }

    public string GuildMsg
    {
        get 
        {
            // A greeting of "0" is treated like an empty one and replaced by the localized
            // default.
            if (string.IsNullOrEmpty(myGuildInfo.greeting) || myGuildInfo.greeting.Equals("0"))
                return Localization.Get("guildwelcomdefault");
            return myGuildInfo.greeting; 
        }
        set { myGuildInfo.greeting = value; }
    }
    public uint GuildLimitLv
    {
        get { return myGuildSetupInfo.guildInfo.limitLv; }
        set { myGuildSetupInfo.guildInfo.limitLv = value; }
    }
    public byte EmblemID
    {
        get { return myGuildSetupInfo.guildInfo.guildAmblem; }
        set { myGuildSetupInfo.guildInfo.guildAmblem = value; }
    }
    public byte Policy
    {
        get { return myGuildSetupInfo.guildInfo.openState; }
        set { myGuildSetupInfo.guildInfo.openState = value; }
    }

    public static string[] buffNames = {"guildgrade","guildfishery","guildgotcha","goldbuff","expbuff"};

    public static int GuildContentOpenLv = 5;
    /// <summary>
    /// A ret of 1 or 2 stores the parsed info and guild coin. Only ret 2 copies the guild name,
    /// while ret 1 clears it, and any other code leaves all state unchanged.
    /// </summary>
    public void OnGuildInfo(string json, int ret)
    {
        if (ret == 1)
        {
            myGuildInfo = JsonUtility.FromJson<GuildInfo>(json);
            //길드를 가입하지 않은 상태
            Singleton<UserData>.Instance.GuildName = string.Empty;
            Singleton<UserData>.Instance.GuildCoin = myGuildInfo.guildCoin;
        }
		else if (ret == 2)
        {
            myGuildInfo = JsonUtility.FromJson<GuildInfo>(json);
            //길드를 가입한 상태
            Singleton<UserData>.Instance.GuildName = myGuildInfo.myGuild;
            Singleton<UserData>.Instance.GuildCoin = myGuildInfo.guildCoin;
		}
    }
    public void OnGuildUpgradeInfo(string json, int ret)
    {
        if (ret == 1)
        {
            guildUpgradeInfo = JsonUtility.FromJson<GuildUpgradeInfo>(json);
            // guildUpgradeInfo is a struct, and sorting works here because the call goes through
            // the field; sorting a local copy would leave the field unsorted.
            guildUpgradeInfo.SortLists();
        }
    }
    public void OnDetailGuildInfo(string json, int ret)
    {
        if (ret == 1)
        {
            // Replaces the whole setup wrapper, buff_list included, only when ret is 1.
            myGuildSetupInfo = JsonUtility.FromJson<GuildSetupInfoList>(json);
        }
    }

    /// <summary>
    /// Returns 1 when subid is at most the appearAreaID for the current fishery level, e.g.
    /// appearAreaID 4 allows 1 to 4. When that level has no table row, the default row gives 0, so
    /// only subid 0 passes.
    /// </summary>
    public int CanPlaySubArea(uint subid)
    {
        GuildSetupInfo.GuildBuffInfo bi = myGuildSetupInfo.GetBuff((int)GuildBuffType.Fishery);
        if (subid <= guildUpgradeInfo.LastGuildFishery(bi.bLv))
            return 1;
        else
            return 0;
    }
    /// <summary>
    /// Fishery level 0 allows nothing. Area 1 needs level 1, and each later area needs four more
    /// levels: level 9 unlocks areas 1 to 3, and level 17 unlocks all five. Unlisted ids return
    /// false.
    /// </summary>
    public bool UsableArea(uint areaid)
    {
        uint lv = myGuildSetupInfo.GetBuff((int)GuildBuffType.Fishery).bLv;
        if (lv == 0) return false;
        if (areaid == 1) return true;
        if (areaid == 2) return lv > 4;
        if (areaid == 3) return lv > 8;
        if (areaid == 4) return lv > 12;
        if (areaid == 5) return lv > 16;
        return false;
    }

    /// <summary>
    /// True while the server-reported upgrade count is above zero.
    /// </summary>
    public bool CanUpgrade { get { return myGuildInfo.guildUpgradeCount > 0; } }
}
