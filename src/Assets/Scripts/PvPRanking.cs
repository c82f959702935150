using System;

// One line of the PvP ranking (PvP.PvPRankInfo.rank_list, read with JsonUtility)
[Serializable]
public class PvPRanking
{
	public string userName;
	public int userLV;
	public string countryCode;
	public uint pvpPoint;
	public string socialIDX;
	public byte socialType;
	public byte profileType;
	public int pictureID;
	public byte licenseID;
}
