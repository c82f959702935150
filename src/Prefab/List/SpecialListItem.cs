/*
 * Shows one special-shop entry and runs its purchase. SetSpecialData picks a rod, line or generic
 * layout by sort ID, fills in the price and stores the entry in _data. SetShopData takes the same
 * values as separate arguments and leaves the sold-out state alone. OnBuyBtn sends guests to the
 * membership popup and otherwise opens a confirm popup, whose callback sends the entry's listIDX
 * to the server. OnBuy copies the returned balances into UserData, then branches on the result
 * code to update inventory, play effects, mark the entry bought or offer a currency shop.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

public class SpecialListItem : CachedMonoBehaviour {
	public DetailRodListItem rodinfo;
	public UISprite currencyIcon;
	public UILabel currencyAmount;

	public GameObject alreadyBuy;
	public GameObject buybtn;

	public UISprite icon;
	public UILabel amountLb;
	public UILabel nameLb;
	public UISprite fiberIcon;
	public UISprite gradeIcon;

	/// <summary>
	/// Assigned only by SetSpecialData. OnBuyBtn, BuyConfirm and OnBuy all read it, so
	/// SetSpecialData has to run before the buy button is used.
	/// </summary>
	private SpecialShopData _data;

	public void SetSpecialData (SpecialShopData data) {
		_data = data;
        switch ((SortID)data.getSortID) {
            case SortID.ROD: SetRod (data.getItemID); break;
            case SortID.LINE: SetLine (data.getItemID); break;
            default: SetItem ((SortID)data.getSortID, data.getItemID, data.getAmount); break;
        }

        currencyIcon.spriteName = PopupComponent.CurrencyIcon ((SortID)data.paySortID);
		currencyAmount.text = data.payAmount.ToString ();
		currencyIcon.MakePixelPerfect ();

		// checkSoldOut 0 shows the buy button and 1 shows the bought marker; any other value hides
		// both.
		buybtn.SetActive (data.checkSoldOut == 0);
		alreadyBuy.SetActive (data.checkSoldOut == 1);
	}

    public void SetShopData (SortID sortid, uint itemid, uint amount, SortID ctype, uint camount) {
        switch (sortid) {
            case SortID.ROD: SetRod (itemid); break;
            case SortID.LINE: SetLine (itemid); break;
            default: SetItem (sortid, itemid, amount); break;
        }

        currencyIcon.spriteName = PopupComponent.CurrencyIcon (ctype);
        currencyAmount.text = camount.ToString ();
        currencyIcon.MakePixelPerfect ();
    }

    /// <summary>
    /// SetRod and SetLine hide the fiber, grade, icon and amount widgets and hand the looked-up
    /// data to the shared rodinfo panel.
    /// </summary>
    private void SetRod (uint rodid) {
        gradeIcon.cachedGameObject.SetActive (false);
        fiberIcon.cachedGameObject.SetActive (false);
        icon.cachedGameObject.SetActive (false);
        amountLb.cachedGameObject.SetActive (false);

        rodinfo.cachedGameObject.SetActive (true);
        rodinfo.SetRod (GameManager.Instance.GetRodDataByID (rodid));
    }

    private void SetLine (uint lineid) {
        gradeIcon.cachedGameObject.SetActive (false);
        fiberIcon.cachedGameObject.SetActive (false);
        icon.cachedGameObject.SetActive (false);
        amountLb.cachedGameObject.SetActive (false);

        rodinfo.cachedGameObject.SetActive (true);
        rodinfo.SetLine (GameManager.Instance.GetLineDataByID (lineid));
    }

    private void SetItem (SortID sid, uint itemid, uint amount) {
        // rodinfo is null-checked only here; SetRod and SetLine use it directly.
        if (rodinfo != null) rodinfo.cachedGameObject.SetActive (false);

        amountLb.cachedGameObject.SetActive (true);
        if (sid == SortID.FIBER) {
            icon.cachedGameObject.SetActive (false);
            fiberIcon.cachedGameObject.SetActive (true);
            gradeIcon.cachedGameObject.SetActive (true);
            fiberIcon.spriteName = FiberListItem.FiberIcon [itemid];
            // Grade sprites are indexed from zero while fiber IDs are used one-based, e.g. itemid
            // 3 reads gradeSprites[2].
            gradeIcon.spriteName = ListItem.gradeSprites [itemid - 1];
            amountLb.text = amount.ToString ();
            nameLb.text = ServerFiberData.FiberName (itemid);
            fiberIcon.MakePixelPerfect ();
        } else {
            icon.cachedGameObject.SetActive (true);
            fiberIcon.cachedGameObject.SetActive (false);
            gradeIcon.cachedGameObject.SetActive (false);
            icon.spriteName = PopupComponent.CurrencyIcon (sid);
            amountLb.text = amount.ToString ();
            // Builds the localization key from "sortid" plus the enum's integer value, then
            // appends a space and the amount.
            nameLb.text = Localization.Get ("sortid" + (int)sid) + " " + amount;
            icon.MakePixelPerfect ();
        }
    }

	public void OnBuyBtn () {
		if (Singleton<UserData>.Instance.MemberGrade == MemberGrade.GUEST) {
			Shop.ShowAskMembershipPopup ();
			return;
		}
		
		// Nothing is sent yet; BuyConfirm runs only if the player confirms this popup.
		ShopAskPopup.Create ((SortID)_data.getSortID, _data.getItemID, _data.getAmount, (SortID)_data.paySortID, _data.payAmount, BuyConfirm);
	}

	private void BuyConfirm () {
		Dictionary<string, object> dic = new Dictionary<string, object> ();
		dic.Add ("listIDX", _data.listIDX);

        // The request carries only the entry's listIDX; OnBuy handles the reply.
        NetworkManager.Instance.SendWithDictionary (GameManager.GameIP, 11007, 1722, OnBuy, dic, true, true, PopupType.YES_NO);
    }

	private void OnBuy (string json, int ret) {
        // Non-positive codes return before parsing, so balances and widgets stay as they were.
        if (ret <= 0) return;

        // Balances are copied for every positive code, including codes 3 and 4 where nothing is
        // bought.
        GotchaResult rec_data = JsonUtility.FromJson<GotchaResult> (json);

		Singleton<UserData>.Instance.energyTime = rec_data.energyTime;
		Singleton<UserData>.Instance.Energy = rec_data.energy;
		Singleton<UserData>.Instance.Gold = rec_data.userGold;
		Singleton<UserData>.Instance.Jewel = rec_data.userJewel;
        Singleton<UserData>.Instance.GuildCoin = rec_data.guildCoin;

        // Code 1 plays the spend effect for gold (1) or jewel (2), then delivers the item, marks
        // the entry bought and schedules a client push for the shop's renew time.
        if (ret == 1) {
			if (_data.paySortID == 1) {
				PopupManager.Instance.PlayUseGold (currencyAmount.cachedTransform.position, null);
			} else if (_data.paySortID == 2) {
				PopupManager.Instance.PlayUseJewel (currencyAmount.cachedTransform.position, null);
			}

			switch ((SortID)_data.getSortID) {
				case SortID.ROD:
				Singleton<Inventory>.Instance.AddEquip (SortID.ROD, rec_data.invenIDX, rec_data.itemID, rec_data.option1ID, rec_data.option1Value, rec_data.option2ID, rec_data.option2Value, rec_data.option3ID, rec_data.option3Value, rec_data.itemAmount, 1);
				break;

				case SortID.LINE:
				Singleton<Inventory>.Instance.AddEquip (SortID.LINE, rec_data.invenIDX, rec_data.itemID, rec_data.option1ID, rec_data.option1Value, rec_data.option2ID, rec_data.option2Value, rec_data.option3ID, rec_data.option3Value, rec_data.itemAmount, 1);
				break;

				case SortID.FIBER:
				Singleton<Inventory>.Instance.Add (SortID.FIBER, rec_data.invenIDX, rec_data.itemID, rec_data.itemAmount);
				break;

				case SortID.ENERGY:
				PopupManager.Instance.PlayEnergyIn (currencyAmount.cachedTransform.position, TopUserInfo.Instance.userInfo.currenEnergyLabel.cachedTransform.position, null);
				break;

				case SortID.GOLD:
				PopupManager.Instance.PlayGoldIn (currencyAmount.cachedTransform.position, TopUserInfo.Instance.userInfo.goldLabel.cachedTransform.position, null);
				break;

                case SortID.GUILD_COIN:
                // GuildCoin was already set from rec_data.guildCoin above, so itemAmount is added
                // on top of that value.
                Singleton<UserData>.Instance.GuildCoin += rec_data.itemAmount;
                break;

				case SortID.NORMAL_GOTCHA:
				case SortID.LUXURY_GOTCHA:
				// The reward type comes from the reply, not from the shop entry. Only rod, line
				// and lure rewards are added to inventory here; any other reward only appears in
				// the result UI.
				SortID rewardSortid = (SortID)rec_data.sortID;
				switch (rewardSortid) {
					case SortID.ROD:
					case SortID.LINE:
					case SortID.LURE:
					Singleton<Inventory>.Instance.AddEquip (rewardSortid, rec_data.invenIDX, rec_data.itemID, rec_data.option1ID, rec_data.option1Value, rec_data.option2ID, rec_data.option2Value, rec_data.option3ID, rec_data.option3Value, rec_data.itemAmount, 1);
					break;
				}
				// 0 selects the normal gotcha result screen and 1 the luxury one.
				int type = (_data.getSortID == (byte)SortID.NORMAL_GOTCHA) ? 0 : 1;
				GotchaResultUI.Create (type, rec_data, 0);
				break;

                case SortID.JEWEL:
                break;
			}

			buybtn.SetActive (false);
			alreadyBuy.SetActive (true);

            AdbrixManager.Instance.SetClientPush (Shop.specialShopInfo.autoRenewTime, Localization.Get ("specialshopisrefresh"), ClientPushEventIDs.SPECIALSHOP_REFRESH);
        } else if (ret == 2) {
		    buybtn.SetActive (false);
		    alreadyBuy.SetActive (true);
        } else if (ret == 3) {
			if (_data.paySortID == 1) {
				Shop.ShowAskGoldShopPopup ();
			} else if (_data.paySortID == 2) {
				Shop.ShowAskJewelShopPopup ();
			}
        } else if (ret == 4) {
            Shop.ShowAskMembershipPopup ();
        } else if (ret == 5) {
            buybtn.SetActive (false);
            alreadyBuy.SetActive (true);

            ToastManager.Instance.SetToast (Localization.Get ("energybuywarn2"));

            AdbrixManager.Instance.SetClientPush (Shop.specialShopInfo.autoRenewTime, Localization.Get ("specialshopisrefresh"), ClientPushEventIDs.SPECIALSHOP_REFRESH);
        } else if (ret == 6) {
            buybtn.SetActive (false);
            alreadyBuy.SetActive (true);

            rec_data.ret = 5;
            switch ((SortID)_data.getSortID) {
                case SortID.ROD:
                case SortID.LINE:
                ToastManager.Instance.SetToast (Localization.Get ("mailwarn7"));
                break;

                case SortID.NORMAL_GOTCHA:
                GotchaResultUI.Create(0, rec_data, 0);
                break;

                case SortID.LUXURY_GOTCHA:
                GotchaResultUI.Create (1, rec_data, 0);
                break;
            }

            AdbrixManager.Instance.SetClientPush (Shop.specialShopInfo.autoRenewTime, Localization.Get ("specialshopisrefresh"), ClientPushEventIDs.SPECIALSHOP_REFRESH);
        } else if (ret == 7) {
		}
	}
}
