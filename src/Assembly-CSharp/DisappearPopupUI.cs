using System.Collections;
using UnityEngine;

/// Popup that plays its disappear tween on Back and closes when it ends (OnDisappearEnd).
public class DisappearPopupUI : PopupUI
{
	public UITweener disappearTween;	// none: closes the next frame

	Coroutine disappear;

	public override void Back()
	{
		if (disappear != null || cachedGameObject.activeInHierarchy == false) return;
		disappear = StartCoroutine(Disappear());
	}

	IEnumerator Disappear()
	{
		if (disappearTween != null)
		{
			disappearTween.ResetToBeginning();
			disappearTween.PlayForward();
			while (disappearTween.enabled) yield return null;
		}
		else
		{
			yield return null;
		}
		disappear = null;
		OnDisappearEnd();
	}

	public void OnDisappearEnd()
	{
		if (disappear != null)
		{
			StopCoroutine(disappear);
			disappear = null;
		}
		base.Back();
	}
}
