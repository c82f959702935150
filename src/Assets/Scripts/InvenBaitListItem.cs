/*
 * Shows one bait stack in the inventory grid, or an empty gray slot when given null. SetBait
 * stores the item, looks up its bait data for license, icon and star count, and caps the shown
 * amount. OnClick exposes the stored item through the static current field only while the base
 * click handling runs.
 */
using System;
using UnityEngine;

public class InvenBaitListItem : ListItem
{
	public UILabel licenseLb;

	public GameObject iconSpot;

	public UILabel amountLb;

	public UISprite license;

	public UIGrid optionsGrid;

	public GameObject[] options;

	public UISprite bg;

	public GameObject body;

	public GameObject isNew;

	private EncInvenItem data;

	public static EncInvenItem current;

	protected override void OnClick()
	{
		// current is set only for the duration of base.OnClick, so click listeners can read this
		// row's item. It is null again afterwards.
		InvenBaitListItem.current = this.data;
		base.OnClick();
		InvenBaitListItem.current = null;
	}

	public void SetBait(EncInvenItem ii)
	{
		this.data = ii;
		if (ii == null)
		{
			// A null item makes an empty slot: idx 0, hidden body and a gray background.
			this.idx = 0L;
			this.body.SetActive(false);
			this.bg.color = GameObjectUtil.CreateColor(109, 109, 109, 255);
		}
		else
		{
			this.idx = ii.Index;
			this.sortid = SortID.BAIT;
			if (this.isNew != null)
			{
				this.isNew.SetActive(ii.isNew);
			}
			this.body.SetActive(true);
			this.bg.color = Color.white;
			ServerBaitData baitDataByID = SingletonMonoBehaviour<GameManager>.Instance.GetBaitDataByID(ii.ID);
			// The license number is useAreaID divided by 100 with integer division. For example,
			// 305 gives 3, and the gradient colors below then use index 2.
			this.licenseLb.text = (baitDataByID.useAreaID / 100u).ToString();
			if (this.iconSpot != null)
			{
				GameObjectUtil.ClearChild(this.iconSpot.transform);
				BaitIcon.Create(this.iconSpot, baitDataByID.iconID, ii.ID, 0, 5);
			}
			// Amounts above 9999 show as "9999+".
			if (ii.Amount > 9999u)
			{
				this.amountLb.text = "9999+";
			}
			else
			{
				this.amountLb.text = ii.Amount.ToString();
			}
			this.license.gradientTop = SingletonMonoBehaviour<UIManager>.Instance.licenseTopColors[(int)((baitDataByID.useAreaID / 100u - 1u))];
			this.license.gradientBottom = SingletonMonoBehaviour<UIManager>.Instance.licenseBtColors[(int)((baitDataByID.useAreaID / 100u - 1u))];
			for (int i = 0; i < this.options.Length; i++)
			{
				// The first baitStar option objects are shown: a baitStar of 2 shows options[0]
				// and options[1]. repositionNow then makes the grid lay the visible ones out
				// again.
				this.options[i].SetActive(i < (int)baitDataByID.baitStar);
			}
			this.optionsGrid.repositionNow = true;
		}
	}
}
