/*
 * Shows a popup for one received reward. Create loads the prefab synchronously, attaches it under
 * the popup manager and calls Init, which picks the display for the reward's SortID.
 */
using UnityEngine;

public class GetPopup : DisappearPopupUI
{
    public GameObject currencyInfo;
    public UISprite currencyIcon;
    public UILabel currencyAmount;

    public FiberListItem fiberinfo;

    public BaitListItem baitInfo;

    public DetailBaitMatListItem baitmatinfo;

    #region create
    public static void Create(SortID sid, uint iid, uint amount)
    {
        var prefab = AssetManager.LoadPrefab("uiprefab", "GetPopup", "Assets/Contents/Prefab/Lobby/GetPopup.prefab");
        var go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
        go.GetComponent<GetPopup>().Init(sid, iid, amount);
    }

    void Init(SortID sid, uint iid, uint amount)
    {
        // ROD, LINE and LURE show nothing but still open the popup. GOLD, JEWEL and any unlisted
        // SortID show a currency icon with the amount. Bait is always shown with a count of 1,
        // while fiber, fishmeal and flour show the given amount.
        switch (sid)
        {
            case SortID.ROD:
            case SortID.LINE:
            case SortID.LURE:
                break;
            case SortID.GOLD:
            case SortID.JEWEL:
                currencyInfo.SetActive(true);
                currencyIcon.spriteName = PopupComponent.CurrencyIcon(sid);
                currencyAmount.text = amount.ToString();
                break;
            case SortID.BAIT:
                baitInfo.cachedGameObject.SetActive(true);
                baitInfo.SetBait(iid, 1);
                break;
            case SortID.FIBER:
                fiberinfo.cachedGameObject.SetActive(true);
                fiberinfo.SetFiber(iid, amount);
                break;
            case SortID.FISHMEAL:
                baitmatinfo.SetFishmeal(iid, amount);
                baitmatinfo.gameObject.SetActive(true);
                break;
            case SortID.FLOUR:
                baitmatinfo.SetFlour(iid, amount);
                baitmatinfo.gameObject.SetActive(true);
                break;
            default:
                currencyInfo.SetActive(true);
                currencyIcon.spriteName = PopupComponent.CurrencyIcon(sid);
                currencyAmount.text = amount.ToString();
                break;
        }
        Open();
    }
    #endregion
}
