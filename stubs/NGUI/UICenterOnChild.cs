// Replaces NGUI's UICenterOnChild: centres its scroll view on a child through SpringPanel (on Start, on enable and by CenterOn), calling onCenter at once and onFinished when the spring stops.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	/// <summary>
	/// This strength is fixed here; NGUI's springStrength is a public field that defaults to 8.
	/// </summary>
	const float SpringStrength = 8f;

	public OnCenterCallback onCenter;
	public SpringPanel.OnFinished onFinished;

	bool mStarted;

	void Start() { mStarted = true; Recenter(); }
	void OnEnable() { if (mStarted) Recenter(); }

	// Centres on the active child closest to the panel's centre.
	void Recenter()
	{
		UIPanel panel = GetComponentInParent<UIPanel>();
		if (panel == null) return;
		Vector3 center = PanelCenter(panel);
		Transform closest = null;
		float best = float.MaxValue;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeInHierarchy) continue;
			float d = (child.position - center).sqrMagnitude;
			if (d < best) { best = d; closest = child; }
		}
		if (closest != null) CenterOn(closest);
	}

	public void CenterOn(Transform target)
	{
		UIPanel panel = GetComponentInParent<UIPanel>();
		if (panel == null || target == null) return;
		Transform pt = panel.transform;
		Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint(PanelCenter(panel));
		UIScrollView sv = panel.GetComponent<UIScrollView>();
		if (sv != null && sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		if (sv != null && sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		offset.z = 0f;
		SpringPanel.Begin(panel.gameObject, pt.localPosition - offset, SpringStrength).onFinished = onFinished;
		if (onCenter != null) onCenter(target.gameObject);
	}

	static Vector3 PanelCenter(UIPanel panel)
	{
		Vector3[] c = panel.worldCorners;
		return Vector3.Lerp(c[0], c[2], 0.5f);
	}
}
