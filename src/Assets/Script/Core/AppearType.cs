// FishAttribute.appearID: 0 normal, 1 rare, 2 wild, 3 and 4 prizes (can, chest).
public enum AppearType
{
	NORMAL = 0,
	RARE = 1,
	WILD = 2,
	CAN = 3,
	CHEST = 4,
	/// <summary>
	/// BOSS is not a Prize, and SetServerData leaves boss stats untouched.
	/// </summary>
	BOSS = 5,
}
