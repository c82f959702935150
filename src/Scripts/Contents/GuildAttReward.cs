using System;

/// 길드 출석 보상 (GuildInfo.guild_att_reward_list)
[Serializable]
public class GuildAttReward
{
	public uint attCount;
	public byte sortID;
	public uint getAmount;
}
