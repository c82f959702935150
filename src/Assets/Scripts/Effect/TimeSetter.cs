/*
 * Tweens the global game speed: each tweener update sets Time.timeScale by linear interpolation
 * between from and to, and the start and end setters copy the current time scale into those ends.
 * The Inspector limits both ends to 0..1.
 */
using UnityEngine;

public class TimeSetter : UITweener
{
    [Range(0f, 1f)]
    public float from = 1;
    [Range(0f, 1f)]
    public float to = 1;

    //==============================================================
    public float value
    {
        get
        {
            return Time.timeScale;
        }
        set
        {
            Time.timeScale = value;
        }
    }
    //==============================================================
    //==============================================================
    protected override void OnUpdate(float factor, bool isFinished)
    {
        // For example, from 1, to 0.2 and factor 0.5 give a time scale of 0.6.
        value = Mathf.Lerp(from, to, factor);
    }
    //==============================================================
    public override void SetStartToCurrentValue()
    {
        from = value;
    }
    //==============================================================
    public override void SetEndToCurrentValue()
    {
        to = value;
    }
}
