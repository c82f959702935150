// "ret" of the guild upgrade (9219).
public enum API_ERRCODE
{
	OK = 1,
	NOT_USABLE = 2,
	DEFICIT = 3,
}

// Daily quest ids ("questID" of 1503; 1..15, Quest.DailyQuestCondition).
public enum QuestID
{
	GUILD_UPGRADE = 11,
}
