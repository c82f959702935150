// Replaces NGUI's SpringPanel: moves a scroll view's panel toward `target` on the frame loop (the clip offset follows), then calls onFinished.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target;
	float strength = 10f;
	public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		// This spring runs on Time.deltaTime, so a time scale of 0 stops it; NGUI's SpringPanel
		// runs on real time.
		Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(strength * Time.deltaTime));
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		MoveTo(this, after);
		if (done)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}

	// Moves the panel's transform; its clip offset moves the other way, so the clipped area stays on screen.
	internal static void MoveTo(Component c, Vector3 pos)
	{
		Transform t = c.transform;
		Vector3 delta = pos - t.localPosition;
		t.localPosition = pos;
		UIPanel panel = c.GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = panel.clipOffset - new Vector2(delta.x, delta.y);
	}
}
