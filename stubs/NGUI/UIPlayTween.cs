// Replaces NGUI's UIPlayTween: plays the tweens on tweenTarget whose tweenGroup matches (from their start with resetOnPlay), calling onFinished (UIPlayTween.current set) when all have finished.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public static UIPlayTween current;

	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public bool resetOnPlay;	// each Play starts the tweens over
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int mActive;

	// The direction of the last Play (true: forward).
	public bool nowDirection { get; private set; }

	GameObject Target { get { return tweenTarget != null ? tweenTarget : gameObject; } }

	List<UITweener> Tweens()
	{
		List<UITweener> list = new List<UITweener>(Target.GetComponents<UITweener>());
		list.RemoveAll(tw => tw.tweenGroup != tweenGroup);
		return list;
	}

	// The target is activated first; with no tween to play, onFinished runs on the next frame.
	public void Play(bool forward = true)
	{
		nowDirection = forward;
		if (!Target.activeSelf) Target.SetActive(true);
		List<UITweener> tweens = Tweens();
		mActive = tweens.Count;
		if (mActive == 0) { EngineLoop.Post(() => { if (this != null) Finish(); }); return; }
		foreach (UITweener tw in tweens)
		{
			tw.Play(forward);
			if (resetOnPlay) tw.ResetToBeginning();
			tw.onDone = OnTweenDone;
		}
	}

	void OnTweenDone()
	{
		if (--mActive == 0) Finish();
	}

	void Finish() { EventDelegate.Execute(onFinished, ref current, this); }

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
