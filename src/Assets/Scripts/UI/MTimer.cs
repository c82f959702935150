/*
 * Counts down to an end time in UtcTime milliseconds and writes the time left to a label.
 * StartTimer picks a format and a display delegate from the display type, then starts a
 * System.Timers.Timer whose Elapsed handler only sets bTick. LateUpdate sees the flag and calls
 * SetTimerLabel, which may swap the format at a seconds threshold and calls the expire callback
 * once the end has passed. With destroyOnDisabled set, disabling drops the timer and enabling
 * restarts it with the saved settings.
 */
using System;
using System.Timers;
using UnityEngine;

public class MTimer : CachedMonoBehaviour {
	public UILabel timerLabel;
	/// <summary>
	/// Shown on re-enable when the end time passed while the object was disabled.
	/// </summary>
	public string initialString {
		private get; set;
	}
    public bool destroyOnDisabled;
	public string TimerLabel{
		set { 
			if(timerLabel == null) 
			{ 
				return;
			}
			timerLabel.text = value;
		}
	}
    private Timer timer;
	private long expireMSec;
	public static string threeFormat = "{0:d2}:{1:d2}:{2:d2}";
	public static string twoFormat = "{0:d2}:{1:d2}";
	public static string oneFormat = "{0:d2}";
	private string m_format;
	private Action expired;
	private Action onChange;
	private bool stopOnDisable;
	private Timer_Display_Type displaytype;
    private float _elapsed = 1000f;
	private delegate void onDisplay(TimeSpan ts);
	private onDisplay OnDisplay;

	/// <summary>
	/// Elapsed fires on a thread-pool thread, so it only sets this flag, and the label is updated
	/// from LateUpdate on the main thread.
	/// </summary>
	bool bTick;
    private int remainSec;
    private string remainFormat;
    private bool remainSecSet;
	public void StopTimer(){
		bTick = false;
		DestroyTimer();
	}

    /// <summary>
    /// Arms a one-time switch: once the time left is sec seconds or less, SetTimerLabel swaps in
    /// format and calls onchange. The FREE display ignores this because it does not use m_format.
    /// </summary>
    public void SetRemainFormat(int sec,string format, Action onchange = null)
    {
        remainSecSet = true;
        remainFormat = format;
        remainSec = sec;
        onChange = onchange;
    }
    public void StartTimer(long endMillisec,Action expireEvent = null,Timer_Display_Type dtype = Timer_Display_Type.SEC,string format = null,float elapsed = 1000)
    {
        // An end time already passed calls expireEvent immediately and leaves any running timer
        // and the label unchanged.
        if (UtcTime.NowMillis > endMillisec)
        {
            if(expireEvent != null)
            {
                expireEvent();
            }
            return;
        }

        DestroyTimer();

        // For FREE, the format is chosen from the current time left, so 1h05m gives threeFormat.
        if (format == null)
        {
            if(dtype == Timer_Display_Type.HOUR_MIN_SEC || dtype == Timer_Display_Type.DAY_HOUR_MIN)
            {
                format = threeFormat;
            }else if (dtype == Timer_Display_Type.MIN_SEC || dtype == Timer_Display_Type.HOUR_MIN)
            {
                format = twoFormat;
            }else if(dtype == Timer_Display_Type.SEC)
            {
                format = oneFormat;
            }
            else if(dtype == Timer_Display_Type.FREE)
            {
                TimeSpan ts = UtcTime.GetRemainTimeSpan(endMillisec);
                if(ts.Hours > 0)
                {
                    format = threeFormat;
                }else if(ts.Minutes > 0)
                {
                    format = twoFormat;
                }
                else
                {
                    format = oneFormat;
                }

            }

        }

		expireMSec = endMillisec;
		displaytype = dtype;
		m_format = format;
   
        _elapsed = elapsed;

        expired = expireEvent;

		bTick = false;

		// MIN_SEC folds hours into minutes, so 1h05m30s shows 65:30. SEC folds minutes into
		// seconds, so 2m05s shows 125. Both drop days.
		if(dtype == Timer_Display_Type.HOUR_MIN_SEC) {
			OnDisplay = delegate(TimeSpan ts) {
				TimerLabel = string.Format(m_format,ts.Hours,ts.Minutes,ts.Seconds);
			};
		}else if(dtype == Timer_Display_Type.MIN_SEC) {
			OnDisplay = delegate(TimeSpan ts){
				TimerLabel = string.Format(m_format,ts.Hours * 60 + ts.Minutes,ts.Seconds);
			};
		}
		else if(dtype == Timer_Display_Type.SEC) {
			OnDisplay = delegate(TimeSpan ts){
                TimerLabel = string.Format(m_format, ts.Minutes * 60 + ts.Seconds);
			};
        } else if (dtype == Timer_Display_Type.FREE)
        {
            OnDisplay = delegate (TimeSpan ts)
            {
                if (ts.Hours > 0)
                {
                    TimerLabel = string.Format(threeFormat, ts.Hours, ts.Minutes, ts.Seconds);
                }
                else if(ts.Minutes > 0)
                {
                    TimerLabel = string.Format(twoFormat, ts.Minutes, ts.Seconds);
                }
                else
                {
                    TimerLabel = string.Format(oneFormat, ts.Seconds);
                }
            };
        } else if(dtype == Timer_Display_Type.DAY_HOUR_MIN) {
			OnDisplay = delegate(TimeSpan ts){
				TimerLabel = string.Format(m_format,ts.Days,ts.Hours,ts.Minutes);
			};
		}else if (dtype == Timer_Display_Type.HOUR_MIN)
        {
            OnDisplay = delegate (TimeSpan ts) {
                TimerLabel = string.Format(m_format, ts.Hours, ts.Minutes);
            };
        }
		timer = new System.Timers.Timer(elapsed);
		timer.Elapsed += delegate(object sender, ElapsedEventArgs e) {
			bTick = true;
		};
		timer.Start();

		// Draws the label at once instead of waiting one interval for the first tick.
		SetTimerLabel();
	}

    void SetTimerLabel(){
		TimeSpan ts = UtcTime.GetRemainTimeSpan(expireMSec);

        if (remainSecSet)
        {
            // Counts total seconds left including days, so 1 day 0:00:10 gives 86410.
            if ((long)ts.Days * 24 * 60 * 60 + ts.Hours * 60 * 60 + ts.Minutes * 60 + ts.Seconds <= remainSec)
            {
                remainSecSet = false;
                m_format = remainFormat;
                if(onChange != null)
                {
                    onChange();
                }
            }
        }
        OnDisplay(ts);

        // The callback runs only while a timer object exists. The timer is stopped here but not
        // nulled.
        if (expireMSec < UtcTime.NowMillis)
        {
            if (timer != null) { 
                timer.Stop();
                if (expired != null) {
				    expired();
			    }
            }
		}
	}

	/// <summary>
	/// Days are ignored, so 1 day 0:30 left returns 30.
	/// </summary>
	public int GetRemainMinutes() {
		TimeSpan ts = UtcTime.GetRemainTimeSpan(expireMSec);
		return ts.Hours * 60 + ts.Minutes;
	}

    /// <summary>
    /// Hours are ignored, so 1h00m05s returns 5.
    /// </summary>
    public int GetRemainSec()
    {
        TimeSpan ts = UtcTime.GetRemainTimeSpan(expireMSec);
        return ts.Minutes * 60 + ts.Seconds;
    }

	void LateUpdate(){
		if(bTick) {
			bTick = false;
			SetTimerLabel();
		}
	}

	/// <summary>
	/// Restores a timer dropped by OnDisable, restarting with the saved end, callback, type, format
	/// and interval.
	/// </summary>
	void OnEnable(){
		if(stopOnDisable){
			stopOnDisable = false;
			if(expireMSec < UtcTime.NowMillis){
				TimerLabel = initialString;
            }
            else
            {
				StartTimer(expireMSec,expired,displaytype, m_format,_elapsed);
			}
		}
	}

	void OnDisable(){
        if (destroyOnDisabled)
        {
            stopOnDisable = true;
            DestroyTimer();
        }
	}

	void DestroyTimer(){
		if(timer != null){
			timer.Stop();
			timer.Dispose();
			timer = null;
		}
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
        DestroyTimer();
    }
}
