/*
 * Keeps at most one pending callback per timer id. Each SetTimer starts a coroutine on this
 * singleton that checks the UTC millisecond clock once per frame and calls onExpire once the end
 * time is reached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TimerManager : SingletonMonoBehaviour<TimerManager>
{
    public enum TimerIDs
    {
        MemberShip,
    }

    private Dictionary<TimerManager.TimerIDs, IEnumerator> timers = new Dictionary<TimerManager.TimerIDs, IEnumerator>();

    public void SetTimer(TimerIDs id, long endtime, Action onExpire)
    {
        // Setting an id that is already running stops the old coroutine, so only the newest
        // callback can fire.
        if (timers.ContainsKey(id)) {
            StopCoroutine(timers[id]);
        }

        IEnumerator t = Timer(id, endtime, onExpire);
        timers[id] = t;
        StartCoroutine(t);
    }

    private IEnumerator Timer(TimerManager.TimerIDs id, long endtime, Action onExpire)
    {
        // The do-while always waits at least one frame, even when endtime is already past.
        do
        {
            yield return null;
        } while (endtime > UtcTime.NowMillis);
        if (onExpire != null) onExpire();
    }
}
