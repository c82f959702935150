/*
 * Formats one chat message for a broadcast line and appends how long ago it was sent, in the
 * largest whole unit.
 */
using System;
using UnityEngine;

public class BroadcastChat : MonoBehaviour
{
    public UILabel msgLb;

    public void Init(ChatMsg cm)
    {
        TimeSpan ts = UtcTime.GetAgoTimeSpan(cm.time);
        string timelabel = string.Empty;
        // Uses the first non-zero component only, checked from days down to minutes. For example,
        // 1 day 5 hours shows 1 with the "day" key, and 0 days 3 hours 40 minutes shows 3 with
        // "hours". Anything under a minute shows "closetime".
        if (ts.Days > 0)
        {
            timelabel = ts.Days + Localization.Get("day");
        }
        else if (ts.Hours > 0)
        {
            timelabel = ts.Hours + Localization.Get("hours");
        }
        else if (ts.Minutes > 0)
        {
            timelabel = ts.Minutes + Localization.Get("min");
        }
        else
        {
            timelabel = Localization.Get("closetime");
        }

        msgLb.text = string.Format(Localization.Get("broadfield"), cm.message, timelabel);
    }
}
