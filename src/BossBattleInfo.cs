using System;

/// 길드 보스 정보 (BossBattleInfoList.boss_list)
[Serializable]
public class BossBattleInfo
{
	/// <summary>
	/// Fields are serialized by name, so keep names and types as the data uses them.
	/// </summary>
	public long bossIDX;
	public uint areaID;
	public uint fishID;
	public uint fishHP;
	public uint fishHPMax;
	public string userName;		// 발견자
	public byte battleEnd;		// Boss.Battle
	public long battleEndTime;
	public long battleUserEnd;	// 다른 유저가 전투중인 시간
	public uint amount;			// 보상
	public long rewardENDTime;
}
