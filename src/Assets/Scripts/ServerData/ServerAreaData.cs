/*
 * Plain serializable records for server-side game data: notices, fish, prizes, rods, lines, lures,
 * baits and fishmeal. Most stats sit in private CodeStage anti-cheat Obscured fields and are read
 * and written through properties of the plain type, which convert implicitly both ways. Static
 * helpers build localization keys and icon sprite names by appending an ID to a fixed prefix. Rod
 * strength and line distance are not stored per level but computed from a base value plus a
 * per-level increment looked up through GameManager.
 */
using System;

#region ServerNoticeData
[Serializable]
public class ServerNoticeData
{
	public int nIndex;
	public string bodyURL;
	public string bodyText;
	public string redirectURL;
	public int actionType;

	public long startTime;
	public long endTime;
}
#endregion ServerNoticeData

#region ServerFishData

[Serializable]
public class ServerFishData
{
    /// <summary>
    /// The ID lives in an ObscuredUInt; the uint property converts on each get and set, so callers
    /// never handle the obscured type.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt fid;
    public uint fishID
    {
        get { return fid; }
        set { fid = value; }
    }
    /// <summary>
    /// Boss kind is a raw byte with a private setter; isBoss and isWild both derive from it, 1
    /// meaning boss and 2 meaning wild.
    /// </summary>
    public byte boss { get; private set; }

	public bool isBoss
	{
		// The getter recomputes from boss and stores the result in bBoss on every read, so a value
		// written through the setter is replaced by the next read.
		get { return bBoss = (boss == 1); }
		set { bBoss = value; }
	}
	private bool bBoss = false;

	public bool isWild
	{
		// Same pattern as isBoss, with boss == 2 as the test.
		get { return bWild = (boss == 2); }
		set { bWild = value; }
	}
	private bool bWild = false;

    

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt aid;
    public uint appearAreaID
    {
        get { return aid; }
        set { aid = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt fTen;
    public uint fishTEN
    {
        get { return fTen; }
        set { fTen = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat eSpeed;
    public float escapeSpeed
    {
        get { return eSpeed; }
        set { eSpeed = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt fHP;
    public uint fishHP
    {
        get { return fHP; }
        set { fHP = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte nRate;
    public byte normalRate
    {
        get { return nRate; }
        set { nRate = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte rRate;
    public byte rageRate
    {
        get { return rRate; }
        set { rRate = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte jRate;
    public byte jumpRate
    {
        get { return jRate; }
        set { jRate = value; }
    }

    /// <summary>
    /// Scale lookup goes through GameManager's fishScale table keyed by this fish's ID.
    /// </summary>
    public FishScaler GetFishScale()
    {
        return SingletonMonoBehaviour<GameManager>.Instance.fishScale.GetScale(fishID);
    }

    public string FishName
    {
        // Localization key is "fishname" followed by the ID, e.g. fish 7 reads "fishname7".
        get { return Localization.Get("fishname" + fishID); }
    }

    

    public UnityEngine.GameObject Prefab
    {
        get
        {

            // Integer division turns the area ID into an area number, e.g. appearAreaID 203 gives
            // 2, so the prefab loads from bundle "fishprefab_a2" and folder Area2.
            var assetpath = "fishprefab_a" + (appearAreaID / 100);

            // fishID passes through GameObjectUtil.GetDecimalStringThree before "fish_" is
            // prefixed, and the same name serves as resource and file name.
            var resname = "fish_" + GameObjectUtil.GetDecimalStringThree(fishID);
            return AssetManager.LoadPrefab(assetpath, resname, "Assets/Contents/Prefab/Fish/Area" + (appearAreaID/100) + "/" + resname + ".prefab");
		}
    }

    public static string GetFishName(uint id)
    {
        return Localization.Get("fishname" + id);
    }

    public static string GetFishIconSpritename(uint id, bool rare = false)
    {
        // Built with GameObjectUtil's string builder: FishListItem.iconPrefix, then the ID through
        // GetDecimalStringThree, then "R" for the rare variant.
        var s = GameObjectUtil.MakeString();
		s.Append(FishListItem.iconPrefix);
		s.Append(GameObjectUtil.GetDecimalStringThree(id));
		if(rare)
		{
			s.Append("R");
		}
        return s.ToString();
    }

    /// <summary>
    /// Static, so it is shared by all instances and not part of the serialized record.
    /// </summary>
    public static string AllFishIcon = "fish_ico_all";
}

#endregion ServerFishData

#region ServerPrizeData

/// <summary>
/// Carries the same catch stats as ServerFishData (area, TEN, escape speed, HP and the three rates)
/// plus fishSTR, but no fish ID or boss byte; every value is stored obscured.
/// </summary>
[Serializable]
public class ServerPrizeData
{
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt aid;
    public uint appearAreaID
    {
        get { return aid; }
        set { aid = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt ften;
    public uint fishTEN
    {
        get { return ften; }
        set { ften = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat espeed;
    public float escapeSpeed
    {
        get { return espeed; }
        set { espeed = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt fHp;
    public uint fishHP
    {
        get { return fHp; }
        set { fHp = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte nRate;
    public byte normalRate
    {
        get { return nRate; }
        set { nRate = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte rRate;
    public byte rageRate
    {
        get { return rRate; }
        set { rRate = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte jRate;
    public byte jumpRate
    {
        get { return jRate; }
        set { jRate = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat fStr;
    public float fishSTR
    {
        get { return fStr; }
        set { fStr = value; }
    }
}

#endregion ServerPrizeData

#region ServerRodData

/// <summary>
/// Rod stats keyed by rodID, all stored obscured; rodSTR is the strength at upgrade level 1 and
/// buildUpSTR the gain per further level, combined by Strength.
/// </summary>
[Serializable]
public class ServerRodData
{
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt rid;
    public uint rodID
    {
        get { return rid; }
        set { rid = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte lid;
    public byte licenseID
    {
        get { return lid; }
        set { lid = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte grd;
    public byte grade
    {
        get { return grd; }
        set { grd = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt str;
    public uint rodSTR
    {
        get { return str; }
        set { str = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt bstr;
    public uint buildUpSTR
    {
        get { return bstr; }
        set { bstr = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt aid;
    public uint trueAreaID
    {
        get { return aid; }
        set { aid = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt edr;
    public uint baseEDR
    {
        get { return edr; }
        set { edr = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt rPrice;
    public uint repairPrice
    {
        get { return rPrice; }
        set { rPrice = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt sprice;
    public uint price
    {
        get { return sprice; }
        set { sprice = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte sType;
    public byte sellType
    {
        get { return sType; }
        set { sType = value; }
    }

    public string RodName
    {
        get { return Localization.Get("rod" + rodID); }
    }

    public static uint Strength(uint id, byte ulv)
    {
        var rod = SingletonMonoBehaviour<GameManager>.Instance.GetRodDataByID(id);
        // Levels below 1 (only 0, since ulv is a byte) count as level 1, so (ulv-1) never goes
        // negative.
        if (ulv < 1) ulv = 1;
        // Strength grows linearly: rodSTR 100, buildUpSTR 5 and ulv 3 give 100 + 2*5 = 110. The
        // sum is computed as a long and cast back to uint.
        return (uint)(rod.rodSTR + (ulv-1) * rod.buildUpSTR);
    }

    public static string Name(uint id)
    {
        return Localization.Get("rod" + id);
    }

    public static string Icon(uint id)
    {
        var s = GameObjectUtil.MakeString();
        s.Append("rod");
        // The ID is appended as a decimal number, e.g. rod 12 gives sprite "rod12".
        s.Append(id);
        return s.ToString();
    }
}
#endregion ServerRodData

#region ServerLineData

/// <summary>
/// Line stats mirror the rod layout: lineDST is the distance at upgrade level 1 and buildUpDST the
/// gain per further level, combined by Distance.
/// </summary>
[Serializable]
public class ServerLineData
{
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt id;
    public uint lineID
    {
        get { return id; }
        set { id = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte lid;
    public byte licenseID
    {
        get { return lid; }
        set { lid = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte grd;
    public byte grade
    {
        get { return grd; }
        set { grd = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt dst;
    public uint lineDST
    {
        get { return dst; }
        set { dst = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt bdst;
    public uint buildUpDST
    {
        get { return bdst; }
        set { bdst = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt lten;
    public uint lineTEN
    {
        get { return lten; }
        set { lten = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt edr;
    public uint baseEDR
    {
        get { return edr; }
        set { edr = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt rPrice;
    public uint repairPrice
    {
        get { return rPrice; }
        set { rPrice = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt sPrice;
    public uint price
    {
        get { return sPrice; }
        set { sPrice = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte sType;
    public byte sellType
    {
        get { return sType; }
        set { sType = value; }
    }

    public string LineName
    {
        get { return Localization.Get("line" + lineID); }
    }

    public static uint Distance(uint id, byte ulv)
    {
        var line = SingletonMonoBehaviour<GameManager>.Instance.GetLineDataByID(id);
        if (ulv < 1) ulv = 1;
        // Same linear rule as rod strength: lineDST 50, buildUpDST 10 and ulv 4 give 50 + 3*10 =
        // 80.
        return (uint)(line.lineDST + (ulv - 1) * line.buildUpDST);
    }

    public static string Icon(uint id)
    {
        var s = GameObjectUtil.MakeString();
        s.Append("line");
        s.Append(id);
        return s.ToString();
    }

    public static string Name(uint id)
    {
        return Localization.Get("line" + id);
    }
}
#endregion ServerLineData

#region ServerLureData

/// <summary>
/// Holds only a lure's ID and license ID; name and icon come from "lure" plus the ID.
/// </summary>
[Serializable]
public class ServerLureData
{
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt id;
    public uint lureID
    {
        get { return id; }
        set { id = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte lid;
    public byte licenseID
    {
        get { return lid; }
        set { lid = value; }
    }

    public string LureName
    {
        get { return Localization.Get("lure" + lureID); }
    }

    public static string Icon(uint id)
    {
        var s = GameObjectUtil.MakeString();
        s.Append("lure");
        s.Append(id);
        return s.ToString();
    }

    public static string Name(uint id)
    {
        return Localization.Get("lure" + id);
    }
}
#endregion ServerLureData

#region ServerBaitData

[Serializable]
public class ServerBaitData
{
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt bid;
    public uint baitID
    {
        get { return bid; }
        set { bid = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte star;
    public byte baitStar
    {
        get { return star; }
        set { star = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt aid;
    public uint useAreaID
    {
        get { return aid; }
        set { aid = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat brate;
    public float bigFishAppearRate
    {
        get { return brate; }
        set { brate = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat rrate;
    public float rareFishAppearRate
    {
        get { return rrate; }
        set { rrate = value; }
    }

    /// <summary>
    /// Unlike the stats above, these counts, the making time and the icon ID are plain public
    /// fields with no obscured storage.
    /// </summary>
    public uint flourCount;
    public uint fishmealCount;
    public uint makingTime;
    public byte iconID;

    public string BaitName
    {
        get { return Localization.Get("bait" + baitID); }
    }

    public float[] Options
    {
        get
        {
            // A new two-element array is built on every read, big-fish rate first and rare-fish
            // rate second.
            return new float[] { bigFishAppearRate, rareFishAppearRate };
        }
    }

    public static string BaitNameByID(uint id)
    {
        return Localization.Get("bait" + id);
    }

    //단위 초로 변환해서 출력
    public uint BaitMakeSec
    {
        get
        {
            // makingTime is multiplied by 60, e.g. 5 becomes 300; a value above uint.MaxValue / 60
            // wraps around under unchecked arithmetic.
            return makingTime * 60;
        }
    }
}
#endregion ServerBaitData

#region ServerFishmealData

[Serializable]
public class ServerFishmealData
{
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt id;
    public uint fishmealID
    {
        get { return id; }
        set { id = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt aid;
    public uint areaID
    {
        get { return aid; }
        set { aid = value; }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte ucount;
    public byte upgradeCount
    {
        get { return ucount; }
        set { ucount = value; }
    }

    //Client Relative
    public static string GetFishmealName(uint id)
    {
        // Name keys use "fishmeal" plus the ID, e.g. 4 reads "fishmeal4".
        return Localization.Get("fishmeal" + id);
    }

    public static string Icon(uint id)
    {
        var s = GameObjectUtil.MakeString();
        s.Append("fishboon");
        // The icon prefix differs from the name key: fishmeal 4 uses sprite "fishboon4".
        s.Append(id);
        return s.ToString();
    }
}
#endregion ServerFishmealData
