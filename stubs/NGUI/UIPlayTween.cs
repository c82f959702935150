// Replaces NGUI's UIPlayTween: plays the tweens on tweenTarget whose tweenGroup matches, calling onFinished (UIPlayTween.current set) when all have finished;
// resetOnPlay starts them from their beginning, disableWhenFinished turns the target off after a play in that direction.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

namespace AnimationOrTween { public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 } }

public class UIPlayTween : MonoBehaviour
{
	public static UIPlayTween current;

	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public bool resetOnPlay;
	public DisableCondition disableWhenFinished;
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

	void Finish()
	{
		EventDelegate.Execute(onFinished, ref current, this);
		if ((int)disableWhenFinished == (nowDirection ? 1 : -1)) Target.SetActive(false);
	}

	bool mDelayForward;

	// Plays after the delay, on a timer, so that a target that is off now is shown and played then.
	public void DelayPlay(bool forward, float delay) { mDelayForward = forward; Invoke("PlayDelayed", delay); }

	void PlayDelayed() { Play(mDelayForward); }

	// Stops the tweens where they are; onFinished will not run for them.
	public void Stop()
	{
		CancelInvoke();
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
