// Replaces NGUI's UIPlayTween: plays the tweens of tweenTarget (and its children if includeChildren) whose tweenGroup matches, calling onFinished (UIPlayTween.current set) when all have finished.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public static UIPlayTween current;

	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public bool includeChildren = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int mActive;

	// The direction of the last Play (true: forward).
	public bool nowDirection { get; private set; }

	List<UITweener> Tweens()
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		List<UITweener> list = new List<UITweener>();
		foreach (UITweener tw in includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>())
			if (tw.tweenGroup == tweenGroup) list.Add(tw);
		return list;
	}

	// The target is activated first; with no tween to play, onFinished runs on the next frame.
	public void Play(bool forward = true)
	{
		nowDirection = forward;
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeSelf) go.SetActive(true);
		List<UITweener> tweens = Tweens();
		mActive = tweens.Count;
		if (mActive == 0) { EngineLoop.Post(() => { if (this != null) Finish(); }); return; }
		foreach (UITweener tw in tweens)
		{
			tw.Play(forward);
			tw.onDone = OnTweenDone;
		}
	}

	void OnTweenDone()
	{
		if (--mActive == 0) Finish();
	}

	void Finish()
	{
		UIPlayTween prev = current;
		current = this;
		EventDelegate.Execute(onFinished);
		current = prev;
	}

	public void DelayPlay(bool forward, float delay) { StartCoroutine(PlayLater(forward, delay)); }

	IEnumerator PlayLater(bool forward, float delay)
	{
		yield return new WaitForSeconds(delay);
		Play(forward);
	}

	// Stops the tweens where they are; onFinished will not run for them.
	public void Stop()
	{
		StopAllCoroutines();
		mActive = 0;
		foreach (UITweener tw in Tweens()) { tw.enabled = false; tw.onDone = null; }
	}

	public void Pause() { Stop(); }

	// Puts the tweens back at their start, to play forward.
	public void ResetToBeginning()
	{
		foreach (UITweener tw in Tweens()) tw.ResetForward();
	}
}
