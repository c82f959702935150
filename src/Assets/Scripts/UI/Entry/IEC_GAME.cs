// Ports (IEC_GAME), packet numbers (IGG_*) and "ret" values of the bait and goods requests.
public enum IEC_GAME
{
	TcpIEC_USER_REQUEST = 11002,	// fishing port, where bait making (1206) is
	TcpIEC_GOODS_REQUEST = 11004,	// aquarium port
}

public enum IGG_USER_REQUEST
{
	TcpIGG_BAIT_USE_REQ = 1205,
	TcpIGG_COMPLETEMAKINGBAIT_REQ = 1207,
	TcpIGG_RECEIVE_BAIT_REQ = 1208,
}

public enum IGG_GOODS_REQUEST
{
	TcpIGG_FISHTANK_EXPAND_REQ = 1409,	// = NetworkCommand.EXPANDFISHTANK
}

public enum IGG_RESULT_VALUE
{
	TcpIGG_RESULT_LOGIC_Success = 1,
	TcpIGG_RESULT_LOGIC_Failed_AlreadyByeMaxCount = 2,
	TcpIGG_RESULT_LOGIC_Failed_NotEnoughUserCurrency = 3,
	TcpIGG_RESULT_LOGIC_Failed_AlreadyComplete = 4,
	TcpIGG_RESULT_LOGIC_Failed_NotCompleteYet = 5,
	TcpIGG_RESULT_LOGIC_Failed_NotCompleteMaking = 6,
	TcpIGG_RESULT_LOGIC_Failed_NotExistMakingBait = 7,
	TcpIGG_RESULT_LOGIC_Failed_BaitUsedTimesExceeded = 8,
	TcpIGG_RESULT_LOGIC_Failed_NotMyItemIndex = 9,
	TcpIGG_RESULT_LOGIC_Failed_NotUsableArea = 10,
	TcpIGG_RESULT_LOGIC_Failed_LowVersion_for_Shop = 91,
}
