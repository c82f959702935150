using System;

/// 길드 보스 전투 참여자 결과 (BossResultList.list)
[Serializable]
public class BossResultInfo
{
	public string userName;
	public uint damage;
	/// <summary>
	/// A battleEnd of 1 counts toward the rank offset in BossResultWrapContent.Init.
	/// </summary>
	public byte battleEnd;
	public uint amount;
}
