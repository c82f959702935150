// Daily quest IDs as the server numbers them (QuestInfo.dailyQuest[id - 1])
public enum DAILYQUEST
{
	USEBAIT = 6,
}
