using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Experimental.PlayerLoop;

[System.Serializable]
public class CollectDataList
{
	public List<CollectQuestData> questData;
	public List<CollectRewardData> rewardData;
}
