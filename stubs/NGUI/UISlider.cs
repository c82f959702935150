// Replaces NGUI's UISlider: a progress bar the player drags; the thumb follows the touch along the foreground's width (left to right).
using UnityEngine;

public class UISlider : UIProgressBar
{
	Vector3 mPressPos;
	float mPressValue;

	void OnPress(bool pressed)
	{
		if (pressed)
		{
			mPressPos = Input.mousePosition;
			mPressValue = value;
		}
		else if (foregroundWidget != null && foregroundWidget.width > 0)
			value = mPressValue + (Input.mousePosition.x - mPressPos.x) / foregroundWidget.width;
	}
}
