using System;

// The best record of a fishing spot (FishingResultInfo.bestRecord)
[Serializable]
public class FishingRankInfo
{
	public string userName;
	public float bestWeight;
	public byte socialType;
	public string socialIDX;
	public byte profileType;
	public int profileID;
}
