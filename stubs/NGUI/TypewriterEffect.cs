// Replaces NGUI's TypewriterEffect: counts its label's characters in at 20 a second (the label keeps its whole text), then runs onFinished; Finish() ends at once.
using System.Collections.Generic;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	const int CharsPerSecond = 20;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mShown;
	bool mActive;

	void OnEnable() { ResetToBeginning(); }

	public void ResetToBeginning() { mShown = 0f; mActive = true; }

	void Update()
	{
		if (!mActive) return;
		UILabel label = GetComponent<UILabel>();
		mShown += CharsPerSecond * Time.deltaTime;
		if (label == null || mShown >= (label.text ?? "").Length) Finish();
	}

	public void Finish()
	{
		if (!mActive) return;
		mActive = false;
		EventDelegate.Execute(onFinished);
	}
}
