/*
 * Shows a confirmation popup for selling one fish from the tank and, once the server accepts the
 * sale, updates the player's balances and removes that fish from the tank list. Create starts a
 * coroutine that loads the prefab, attaches it under the popup manager and calls Init, which fills
 * the preview item and opens the popup. OnYes sends the sale request with OnDump as its callback.
 * On success, a currency fly-in animation plays, and OnCurrencyIn applies the stored gold and
 * jewel values only when that animation finishes. sellBtn.enabled also works as a busy flag shared
 * by OnYes, OnCancel and OnDump.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FishSellPopup : DisappearPopupUI
{
    public Color rareColor;
    public Color bigColor;
    public Color normalColor;
    public UISprite iconFrm;

    public FishListItem dumpItem;
    public UISprite fishIcon;

    public GameObject grownTag;

    private AquaFishData _data;

    public UIButton sellBtn;

    /// <summary>
    /// Balances returned by the server, held between OnDump and the end of the fly-in animation,
    /// when OnCurrencyIn writes them to UserData.
    /// </summary>
    ulong ngold = 0;
    ulong njewel = 0;

    #region create

    public static void Create(AquaFishData fish)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(fish));
    }

    static IEnumerator Load(AquaFishData fish)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "FishSellPopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;
        GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
        go.GetComponent<FishSellPopup>().Init(fish);
    }

    void Init(AquaFishData fish)
    {
        _data = fish;

        // The grown tag shows only when growState is exactly 2.
        grownTag.SetActive(fish.growState == 2);

        dumpItem.FishName = ServerFishData.GetFishName(fish.fishID);
        dumpItem.Star = fish.Star;
        if(ConfigUI.FeetOn)
        {
            dumpItem.weight.textFormat = "{0:n2}ft";
        }
        else
        {
            dumpItem.weight.textFormat = "{0:n2}cm";
        }

        dumpItem.Weight = fish.Weight;

        dumpItem.Price = fish.Price;
        dumpItem.PriceIcon = fish.PriceType;

        dumpItem.Rare = fish.Rare;
        dumpItem.Wild = fish.Wild;

        // The second argument is true only when AppearID equals 1.
        fishIcon.spriteName = ServerFishData.GetFishIconSpritename(fish.fishID, fish.AppearID == 1);

        // Big-and-rare must be tested first, or such a fish would fall into the Big branch. It
        // gets a white tint with a gradient, while the other three cases use their inspector
        // colour with the gradient off.
        if (fish.Big && fish.Rare)
        {
            iconFrm.color = Color.white;
            iconFrm.applyGradient = true;
        } 
        else if(fish.Big)
        {
            iconFrm.color = bigColor;
            iconFrm.applyGradient = false;
        }
        else if(fish.Rare)
        {
            iconFrm.color = rareColor;
            iconFrm.applyGradient = false;
        }
        else
        {
            iconFrm.color = normalColor;
            iconFrm.applyGradient = false;
        }
        // Clearing the busy flag here lets OnYes and OnCancel respond.
        sellBtn.enabled = true;
        Open();
    }
    #endregion

    public void OnYes()
    {
        // The button stays disabled from the send until OnDump runs, so a second tap returns here
        // and cannot send a duplicate sale.
        if (sellBtn.enabled == false) return;
        sellBtn.enabled = false;


        var param = new Dictionary<string, object>
        {
            {"fishList",    _data.fishtankIDX },

        };
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11004, 1403, OnDump, param);
    }

    public void OnCancel()
    {
        // Cancel is ignored while a sale request is outstanding, so the popup cannot close before
        // OnDump runs.
        if (sellBtn.enabled == false) return;
        Back();
    }

    void OnDump(string json, int ret)
    {
        // ret 1 is success, ret 2 shows the lock toast, and any other code just re-enables the
        // button. On success, only GOLD and JEWEL price types start an animation, and OnCurrencyIn
        // is reached only through those two animations.
        if (ret == 1)
        {
            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
            ngold = MUtil.SafeGetValue<ulong>(dic, "userGold");
            njewel = MUtil.SafeGetValue<ulong>(dic, "userJewel");
            if (_data.PriceType == SortID.GOLD)
            {
                SingletonMonoBehaviour<PopupManager>.Instance.PlayGoldIn(dumpItem.priceIcon.cachedTransform.position, SingletonMonoBehaviour<TopUserInfo>.Instance.userInfo.goldLabel.cachedTransform.position, OnCurrencyIn);
            }
            else if (_data.PriceType == SortID.JEWEL)
            {
                SingletonMonoBehaviour<PopupManager>.Instance.PlayJewelIn(dumpItem.priceIcon.cachedTransform.position, SingletonMonoBehaviour<TopUserInfo>.Instance.userInfo.jewelLabel.cachedTransform.position, OnCurrencyIn);
            }
        }
        else if (ret == 2)
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("lockstate"));
            sellBtn.enabled = true;
        }
        else
        {
            sellBtn.enabled = true;
        }
    }

    /// <summary>
    /// The balances are applied first. Then this popup and the detail popup close, and finally the
    /// sold fish is removed from the tank list.
    /// </summary>
    void OnCurrencyIn()
    {
        Singleton<UserData>.Instance.Gold = ngold;
        Singleton<UserData>.Instance.Jewel = njewel;

        Back();
        Aquarium.Instance.detailPopup.Back();

        Aquarium.Instance.inTank.DeleteFishTankListItem(_data);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The reference is dropped once the popup is destroyed.
        _data = null;
    }
}
