// "ret" of taking an item from the mail (1601): 1 taken, 2 letter gone, 3 already taken, 4 energy full, 5 inventory full.
public enum RET_CODE
{
	OTHER_RESULT = 1,
	NOT_ENOUGH_JEWEL = 2,
	NOT_ENOUGH_GOLD = 3,
	NOT_ENOUGH_ENERGY = 4,
	INVENTORY_IS_FULL = 5,
}
