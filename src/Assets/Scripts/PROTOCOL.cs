// Port and packet numbers that calls pass as plain ints (the same requests are sent elsewhere as literals).
public static class PROTOCOL
{
	public const int AUTH = 11007;							// store port: receipt checks
	public const int QUEST_FIBER_UPGRADE_REQ = 1312;		// 11003
	public const int AQUA_DUMP_ALL_REQ = 11004;				// the port of 1403 (MaxFishDumpPopup: 11004, 1403)
	public const int AQUARIUM_TO_PVP_FISHTANK_REQ = 1404;	// 11004 (PvPFishTankFishListItem)
	public const int AQUARIUM_GROW_BOOST_REQ = 1406;		// 11004
	public const int AQUARIUM_GROW_GETGIFT_REQ = 1407;		// 11004
	public const int PVP_DUMPPLAYERFISHTANK_REQ = 9107;		// 9100
}

// Packet numbers of the receipt checks (port PROTOCOL.AUTH).
public static class Protocols
{
	public const int Req_Auth_CheckReceipt = 1703;
	public const int Req_Auth_CheckOneStoreReceipt = 1704;
}
