/*
 * Shows one store product, found by tab and ordering in the loaded store data, and handles buying
 * it. Pay sort 99 goes through the in-app purchase manager. Pay sorts 1 and 2 first ask for
 * confirmation, then send the store version and goods ID to the game server. The reply updates
 * currencies and energy, shows a toast, offers a currency shop, or returns to the entry scene when
 * the store needs an update.
 */
using UnityEngine;

public class ShopListItem : ListItem
{
	public UISprite imgIcon;
	public GameObject eventTag;
	public GameObject hotTag;
	public GameObject bonusTag;
	public UIGrid tagGrid;
	public UILabel txtName;
	public FixedUILabel txtBounsRate;
	public FixedUILabel txtBonusAmount;
	public UILabel txtGetAmount;
	public UILabel txtCharge;

	private Shop.Tab _tab;
	private GoodsInfo _goodsInfo;

	public void Init(Shop.Tab tab, int ordering)
	{
		_tab = tab;
		// Every later line reads _goodsInfo, so the tab number and ordering must match an entry in
		// the store data.
		_goodsInfo = Shop.storeInfo.data.Find(t => t.tabNum == (int)_tab && t.ordering == ordering);
		
		// Tabs other than jewel, gold and energy leave the icon sprite as it is.
		if (_tab == Shop.Tab.JEWEL)
		{
			imgIcon.spriteName = Shop.jewelShopIconName[_goodsInfo.iconID];
		}
		else if (_tab == Shop.Tab.GOLD)
		{
			imgIcon.spriteName = Shop.goldShopIconName[_goodsInfo.iconID];
		}
		else if (_tab == Shop.Tab.ENERGY)
		{
			imgIcon.spriteName = Shop.energyShopIconName[_goodsInfo.iconID];
		}
		
		imgIcon.MakePixelPerfect();
		name = _goodsInfo.ordering.ToString();
		eventTag.SetActive(_goodsInfo.eventTag == 1);
		hotTag.SetActive(_goodsInfo.hotTag == 1);
		
		// Only tags that are on are moved under the grid before Reposition lays them out; tags
		// that are off stay where they were.
		if (_goodsInfo.eventTag == 1)
			eventTag.transform.parent = tagGrid.gameObject.transform;
		if (_goodsInfo.hotTag == 1)
			hotTag.transform.parent = tagGrid.gameObject.transform;
		
		tagGrid.Reposition();

		// The name shows the amount without the bonus, e.g. a get amount of 110 with a bonus of 10
		// shows 100, while txtGetAmount shows 110.
		txtName.text = Localization.Get("sortid" + _goodsInfo.getSortID) + " " +(_goodsInfo.getAmount - _goodsInfo.bonusAmount).ToString();

		// The bonus tag is optional, and a bonus rate of 0 hides it.
		if (bonusTag != null)
		{
			if (_goodsInfo.bonusRate == 0)
				bonusTag.SetActive(false);
			else
			{
				bonusTag.SetActive(true);
				txtBounsRate.text = _goodsInfo.bonusRate.ToString();
				txtBonusAmount.text = _goodsInfo.bonusAmount.ToString();
			}
		}

		txtGetAmount.text = _goodsInfo.getAmount.ToString();

		// Pay sort 99 shows the price string from the IAP manager; any other pay sort shows the
		// pay amount as a number.
		if (_goodsInfo.paySortID == 99)
		{
			txtCharge.text = SingletonMonoBehaviour<IAPManager>.Instance.GetCharge(_goodsInfo.productID);
		}
		else
		{
			txtCharge.text = _goodsInfo.payAmount.ToString();
		}
	}

	public void OnBuyBtn()
	{
		// Pay sorts other than 99, 1 and 2 do nothing on the buy button.
		if (_goodsInfo.paySortID == 99)
		{
			SingletonMonoBehaviour<IAPManager>.Instance.Purchase(_goodsInfo.goodsID, _goodsInfo.productID);
		} else if (_goodsInfo.paySortID == 1 || _goodsInfo.paySortID == 2)
		{
			ShopAskPopup.Create((SortID)_goodsInfo.getSortID, (uint)_goodsInfo.getID, (uint)_goodsInfo.getAmount, (SortID)_goodsInfo.paySortID, (uint)_goodsInfo.payAmount, BuyConfirm);
		}

	}

	private void BuyConfirm()
	{
		System.Collections.Generic.Dictionary<string, object> reqData = new System.Collections.Generic.Dictionary<string, object>
		{
			{"storeVer", Shop.storeVersion},
			{"goodsID", _goodsInfo.goodsID}
			
		};
		// The request carries the store version, and a reply of 91 is then handled as needing a
		// store update.
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11007, 1701, OnBuyConfirm, reqData, true, true, PopupType.YES_NO);
	}

	private void OnBuyConfirm(string json, int ret)
	{
		// Codes 1 and 4 both count as a purchase and overwrite gold, jewels, energy and energy
		// time from the reply.
		if (ret == 1 || ret == 4)
		{
			System.Collections.Generic.Dictionary<string, object> retDic = MUtil.GetDictionaryByJson(json);
			Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<ulong>(retDic, "userGold");
			Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<ulong>(retDic, "userJewel");
			Singleton<UserData>.Instance.energyTime = MUtil.SafeGetValue<long>(retDic, "energyTime");
			Singleton<UserData>.Instance.Energy = MUtil.SafeGetValue<ushort>(retDic, "energy");

			if (_goodsInfo.getSortID == 3) // 에너지 구매
			{
				// For energy goods, code 4 shows a warning toast instead of the success toast, and
				// the retention event is logged either way.
				if (ret == 4)
					SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("energybuywarn2"));
				else
					SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("buysuccess"));
				SingletonMonoBehaviour<AdbrixManager>.Instance.Retention("shop", "buyEnergy");
			}
			else
			{
				SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("buysuccess"));
			}
		} 
		else if (ret == 2)
		{
			// Goods paid by in-app purchase have no currency shop to offer here.
			if (_goodsInfo.paySortID == 1) // 구매할 아이템의 화폐가 골드
				Shop.ShowAskGoldShopPopup();
			else if (_goodsInfo.paySortID == 2)
				Shop.ShowAskJewelShopPopup();
		} 
		else
		{
			if (ret == 3)
				return;
			
			// On code 91 the popup's OK runs OnGoTitle to return to the entry scene.
			if (ret == 91)
			{
				SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("needshopupdate"), PopupType.OK, SortID.GOLD, 0, OnGoTitle);
			}
		}
	}

	private void OnGoTitle()
	{
		// The lobby flag is checked first, and if neither flag is set, nothing happens.
		if (SingletonMonoBehaviour<UIManager>.Instance.onLobby)
			SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_ENTRY);
		else if (SingletonMonoBehaviour<UIManager>.Instance.onBattle)
			SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_ENTRY);
	}
}
