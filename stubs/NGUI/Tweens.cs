// Replaces NGUI's TweenPosition, TweenScale, TweenRotation, TweenAlpha, TweenColor and TweenFill: each moves one value of its object from `from` to `to`.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void OnUpdate(float f, bool isFinished) { cachedTransform.localPosition = Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	protected override void OnUpdate(float f, bool isFinished) { cachedTransform.localScale = Vector3.Lerp(from, to, f); }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void OnUpdate(float f, bool isFinished) { cachedTransform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, f)); }
}

// Fades the widget or panel on its object.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	protected override void OnUpdate(float f, bool isFinished)
	{
		UIRect r = GetComponent<UIRect>();
		if (r != null) r.alpha = Mathf.Lerp(from, to, f);
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	protected override void OnUpdate(float f, bool isFinished)
	{
		// Only a UIWidget's colour is set in this stub; NGUI's TweenColor also tints a Light, a
		// SpriteRenderer or a renderer's material.
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = Color.Lerp(from, to, f);
	}
}

public class TweenFill : UITweener
{
	public float from = 1f;
	public float to = 1f;
	protected override void OnUpdate(float f, bool isFinished)
	{
		UIBasicSprite s = GetComponent<UIBasicSprite>();
		if (s != null) s.fillAmount = Mathf.Lerp(from, to, f);
	}
}
