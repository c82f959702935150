// Buttons of a PopupComponent: OK alone, yes/no, or yes/no with a price.
public enum PopupType
{
	OK = 0,
	YES_NO = 1,
	YESNO = YES_NO,
	CURRENCY = 2,
}
