// A hooked fish's state; indexes FishData.serverData (onCrazy, onRage, onNormal, onJump, onStun).
public enum FishBattleState
{
	/// <summary>
	/// These values are array indices into FishData.serverData, so keep them 0 to 4 and in this
	/// order.
	/// </summary>
	CRAZY = 0,
	RAGE = 1,
	NORMAL = 2,
	JUMP = 3,
	STUN = 4,
}
