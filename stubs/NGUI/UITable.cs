// Replaces NGUI's UITable: stacks its active children downward in child order (each as tall as its widget), then calls onReposition.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public delegate void OnReposition();

	public bool repositionNow = false;
	public OnReposition onReposition;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	void Reposition()
	{
		float y = 0f;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeSelf) continue;
			UIWidget w = t.GetComponent<UIWidget>();
			t.localPosition = new Vector3(0f, y, t.localPosition.z);
			y -= w != null ? w.height : 0;
		}
		if (onReposition != null) onReposition();
	}
}
