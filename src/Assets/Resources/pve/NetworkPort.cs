// Ports and packet numbers of the fishing result's requests.
public enum NetworkPort
{
	USER = 11004,
	QUEST = 11005,
}

public enum NetworkCommand
{
	HANDLEFISH = 1402,			// sell (processType 1) or keep in the aquarium (2) the caught fish
	EXPANDFISHTANK = 1409,		// = IGG_GOODS_REQUEST.TcpIGG_FISHTANK_EXPAND_REQ
	DAILYQUEST_DONE = 1503,		// NetworkManager.SendDailyQuestDone
	HIDDENQUEST_DONE = 1505,	// BossResult
}
