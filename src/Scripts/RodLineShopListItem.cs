/*
 * Shows one shop entry for a rod, line, fiber or flour, and remembers its sort, item ID, currency
 * and price for the buy button. Rods and lines go through a confirm popup whose callback sends the
 * purchase to the game server. Fiber and flour open their own buy popups instead. The server reply
 * updates gold and jewels, then syncs the inventory, offers a currency shop, or toasts a full
 * inventory.
 */
using UnityEngine;
using System.Collections.Generic;

public class RodLineShopListItem : ListItem 
{
	public DetailRodListItem rodInfo;
	public FiberListItem fiberInfo;
	public DetailBaitMatListItem matInfo;
	public UILabel chargeLabel;
	public GameObject buybtn;
	public GameObject licenselock;
	public UILabel liceseLb;
	public UISprite license;
	public GameObject moreStrength;
	public UILabel moreStrengthLb;

	private SortID sid;
	private uint itemid;
	private SortID buysid;
	private uint buyprice;
	private byte licenseid;

	/// <summary>
	/// Shows the buy button only when the user's license ID is at least the value, and the lock
	/// otherwise; e.g. a need of 3 with license 2 shows the lock. The color list is indexed by
	/// value - 1, so values start at 1.
	/// </summary>
	public byte NeedLicense
	{
		get { return licenseid; }
		set {
			buybtn.SetActive(value <= (byte)Singleton<UserData>.Instance.LicenseID);
			licenselock.SetActive(value > (byte)Singleton<UserData>.Instance.LicenseID);
			liceseLb.text = value.ToString();
			license.color = SingletonMonoBehaviour<UIManager>.Instance.licenseColor[value - 1];
			licenseid = value;
		}
	}

	public uint Charge
	{
		set {
			if (chargeLabel == null)
				return;
			chargeLabel.text = value.ToString();
		}
	}

	/// <summary>
	/// Unlike the other setters, this one sets no license or charge, so those widgets keep their
	/// earlier values.
	/// </summary>
	public void SetFiber(uint fid)
	{
		sid = SortID.FIBER;
		itemid = fid;
		buysid = SortID.GOLD;
		ServerFiberData data = SingletonMonoBehaviour<GameManager>.Instance.GetFiberDataByID(fid);
		buyprice = data.price;
		fiberInfo.SetFiber(fid, 0);
	}

	public void SetFlour(uint fid)
	{
		sid = SortID.FLOUR;
		itemid = fid;
		buysid = SortID.GOLD;
		ServerFlourData data = SingletonMonoBehaviour<GameManager>.Instance.GetFlourData(fid);
		buyprice = data.price;
		matInfo.SetFlour(fid, 0);
		NeedLicense = data.licenseID;
	}

	public void SetRod(ServerRodData srd)
	{
		sid = SortID.ROD;
		itemid = srd.rodID;
		buysid = SortID.GOLD;
		buyprice = srd.price;
		rodInfo.SetRod(srd);
		Charge = srd.price;
		NeedLicense = srd.licenseID;
		// Shows the strength shortfall, e.g. a rod needing 50 with user strength 40 shows 10.
		if (Singleton<UserData>.Instance.Strength < srd.rodSTR)
		{
			moreStrength.SetActive(true);
			moreStrengthLb.text = (srd.rodSTR - Singleton<UserData>.Instance.Strength).ToString();
		}
		else
		{
			moreStrength.SetActive(false);
		}
	}

	public void SetLine(ServerLineData sld)
	{
		sid = SortID.LINE;
		itemid = sld.lineID;
		buysid = SortID.GOLD;
		buyprice = sld.price;
		rodInfo.SetLine(sld);
		Charge = sld.price;
		NeedLicense = sld.licenseID;
		// Lines reuse the strength widget to show the missing distance instead.
		if (Singleton<UserData>.Instance.Distance < sld.lineDST)
		{
			moreStrength.SetActive(true);
			moreStrengthLb.text = (sld.lineDST - Singleton<UserData>.Instance.Distance).ToString();
		}
		else
		{
			moreStrength.SetActive(false);
		}
	}

	public void OnBuyBtn()
	{
		if (sid == SortID.ROD || sid == SortID.LINE)
			ShopAskPopup.Create(sid, itemid, 1, buysid, buyprice, BuyConfirm);
		else if (sid == SortID.FIBER)
			FiberBuyPopup.Create(itemid);
		else if (sid == SortID.FLOUR)
			FlourBuyPopup.Create(itemid);
	}

	private void BuyConfirm()
	{
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "sortID", sid.ToInt() },
			{ "itemID", itemid }
		};
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11003, 1301, OnBuy, data, true, true, PopupType.YES_NO);
	}

	public void OnBuy(string json, int ret)
	{
		// Failure codes return before gold and jewels are touched.
		if (ret <= 0)
			return;

		Dictionary<string, object> retData = MUtil.GetDictionaryByJson(json);
		// Every positive reply overwrites both balances before the result code is checked.
		Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<uint>(retData, "userGold");
		Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<uint>(retData, "userJewel");
		if (ret == 1)
		{
			Singleton<Inventory>.Instance.InvenSync(() =>
				{
					SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("buysuccess"));
				});
		}
		
		else if (ret == 2)
		{
			// Code 2 opens the shop for the currency this item is bought with; every setter here
			// sets GOLD.
			switch (buysid)
			{
			case SortID.GOLD:
				Shop.ShowAskGoldShopPopup();
				break;
			case SortID.JEWEL:
				Shop.ShowAskJewelShopPopup();
				break;
			}
		} 
		else
		{
			// Code 3 ends quietly, code 4 toasts a full inventory, and any other code does
			// nothing.
			if (ret == 3)
				return;
			
			if (ret == 4)
				SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("invenfull"));
		}
	}

	public void OnLockBtn()
	{
		// Puts the required license number into the localized lock message.
		SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, string.Format(Localization.Get("licenselock"), NeedLicense), PopupType.OK, SortID.GOLD, 0, null, null);
	}
}
