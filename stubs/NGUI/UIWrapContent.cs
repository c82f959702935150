// Replaces NGUI's UIWrapContent: a few child items laid out itemSize apart that wrap around as the panel moves, onInitializeItem(go, childIndex, realIndex) telling each the index it now shows (vertical: 0, -1, -2...).
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public bool cullContent = false;	// read by UIWrapTable; culling only saves drawing, so it is not done here
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected bool mHorizontal = false;
	protected bool mFirstTime = true;
	protected List<Transform> mChildren = new List<Transform>();

	void Start()
	{
		mTrans = transform;
		mPanel = GetComponentInParent<UIPanel>();
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll != null) mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
		if (mPanel != null) mPanel.onClipMove += OnMove;
		mChildren.Clear();
		// Children keep their order in the hierarchy; NGUI's UIWrapContent sorts them along the
		// scroll axis before laying them out.
		foreach (Transform t in mTrans) mChildren.Add(t);
		ResetChildPositions();
		mFirstTime = true;
		WrapContent();
		mFirstTime = false;
	}

	void OnMove(UIPanel panel) { WrapContent(); }

	protected virtual void ResetChildPositions()
	{
		for (int i = 0; i < mChildren.Count; ++i)
			mChildren[i].localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
	}

	public virtual void WrapContent()
	{
		if (mPanel == null)
		{
			if (mFirstTime) for (int i = 0; i < mChildren.Count; ++i) UpdateItem(mChildren[i], i);
			return;
		}
		float extents = itemSize * mChildren.Count * 0.5f, ext2 = extents * 2f;
		Vector3[] corners = mPanel.worldCorners;
		int axis = mHorizontal ? 0 : 1;
		float center = Vector3.Lerp(mTrans.InverseTransformPoint(corners[0]), mTrans.InverseTransformPoint(corners[2]), 0.5f)[axis];

		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			float distance = t.localPosition[axis] - center;
			if (mFirstTime) UpdateItem(t, i);
			else if (distance < -extents || distance > extents)
			{
				Vector3 pos = t.localPosition;
				pos[axis] += distance < 0f ? ext2 : -ext2;
				int realIndex = Mathf.RoundToInt(pos[axis] / itemSize);
				if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
				{
					t.localPosition = pos;
					UpdateItem(t, i);
				}
			}
		}
	}

	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		Vector3 p = item.localPosition;
		onInitializeItem(item.gameObject, index, Mathf.RoundToInt((mHorizontal ? p.x : p.y) / itemSize));
	}
}
