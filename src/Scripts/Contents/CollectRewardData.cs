using System;

// The reward of one step (1 to 5 stars) of a collection quest (CollectDataList.rewardData)
[Serializable]
public class CollectRewardData
{
	public uint questID;
	public byte rewardStep;
	public byte rewardSortID;
	public uint rewardItemID;
	public uint rewardAmount;
}
