/*
 * List row for a lure or bait. RefreshItem re-reads the item from the inventory by sortid and idx,
 * the row shows the item's star count, and a click stores the item in static fields that other
 * code can read afterwards.
 */
using UnityEngine;

public class LureListItem : SimpleLureListItem
{
	public UISprite[] stars;
	public static SortID selectedSortID;
	public static long selectedIdx;

	#region Field, Property
	public byte Star
	{
		set
		{
			if (stars == null)
			{
				return;
			}

			for (int i = 0; i < stars.Length; ++i)
			{
				// Stars below the value use starbg[1] and the rest use starbg[0]; e.g. a value of
				// 3 with five stars gives three starbg[1] and two starbg[0].
				stars[i].spriteName = (i < value) ? InvenRodListItem.starbg[1] : InvenRodListItem.starbg[0];
			}
		}
	}
	#endregion

	public override void RefreshItem()
	{
		if (sortid == SortID.LURE)
		{
			EncInvenLure lure = Singleton<Inventory>.Instance.GetLure(idx);
			SetLure(lure);
		}
		else if (sortid == SortID.BAIT)
		{
			var _data = Singleton<Inventory>.Instance.GetBait(idx);
			SetBait(_data);
		}
	}

	public override void SetLure(EncInvenLure lure)
	{
		base.SetLure(lure);
		Star = lure.Star;
	}

	public virtual void SetBait(EncInvenItem bait)
	{
		sortid = SortID.BAIT;
		idx = bait.Index;

		ServerBaitData bData = SingletonMonoBehaviour<GameManager>.Instance.GetBaitDataByID(bait.ID);
		if (bData != null)
		{
			Star = bData.baitStar;
		}
		else
		{
			// When the server has no data for this bait, the row falls back to one star.
			Star = 1;
		}
	}

	protected override void OnClick()
	{
		// These are set before base.OnClick so that onClick listeners already see this row as the
		// selection.
		selectedSortID = sortid;
		selectedIdx = idx;
		base.OnClick();
	}
}
