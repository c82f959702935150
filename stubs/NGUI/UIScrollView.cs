// Replaces NGUI's UIScrollView: its movement axis, ResetPosition back to where it started, StopScrolling; nothing is dragged headless.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;

	bool mStarted;
	Vector3 mStartPos;

	void Awake() { mStartPos = transform.localPosition; mStarted = true; }

	public void ResetPosition()
	{
		if (!mStarted) return;
		StopScrolling();
		SpringPanel.MoveTo(this, mStartPos);
	}

	public void StopScrolling()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	public void InvalidateBounds() { }
}
