using System;

// The server's answer to the end of a fishing (Battle.OnFishingResult)
[Serializable]
public class FishingResultInfo
{
	public ulong userGold;
	public ulong userJewel;
	public ushort energy;
	public long energyTime;
	public byte userLV;
	public ulong userEXP;
	public ulong userNextEXP;
	public uint openAreaID;
	public long openAreaTime;
	public uint tutorialQuestID;
	public byte tutorialQuestState;
	public uint mainQuestID;
	public byte mainQuestCount;
	public byte mainQuestState;
	public byte autoCount;
	public byte rewardFishbook;	// 1: a fish book reward waits
	public long invenIDX;
	public byte rewardSortID;
	public int rewardItemID;
	public uint rewardAmount;
	public FishingRankInfo bestRecord;
	public int fishInTankCount;
}
