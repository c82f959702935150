// Replaces NGUI's UITweener: plays once while enabled on the frame loop, in unscaled time (after `delay`, over `duration`; 0 finishes on the next update), then runs onFinished with UITweener.current set.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDir = 1f;
	bool mStarted;
	float mWait;
	internal System.Action onDone;	// the UIPlayTween that last played this tween

	public float tweenFactor { get { return mFactor; } }
	public Transform cachedTransform { get { return transform; } }

	void Update()
	{
		float dt = Time.unscaledDeltaTime;
		if (!mStarted) { mStarted = true; mWait = delay; }
		if (mWait > 0f) { mWait -= dt; return; }

		mFactor += duration > 0f ? mDir * dt / duration : mDir;
		if (mFactor > 0f && mFactor < 1f) { OnUpdate(mFactor, false); return; }

		mFactor = Mathf.Clamp01(mFactor);
		OnUpdate(mFactor, true);
		enabled = false;
		UITweener prev = current;
		current = this;
		EventDelegate.Execute(onFinished);
		System.Action done = onDone;
		onDone = null;
		if (done != null) done();
		current = prev;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		mDir = forward ? 1f : -1f;
		onDone = null;
		enabled = true;
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	// Back to the start of the direction it plays in; the delay counts again.
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDir < 0f ? 1f : 0f;
		OnUpdate(mFactor, false);
	}

	internal void ResetForward() { mDir = 1f; ResetToBeginning(); }

	public virtual void SetStartToCurrentValue() { }
	public virtual void SetEndToCurrentValue() { }
}
