/*
 * Shows one lure in the inventory grid, or an empty gray slot for null. It reuses the background
 * and star sprite tables of InvenRodListItem and highlights the lure the player has equipped.
 */
using System;
using UnityEngine;

public class InvenLureListItem : ListItem
{
	public UISprite icon;

	public UISprite[] stars;

	public UISprite bg;

	public UILabel amountLb;

	public GameObject body;

	public GameObject isNew;

	private EncInvenLure data;

	public static EncInvenLure current;

	protected override void OnClick()
	{
		// current is set only while base.OnClick runs, then cleared.
		InvenLureListItem.current = this.data;
		base.OnClick();
		InvenLureListItem.current = null;
	}

	public override void RefreshItem()
	{
		// Re-applies the stored lure, so changes to equip state or amount since the last SetLure
		// are picked up.
		this.SetLure(this.data);
	}

	public void SetLure(EncInvenLure lure)
	{
		this.data = lure;
		if (lure == null)
		{
			this.idx = 0L;
			this.bg.color = GameObjectUtil.CreateColor(109, 109, 109, 255);
			this.bg.applyGradient = false;
			this.bg.spriteName = InvenRodListItem.rodBg[1];
			this.body.SetActive(false);
		}
		else
		{
			this.idx = lure.Index;
			this.sortid = SortID.LURE;
			if (this.isNew != null)
			{
				this.isNew.SetActive(lure.isNew);
			}
			this.icon.spriteName = "lure" + lure.ID;
			// Lure ID 100 always shows "9999+", whatever its amount.
			if (lure.ID == 100u)
			{
				this.amountLb.text = "9999+";
			}
			else
			{
				this.amountLb.text = lure.Amount.ToString();
			}
			for (int i = 0; i < this.stars.Length; i++)
			{
				// The first Star sprites use starbg[1] and the rest use starbg[0]. For example,
				// Star 2 with five stars gives two of index 1 and three of index 0.
				this.stars[i].spriteName = ((i < (int)lure.Star) ? InvenRodListItem.starbg[1] : InvenRodListItem.starbg[0]);
			}
			// The equipped lure gets rodEquipBg with a gradient on rodBg[0]. Any other lure gets
			// white on rodBg[1] without a gradient.
			if (lure.Index == Singleton<UserData>.Instance.equipLureIdx)
			{
				this.bg.color = SingletonMonoBehaviour<UIManager>.Instance.rodEquipBg;
				this.bg.applyGradient = true;
				this.bg.spriteName = InvenRodListItem.rodBg[0];
			}
			else
			{
				this.bg.color = Color.white;
				this.bg.applyGradient = false;
				this.bg.spriteName = InvenRodListItem.rodBg[1];
			}
			this.body.SetActive(true);
		}
	}
}
