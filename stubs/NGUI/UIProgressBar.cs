// Replaces NGUI's UIProgressBar: value in 0..1 shown as its foreground's fill, onChange when it changes (UIProgressBar.current set meanwhile).
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public Transform thumb;
	[SerializeField] float mValue = 1f;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public float value { get { return mValue; } set { Set(value, true); } }

	public void Set(float value, bool notify)
	{
		value = Mathf.Clamp01(value);
		if (value == mValue) return;
		mValue = value;
		UIBasicSprite fg = foregroundWidget as UIBasicSprite;
		if (fg != null) fg.fillAmount = value;
		if (notify) EventDelegate.Execute(onChange, ref current, this);
	}
}
