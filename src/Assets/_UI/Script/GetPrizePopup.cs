/*
 * Shows a single prize and hands it over when claimed. Create loads the prefab asynchronously,
 * adds it under the popup root and passes the prize to Init, which fills either the currency box
 * or the fiber box. OnGetBtn claims only once. It blocks input, registers a back handler that
 * closes the PvE result, and either flies gold, jewel or energy to the top bar or handles other
 * prizes directly. It then calls Back, which closes the popup and lifts the input blocks.
 */
using System.Collections;
using UnityEngine;

public class GetPrizePopup : DisappearPopupUI
{
    public UISprite icon;
    public UILabel amountLb;

    public GameObject currencyBox;
    public GameObject fiberBox;

    FiberListItem fiberlistitem;

    public UILabel txtExplain;

    SortID _sortID;
    long _indenIDX;
    int _itemID;
    uint _amount;
    bool bGetReward = false;

    public static void Create(AppearType type, SortID sort_id, long inven_idx, int item_id, uint amount)
    {
        CoroutineManager.Instance.SetCoroutine(Load(type, sort_id, inven_idx, item_id, amount));
    }

    static IEnumerator Load(AppearType type, SortID sort_id, long inven_idx, int item_id, uint amount)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "GetPrizePopup");

        yield return ar;

        GameObject prefab = ar.asset as GameObject;

        GameObject go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);
        go.GetComponent<GetPrizePopup>().Init(type, sort_id, inven_idx, item_id, amount);
    }

    void Init(AppearType type, SortID sort_id, long inven_idx, int item_id, uint amount)
    {
        this._sortID = sort_id;
        this._indenIDX = inven_idx;
        this._itemID = item_id;
        this._amount = amount;
       
        // Only the CAN and CHEST appear types get an explanation text; every other type leaves it
        // empty.
        if(type == AppearType.CAN)
            this.txtExplain.text = Localization.Get("recyclegold");
        else if(type == AppearType.CHEST)
            this.txtExplain.text = Localization.Get("getchestitem");
        else
            this.txtExplain.text = string.Empty;

        // Gold, jewel, energy and both gotcha types show an icon and an amount, and fiber shows a
        // fiber item. Any other sort ID toggles neither box.
        if(this._sortID == SortID.GOLD || this._sortID == SortID.JEWEL || this._sortID == SortID.ENERGY
            || this._sortID == SortID.NORMAL_GOTCHA || this._sortID == SortID.LUXURY_GOTCHA)
        {
            this.currencyBox.SetActive(true);
            this.fiberBox.SetActive(false);

            icon.spriteName = PopupComponent.CurrencyIcon(this._sortID);
            icon.MakePixelPerfect();

            amountLb.text = amount.ToString();
        }
		else if(this._sortID == SortID.FIBER)
		{
            this.currencyBox.SetActive(false);
            this.fiberBox.SetActive(true);

            this.fiberlistitem = fiberBox.GetComponent<FiberListItem>();
            this.fiberlistitem.SetFiber((uint)this._itemID, this._amount);
        }

        Open();
    }

    void OnEnable()
    {
        // Clears both input blocks whenever the popup is enabled.
        UIManager.Instance.keyBlock = false;
        UIManager.Instance.touchBlock = false;
    }

    public void OnGetBtn()
    {
        // bGetReward makes the claim run only once, even if both the button and Back fire.
        if(bGetReward) return;

        UIManager.Instance.keyBlock = true;
        UIManager.Instance.touchBlock = true;

        bGetReward = true;

        this.onBack.AddListener(
            ()=>{
                BattleUI.Instance.pveResult.CloseResult();
            }
        );
        
        // When no UIButton triggered the call, as when Back claims the prize, the fly animation
        // starts from the icon.
        Vector3 startPos = UIButton.current != null ? UIButton.current.transform.position : icon.transform.position;

        if(this._sortID == SortID.GOLD)
        {
            PopupManager.Instance.PlayGoldIn(startPos, Singleton<TopUserInfo>.Instance.userInfo.goldLabel.cachedTransform.position, Back);
        }
        else if(this._sortID == SortID.JEWEL)
        {
            PopupManager.Instance.PlayJewelIn(startPos, Singleton<TopUserInfo>.Instance.userInfo.jewelLabel.cachedTransform.position, Back);
        }
        else if(this._sortID == SortID.ENERGY)
        {
            PopupManager.Instance.PlayEnergyIn(startPos, Singleton<TopUserInfo>.Instance.userInfo.currenEnergyLabel.cachedTransform.position, Back);
        }
        else if(this._sortID == SortID.NORMAL_GOTCHA || this._sortID == SortID.LUXURY_GOTCHA)
        {
            // Gotcha rewards add nothing to the inventory here; only a toast is shown before the
            // popup closes.
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("sendrewardmail"));

            Back();
        }
        else if(this._sortID == SortID.FIBER)
        {
            Inventory.Instance.Add(this._sortID, this._indenIDX, (uint)this._itemID, this._amount);

			Back();
        }
    }

	/// <summary>
	/// Backing out before claiming claims the prize first. OnGetBtn then calls Back again with
	/// bGetReward set, which closes the popup and lifts the input blocks.
	/// </summary>
	public override void Back ()
	{
        if(bGetReward)
        {
            base.Back();

            UIManager.Instance.keyBlock = false;
            UIManager.Instance.touchBlock = false;
        }
        else
        {
		    OnGetBtn();
        }
	}
}
