/*
 * Shows an inventory lure's icon and optional amount, or hides both for a null lure. A null lure
 * leaves the sort and index unchanged.
 */
using UnityEngine;

public class SimpleLureListItem : ListItem 
{
	public UISprite icon;
	public UILabel amount;

	public virtual void SetLure(EncInvenLure lure)
	{
		if (lure == null)
		{
			icon.cachedGameObject.SetActive(false);
			if (amount != null)
				amount.cachedGameObject.SetActive(false);
		}
		else
		{
			icon.cachedGameObject.SetActive(true);
			sortid = SortID.LURE;
			idx = lure.Index;
			icon.spriteName = "lure" + lure.ID;

			if (amount != null)
			{
				amount.cachedGameObject.SetActive(true);
				// Lure ID 100 shows "9999+" instead of its count.
				if (lure.ID == 100)
					amount.text = "9999+";
				else
					amount.text = lure.Amount.ToString();
			}
		}
	}
}
