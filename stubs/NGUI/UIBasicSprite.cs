// Replaces NGUI's UIBasicSprite: fill amount (0..1) and gradient colours, held as set; `current` is never set (nothing wires onFillChange).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public static UIBasicSprite current;

	[SerializeField] float mFillAmount = 1f;
	public bool applyGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}
