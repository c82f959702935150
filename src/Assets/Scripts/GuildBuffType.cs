/// 길드 버프 종류 (GuildBuffInfo.bType, Guild.buffNames 인덱스)
public enum GuildBuffType
{
	Grade = 0,
	Fishery = 1,
	Gotcha = 2,
	GoldBuff = 3,
	ExpBuff = 4,
}
