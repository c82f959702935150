/*
 * Shows the owned count of one fishmeal or flour material, chosen by SetFishmeal or SetFlour
 * through sortid. Flour rows also switch between a lock button and a buy button by comparing the
 * player's license with itemID. The buttons open the upgrade popup, the buy popup, or a
 * license-requirement message.
 */
using UnityEngine;

public class InvenBaitMatListItem : ListItem
{
	public uint itemID;

	public UILabel amountLb;

	public GameObject lockBtn;

	public GameObject buyBtn;

	public void SetFishmeal()
	{
		this.sortid = SortID.FISHMEAL;
		this.RefreshItem();
	}

	public void SetFlour()
	{
		this.sortid = SortID.FLOUR;
		this.RefreshItem();
	}

	public override void RefreshItem()
	{
		// Any sortid other than FISHMEAL is treated as flour.
		if (this.sortid == SortID.FISHMEAL)
		{
			// itemID is narrowed to a byte for the inventory lookups.
			uint fishmealCount = Singleton<Inventory>.Instance.GetFishmealCount((byte)this.itemID);
			if (fishmealCount > 9999u)
			{
				this.amountLb.text = "9999+";
			}
			else
			{
				this.amountLb.text = fishmealCount.ToString();
			}
		}
		else
		{
			uint flourCount = Singleton<Inventory>.Instance.GetFlourCount((byte)this.itemID);
			if (flourCount > 9999u)
			{
				this.amountLb.text = "9999+";
			}
			else
			{
				this.amountLb.text = flourCount.ToString();
			}
			if (this.lockBtn != null)
			{
				// The lock button is shown when the license is below itemID, and the buy button
				// otherwise. For example, license 2 with item 3 shows lock and hides buy. lockBtn
				// is optional, but buyBtn must be assigned.
				this.lockBtn.SetActive((byte)Singleton<UserData>.Instance.LicenseID < this.itemID);
			}
			this.buyBtn.SetActive((byte)Singleton<UserData>.Instance.LicenseID >= this.itemID);
		}
	}

	public void OnUpgradeBtn()
	{
		FishmealUpgradePopup.Create(this.itemID);
	}

	public void OnBuyBtn()
	{
		FlourBuyPopup.Create(this.itemID, null);
	}

	public void OnLockBtn()
	{
		// The required license is read from the flour data and formatted into the localized lock
		// text.
		ServerFlourData flourData = SingletonMonoBehaviour<GameManager>.Instance.GetFlourData(this.itemID);
		SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, string.Format(Localization.Get("licenselock"), flourData.licenseID), PopupType.OK, SortID.GOLD, 0u, null, null);
	}
}
