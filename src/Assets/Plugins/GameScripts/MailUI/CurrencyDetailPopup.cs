/*
 * Shows a currency attachment from a mail and claims it. Create runs Load on the shared coroutine
 * runner. Load loads the prefab asynchronously, adds it under the popup root and calls Init. Init
 * fills the icon, the localized name and the amount from the mail item, then opens the popup.
 * OnReceiveBtn sends packet 1601 with the item's itemIDX. OnRcv applies the answer and closes
 * through the disappear tween. Any warning for ret 2 or 3 is added to onBack, so it appears only
 * after the popup has closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// 우편 재화(골드, 보석, 에너지, 길드코인 등) 상세 및 수령 팝업
public class CurrencyDetailPopup : DisappearPopupUI
{
	public UISprite icon;
	public UILabel nameLb;
	public UILabel amountLb;

	MailUI.ItemData _item;

	public static void Create(MailUI.ItemData item) { SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(item)); }

	static IEnumerator Load(MailUI.ItemData item)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "CurrencyDetailPopup");
		yield return ar;

		GameObject prefab = ar.asset as GameObject;
		NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab).GetComponent<CurrencyDetailPopup>().Init(item);
	}

	void Init(MailUI.ItemData item)
	{
		_item = item;
		icon.spriteName = PopupComponent.CurrencyIcon((SortID)item.sortID);
		icon.MakePixelPerfect();
		// The key is "sortid" followed by the raw sortID number, so a sortID of 8 reads "sortid8".
		nameLb.text = Localization.Get("sortid" + item.sortID);
		amountLb.text = item.amount.ToString();
		Open(2);
	}

	public void OnReceiveBtn()
	{
		Dictionary<string, object> sendDic = new Dictionary<string, object>() {
			{"itemIDX", _item.itemIDX}
		};

		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11006, 1601, OnRcv, sendDic, true, true, PopupType.YES_NO);
	}

	void OnRcv(string json, int ret)
	{
		// Any ret other than 1, 2 or 3 does nothing, so the popup stays open.
		if (ret == 1)
		{
			GotchaResult result = JsonUtility.FromJson<GotchaResult>(json);
			_item.received = 1;

			Singleton<UserData>.Instance.Gold = result.userGold;
			Singleton<UserData>.Instance.Jewel = result.userJewel;
			Singleton<UserData>.Instance.energyTime = result.energyTime;
			Singleton<UserData>.Instance.Energy = result.energy;
			Singleton<UserData>.Instance.MaxExp = result.userNextEXP;
			Singleton<UserData>.Instance.NowExp = result.userEXP;

			// Gold, jewel, energy and exp come back as totals and are assigned. These four kinds
			// are raised by the mail's own amount instead.
			switch ((SortID)_item.sortID)
			{
				case SortID.GUILD_COIN: Singleton<UserData>.Instance.GuildCoin += _item.amount; break;
				case SortID.OPTIONCHG: Singleton<Inventory>.Instance.optionKindChange += _item.amount; break;
				case SortID.OPTIONCNT: Singleton<Inventory>.Instance.optionCountChange += _item.amount; break;
				case SortID.OPTIONUNDO: Singleton<Inventory>.Instance.optionBackChange += _item.amount; break;
			}

			SingletonMonoBehaviour<ToastManager>.Instance.SetToast((SortID)_item.sortID, _item.itemID, _item.amount);
			Back();
		}
		else if (ret == 2)
		{
			// The listener runs after the close, removes the current letter and then shows the
			// warning.
			onBack.AddListener(() =>
			{
				MailUI.Instance.RemoveLetter(ItemMailListItem.currentLetterIdx);
				SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("mailwarn4"), PopupType.OK);
			});
			Back();
		}
		else if (ret == 3)
		{
			// The item is marked received without touching the user totals.
			_item.received = 1;
			onBack.AddListener(() => { SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("mailwarn5"), PopupType.OK); });
			Back();
		}
	}
}
