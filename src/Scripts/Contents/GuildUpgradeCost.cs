using System;

/// 길드 업그레이드, 길드코인 교환 비용 (GuildInfo.upgrade_cost)
[Serializable]
public class GuildUpgradeCost
{
	public byte sortID;		// 1: 골드, 2: 보석
	public uint useAmount;
	public uint realValue;	// 얻는 경험치
	public uint getGuildCoin;
}
