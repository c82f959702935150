// AquaFishData.getBonus: how many of the two feeding bonuses were taken
public enum BonusState
{
	NoBonus = 0,
}
