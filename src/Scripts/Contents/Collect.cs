/*
 * Groups collection quest entries and their reward entries, filled from server JSON by
 * GameManager.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[System.Serializable]
public class CollectDataList
{
	public List<CollectQuestData> questData;
	public List<CollectRewardData> rewardData;
}
