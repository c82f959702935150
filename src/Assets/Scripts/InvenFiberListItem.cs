/*
 * Shows one fiber's owned count, icon and grade sprite from inventory and GameManager data, each
 * only if its widget is assigned.
 */
using UnityEngine;

public class InvenFiberListItem : ListItem
{
	public UILabel amountLb;

	public uint itemID;

	public UISprite icon;

	public UISprite grade;

	public override void RefreshItem()
	{
		EncInvenItem fiberByID = Singleton<Inventory>.Instance.GetFiberByID(this.itemID);
		if (this.amountLb != null)
		{
			// A fiber with no inventory entry shows "0". Counts above 9999 show "9999+".
			if (fiberByID == null)
			{
				this.amountLb.text = "0";
			}
			else if (fiberByID.Amount > 9999u)
			{
				this.amountLb.text = "9999+";
			}
			else
			{
				this.amountLb.text = fiberByID.Amount.ToString();
			}
		}
		if (this.icon != null)
		{
			// The icon name is looked up by itemID in FiberListItem.FiberIcon. The grade sprite is
			// indexed by the grade in the fiber data.
			this.icon.spriteName = FiberListItem.FiberIcon[this.itemID];
		}
		if (this.grade != null)
		{
			ServerFiberData fiberDataByID = SingletonMonoBehaviour<GameManager>.Instance.GetFiberDataByID(this.itemID);
			this.grade.spriteName = ListItem.gradeSprites[(int)fiberDataByID.grade];
		}
	}

	public void OnUpgradeBtn()
	{
		FiberUpgradePopup.Create(this.itemID);
	}
}
