/// 길드 보스
public static class Boss
{
	// BossBattleInfo.battleEnd
	public enum Battle : byte
	{
		BATTLE_END = 1,
	}
}
