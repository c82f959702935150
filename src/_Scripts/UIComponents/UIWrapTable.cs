/*
 * NGUI wrap content laid out as a grid of col columns, where each row is itemSize tall and columns
 * are itemwidth apart. With fewer than two columns it defers to the base behaviour. Otherwise it
 * recycles children vertically by whole grid heights and passes each item's callback a grid index
 * derived from its position.
 */
using UnityEngine;

public class UIWrapTable : UIWrapContent {
	public float itemwidth;
	public int col;

	protected override void ResetChildPositions()
	{
		for (int i = 0, imax = mChildren.Count; i < imax; ++i)
		{
			float y = -i * itemSize;
			for(int j=0 ; j<col ; ++j)
			{
				// Child i*col+j goes to column j of row i; e.g. col 3, itemwidth 100 and itemSize
				// 50 put child 4 at (100, -50).
				int nIndex = i*col+j;
				if(nIndex >= mChildren.Count)
				{
					break;
				}
				Transform t = mChildren[i*col+j];
				t.localPosition = new Vector3(j*itemwidth, y, 0f);
			}
		}
	}

	public override void WrapContent () {
		if(col < 2)
		{
			base.WrapContent();
			return;
		}
		// Row count rounds up: 7 children in 3 columns gives 3 rows, so extents is 1.5 itemSize.
		int tnum = mChildren.Count % col != 0 ? mChildren.Count / col +1 : mChildren.Count / col;
		float extents = itemSize * tnum * 0.5f;
		
		Vector3[] corners = mPanel.worldCorners;

		for (int i = 0; i < 4; ++i) {
			Vector3 v = corners[i];
			v = mTrans.InverseTransformPoint(v);
			corners [i] = v;
		}
		
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
		bool allWithinRange = true;
		float ext2 = extents * 2f;

		if (mHorizontal) {
		} else {
			float min = corners [0].y - itemSize;
			float max = corners [2].y + itemSize;

			int i = 0;
			for (int imax = mChildren.Count; i < imax; ++i) {
				Transform t = mChildren [i];
				float distance = 0f;

				distance = t.localPosition.y - center.y;
				
				if (mFirstTime) {
					UpdateItem(t, i);
				} else {
					if (distance < -extents) {
						Vector3 pos = t.localPosition;
						pos.y += ext2;
						distance = pos.y - center.y;
						
						// Grid index from position: y -50, itemSize 50, col 3, x 100 and itemwidth
						// 100 give -3 - 1 = -4. Outside minIndex..maxIndex the move is skipped and
						// scrolling stays restricted to the panel.
						int realIndex = Mathf.RoundToInt (pos.y / itemSize * col - pos.x/itemwidth);
						
						if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex)) {
							t.localPosition = pos;
							UpdateItem (t, i);
						} else
							allWithinRange = false;
					} else if (distance > extents) {
						Vector3 pos = t.localPosition;
						pos.y -= ext2;
						distance = pos.y - center.y;
						
						int realIndex = Mathf.RoundToInt (pos.y / itemSize * col - pos.x/itemwidth);
						if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex)) {
							t.localPosition = pos;
							UpdateItem (t, i);
						} else
							allWithinRange = false;
					}
				}
				
				if (cullContent) {
					distance += mPanel.clipOffset.y - mTrans.localPosition.y;
					if (!UICamera.IsPressed (t.gameObject))
						NGUITools.SetActive (t.gameObject, (distance > min && distance < max), false);
				}
			}
		}
		
		mScroll.restrictWithinPanel = !allWithinRange;
		mScroll.InvalidateBounds();
	}

	protected override void UpdateItem (Transform item, int index)
	{
		if (onInitializeItem != null)
		{
			int nColindex = Mathf.RoundToInt(item.localPosition.y/itemSize * col - item.localPosition.x/itemwidth);
			onInitializeItem(item.gameObject, index, nColindex);
		}
	}
}
