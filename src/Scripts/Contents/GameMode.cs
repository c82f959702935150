// GameManager.gameMode. Normal fishing is entered as PVE and checked as NORMAL or VILLAGE: one mode.
public enum GameMode
{
	PVE = 0,
	NORMAL = PVE,
	VILLAGE = PVE,
	PVP,
	CONTEST,
	GUILD,
	BOSS,
	TUTORIAL,
}
