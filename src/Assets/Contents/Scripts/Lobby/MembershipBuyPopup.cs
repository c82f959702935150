/*
 * Sells silver and gold memberships through in-app purchase. Both products are found in the
 * store's tab 4 (ordering 1 for silver, 2 for gold), and their localized prices are shown.
 * Purchases go ahead only when the user has no membership, and a successful purchase closes this
 * popup and opens MembershipInfoPopup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MembershipBuyPopup : DisappearPopupUI {
	
	public TogleObject toggleSilverBtn;
	public TogleObject toggleGoldBtn;
	
	public UILabel txtSilverCharge;
	public UILabel txtGoldCharge;
	
	public static void Create() {
		CoroutineManager.Instance.SetCoroutine(Load());
	}
	
	static IEnumerator Load ()
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","MembershipBuyPopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild (PopupManager.Instance.cachedGameObject, prefab);
		go.GetComponent<MembershipBuyPopup>().Init();
  	}
	
	void Init() {
		// Toggle state 1 is used when the user has no membership and state 0 when any membership
		// is active.
		if(Singleton<UserData>.Instance.MemberGrade == UserData.MembershipGrade.NONE) {
			toggleSilverBtn.SetTogleObject(1);
			toggleGoldBtn.SetTogleObject(1);
		} else {
			toggleSilverBtn.SetTogleObject(0);
			toggleGoldBtn.SetTogleObject(0);
		}

		GoodsInfo goodsInfo = Shop.storeInfo.data.Find(t => (t.tabNum == 4 && t.ordering == 1));
		txtSilverCharge.text = IAPManager.Instance.GetCharge(goodsInfo.productID);
		
		GoodsInfo goldGoodsInfo = Shop.storeInfo.data.Find(t => (t.tabNum == 4 && t.ordering == 2));
		txtGoldCharge.text = IAPManager.Instance.GetCharge(goldGoodsInfo.productID);
		
		Open ();
	}
	
	public void OnBuySilverMembershipBtn() {
		if(Singleton<UserData>.Instance.MemberGrade == UserData.MembershipGrade.NONE) {
			GoodsInfo goodsInfo = Shop.storeInfo.data.Find(t => (t.tabNum == 4 && t.ordering == 1));
			IAPManager.Instance.Purchase(goodsInfo.goodsID, goodsInfo.productID, onSuccessBuy);
		}
	}
	
	public void OnBuyGoldMembershipBtn() {
		if(Singleton<UserData>.Instance.MemberGrade == UserData.MembershipGrade.NONE) {
			GoodsInfo goodsInfo = Shop.storeInfo.data.Find(t => (t.tabNum == 4 && t.ordering == 2));
			IAPManager.Instance.Purchase(goodsInfo.goodsID, goodsInfo.productID, onSuccessBuy);
		}
	}
	
	/// <summary>
	/// The info popup is queued on onBack so it opens after this one has closed.
	/// </summary>
	public void onSuccessBuy() {
		onBack.AddListener(() => {
			MembershipInfoPopup.Create();
		});
		Back();
	}
}
