// Daily quest IDs as the server numbers them (QuestInfo.dailyQuest[id - 1])
public enum QuestType
{
	PVP = 7,
}
