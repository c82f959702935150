// Unity layers: 0 default, 12 popups.
public enum UILayer
{
	DEFAULT = 0,
	POPUP = 12,
}
