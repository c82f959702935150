// Replaces NGUI's UIGrid: lays its active children out in a row, CellWidth apart in child order (on Start, Reposition(), or the next update after repositionNow).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	const float CellWidth = 200f;

	public bool repositionNow = false;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform) if (t.gameObject.activeSelf) list.Add(t);
		return list;
	}

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; ++i) list[i].localPosition = new Vector3(CellWidth * i, 0f, list[i].localPosition.z);
	}
}
