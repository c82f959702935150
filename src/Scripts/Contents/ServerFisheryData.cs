/*
 * Fishery subarea record whose values are held in obscured fields behind plain properties. Subarea
 * IDs encode their area in the hundreds digit, so 203 is the third subarea of area 2. Static
 * helpers find the next subarea through GameManager, and Difficult compares the user's strength
 * against the subarea's standards.
 */
using JsonFx.Json;
using UnityEngine;

[System.Serializable]
public class ServerFisheryData
{
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt aid;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte frmrow;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte frmcol;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredLong otime;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredByte psid;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt pamt;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt sstr;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt shp;

	public uint areaID { get { return aid; } set { aid = value; } }
	public byte baitFrameRow { get { return frmrow; } set { frmrow = value; } }
	public byte baitFrameCol { get { return frmcol; } set { frmcol = value; } }
	public long openTime { get { return otime; } set { otime = value; } }
	public byte paySortID { get { return psid; } set { psid = value; } }
	public uint payAmount { get { return pamt; } set { pamt = value; } }
	public uint standardSTR { get { return sstr; } set { sstr = value; } }
	public uint standardHP { get { return shp; } set { shp = value; } }
	public string areaName { get { return Localization.Get("area" + areaID); } }

	public static string GetSubAreaName(uint said)
    {
		return Localization.Get("area" + said);
    }
	
	/// <summary>
	/// First tries the next ID in the same area, then the first subarea of the next area. For
	/// example, 103 tries 104 and then 201. Returns 0 when neither exists.
	/// </summary>
	public static uint GetNextSubAreaNum(uint said)
    {
		uint nextAreaID = said + 1;
		ServerFisheryData nextSAD = SingletonMonoBehaviour<GameManager>.Instance.GetSubAreaDataByID(nextAreaID);
		if (nextSAD != null)
			return nextSAD.areaID;

		nextAreaID = (said / 100 + 1) * 100 + 1;
		nextSAD = SingletonMonoBehaviour<GameManager>.Instance.GetSubAreaDataByID(nextAreaID);
		if (nextSAD != null)
			return nextSAD.areaID;

		return 0;
    }

	/// <summary>
	/// Returns 2 when the user's strength is at or below standardSTR. Otherwise it divides
	/// standardHP by the surplus strength. With HP 3000 and STR 100, strength 120 gives 150, which
	/// is 0. Strength 110 gives 300, which is 1. Lower surpluses give 2.
	/// </summary>
	public int Difficult
    {
		get
        {
			if (Singleton<UserData>.Instance.Strength <= standardSTR)
				return 2;
			uint diff = (standardHP / (Singleton<UserData>.Instance.Strength - standardSTR));

			if (diff <= 150)
				return 0;
			else if (diff <= 300)
				return 1;
			else
				return 2;
        }
    }
}
