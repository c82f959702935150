/*
 * Membership row showing a day/hour/minute countdown to the end time and the per-day jewel count
 * (plus energy, when that label exists) multiplied by the remaining days.
 */
using UnityEngine;

public class MembershipListItem : ListItem
{
	public MTimer remainPeriodTimer;
	public UILabel txtRemainJewel;
	public UILabel txtRemainEnergy;

	public void SetMembershipInfo(long end_time, int jewel_count, int energy_count = 0)
	{
		remainPeriodTimer.TimerLabel = "-";
		remainPeriodTimer.StartTimer(end_time, null, Timer_Display_Type.DAY_HOUR_MIN, Localization.Get("membershipremainformat"));
		System.TimeSpan ts = UtcTime.GetRemainTimeSpan(end_time);
		// ts.Days counts whole days only, so 2 days 5 hours left with 10 jewels reads "10 X 2"
		// followed by the localized day word.
		txtRemainJewel.text = string.Format("{0} X {1} " + Localization.Get("day"), jewel_count, ts.Days);

		if (txtRemainEnergy != null)
		{
			txtRemainEnergy.text = string.Format("{0} X {1} " + Localization.Get("day"), energy_count, ts.Days);
		}
	}
}
