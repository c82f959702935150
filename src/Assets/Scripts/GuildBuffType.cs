/// 길드 버프 종류 (GuildBuffInfo.bType, Guild.buffNames 인덱스)
public enum GuildBuffType
{
	Fishery = 1,
	GoldBuff = 3,
	ExpBuff = 4,
}
