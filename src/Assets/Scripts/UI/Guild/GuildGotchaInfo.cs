/*
 * Guild gacha data: buff level, price and item list. The list starts empty.
 */
using System;
using System.Collections.Generic;

/// 길드 가챠 정보 (9236)
[Serializable]
public class GuildGotchaInfo
{
	public uint buff_lv;
	public uint gachaPrice;
	public List<GuildGotchaItem> item_list = new List<GuildGotchaItem>();
}
