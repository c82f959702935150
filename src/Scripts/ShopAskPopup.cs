/*
 * Purchase confirmation popup: Create instantiates it under PopupManager's object, and Init keeps
 * the price and the callback, fills iteminfo and opens it. On Yes the popup closes, then onYes
 * runs only when CheckCharge accepts the price.
 */
using System;
using UnityEngine;

/// 구매 확인 팝업: 살 아이템과 가격을 보여주고 확인시 구매한다.
public class ShopAskPopup : DisappearPopupUI
{
	public SpecialListItem iteminfo;

	private SortID paySortID;
	private uint payAmount;
	private Action onYes;

	public static void Create(SortID sid, uint itemid, uint amount, SortID paysid, uint payamount, Action onyes)
	{
		GameObject prefab = AssetManager.LoadPrefab("uiprefab", "ShopAskPopup", "Assets/Contents/Prefab/Lobby/ShopAskPopup.prefab");
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		go.GetComponent<ShopAskPopup>().Init(sid, itemid, amount, paysid, payamount, onyes);
	}

	void Init(SortID sid, uint itemid, uint amount, SortID paysid, uint payamount, Action onyes)
	{
		paySortID = paysid;
		payAmount = payamount;
		onYes = onyes;
		iteminfo.SetShopData(sid, itemid, amount, paysid, payamount);
		Open();
	}

	public void OnYesBtn()
	{
		// The popup closes before the charge check, so it is gone whether or not the purchase goes
		// ahead; a null onYes does nothing.
		Back();
		// 재화가 부족하면 CheckCharge 가 상점으로 유도한다
		if (Singleton<UserData>.Instance.CheckCharge(paySortID, payAmount) && onYes != null)
			onYes();
	}
}
