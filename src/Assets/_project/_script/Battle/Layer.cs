// Unity layers of the result screens: 5 UI, 12 popups over them (BattleUI sets the same numbers).
public enum Layer
{
	UI = 5,
	POPUP = 12,
	Popup = POPUP,
}
