/*
 * One day's cell in the attendance list, with a localized day label. Enabling restores its colours
 * and hides the collected mark, while disabling dims them and plays the mark's tween.
 */
using UnityEngine;

public class AttendanceListItem : MonoBehaviour
{
    public UILabel amount;
    public UISprite icon;
    public WidgetColor titleColor;
    public UIPlayTween getMark;
    public WidgetColor frameColor;
    public UILabel txtDay;

    public bool Enable
    {
        set
        {
            titleColor.SetEnable(value);
            frameColor.SetEnable(value);
            if (value)
                getMark.gameObject.SetActive(false);
            else
                getMark.Play(true);
        }
    }

    public void SetDay(int day)
    {
        txtDay.text = string.Format(Localization.Get("daycount"), day);
    }
}
