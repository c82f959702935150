// Replaces NGUI's UIBasicSprite: fill amount (with onFillChange delegates, `current` set while they run) and gradient colours.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public static UIBasicSprite current;

	[SerializeField] float mFillAmount = 1f;
	public bool applyGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
	public List<EventDelegate> onFillChange = new List<EventDelegate>();

	public float fillAmount
	{
		get { return mFillAmount; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mFillAmount) return;
			mFillAmount = v;
			UIBasicSprite prev = current;
			current = this;
			EventDelegate.Execute(onFillChange);
			current = prev;
		}
	}
}
