// The final jump of a caught fish (FishScaler.finalJumpCase); indexes BattleCeremony.finalJumpScale
public enum FinalJumpCase
{
	f1,
	f2,
	f3,
	f4,
	a1,
	a2,
	b1,
	b2,
}
