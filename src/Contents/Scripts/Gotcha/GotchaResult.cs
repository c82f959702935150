/*
 * The answer to gacha, purchase and mail claims. Most currency fields are totals that callers
 * assign directly.
 */
using System;

/// 가챠, 구매, 우편 수령 결과
[Serializable]
public class GotchaResult
{
	public int ret;

	/// <summary>
	/// JsonUtility reads sortID as the SortID number.
	/// </summary>
	public SortID sortID;
	public uint itemID;
	public uint itemAmount;
	public long invenIDX;
	public byte option1ID;
	public float option1Value;
	public byte option2ID;
	public float option2Value;
	public byte option3ID;
	public float option3Value;

	/// <summary>
	/// These are the user's new totals, not amounts gained.
	/// </summary>
	public ulong userGold;
	public ulong userJewel;
	public ushort energy;
	public long energyTime;
	public uint guildCoin;
	public ulong userEXP;
	public ulong userNextEXP;

	public long normalCooltime;
	public long luxuryCooltime;
	public long adCooltime;
	public int bonusGage;
	public uint bonusGold;
}
