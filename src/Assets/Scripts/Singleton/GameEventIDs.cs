// The server's eventID of a game event.
public enum GameEventIDs
{
	LevelUp = 1,
	RelaySpend = 2,
	AccumSpend = 3,
	Connect = 4,
	UseEnergy = 5,
	EventFish = 6,
	WordFish = 7,
	NewUser = 8,
	PvP = 9,
}
