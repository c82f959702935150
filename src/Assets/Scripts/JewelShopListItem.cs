/*
 * Shows one jewel package in the shop from store data and the in-app purchase price.
 */
using UnityEngine;

public class JewelShopListItem : ListItem
{
	public int goodsid;

	public string id;

	public UILabel amount;

	public GameObject eventTag;

	public GameObject hotTag;

	public FixedUILabel bonusAmount;

	public UILabel chargeLabel;

	public UILabel goodsname;

	public void Init()
	{
		this.eventTag.SetActive(false);
		this.hotTag.SetActive(false);
		// goodsid must match an entry in the store data. Find returns null otherwise, and the next
		// line then fails.
		GoodsInfo goodsInfo = Shop.storeInfo.data.Find((GoodsInfo t) => t.goodsID == this.goodsid);
		this.amount.text = goodsInfo.getAmount.ToString();
		this.goodsname.text = Localization.Get("sortid2") + " " + goodsInfo.getAmount;
		// The price text comes from IAPManager by the string id, not by goodsid.
		this.chargeLabel.text = SingletonMonoBehaviour<IAPManager>.Instance.GetCharge(this.id);
	}

	public void OnBuyBtn()
	{
		SingletonMonoBehaviour<ToastManager>.Instance.SetToast("준비중입니다.");
	}
}
