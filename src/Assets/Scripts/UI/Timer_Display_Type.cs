// How MTimer shows the remaining time.
public enum Timer_Display_Type
{
	SEC,
	MIN_SEC,
	HOUR_MIN_SEC,
	HOUR_MIN,
	DAY_HOUR_MIN,
	FREE,
}
