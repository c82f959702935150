// Kinds of goods and items (the server's sortID). PopupComponent.currencyicon is indexed by it (0..8);
// "sortid" + number is the localization key of the name (sortid7 recipe, sortid11..14 rod/line/lure/bait, sortid20 fiber, sortid24 flour).
public enum SortID
{
	NO_ITEM = 0,
	GOLD = 1,
	JEWEL = 2,
	ENERGY = 3,
	EXP = 4,
	NORMAL_GOTCHA = 5,
	LUXURY_GOTCHA = 6,
	RECIPE = 7,
	GUILD_COIN = 8,
	ROD = 11,
	LINE = 12,
	LURE = 13,
	BAIT = 14,
	FIBER = 20,
	OPTIONCHG = 21,
	OPTIONCNT = 22,
	OPTIONUNDO = 23,
	FLOUR = 24,
	FISHMEAL = 25,
}
