using System;

/// 길드 가챠 아이템
[Serializable]
public class GuildGotchaItem
{
	public byte sortID;
	public uint itemID;
	public uint itemCount;
	public uint randCount;	// 추가 랜덤 수량
	public float itemRatio;
}
