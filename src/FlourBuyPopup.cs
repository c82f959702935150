/*
 * Buys a flour item with gold. Create loads the prefab under the popup manager, and Init works out
 * how many the player can afford, capped at 100, and maps that range onto the slider. OnBuyBtn
 * sends the purchase, and OnBuy updates the balances from the reply. Depending on the result code,
 * it then plays the spend animation before syncing inventory and closing, redirects to the gold
 * shop, or shows a toast. bBlockTouch is set while a request is in flight and blocks both the buy
 * and back buttons.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class FlourBuyPopup : DisappearPopupUI
{
    public DetailBaitMatListItem flourinfo;

    public UILabel countLb;
    public UISlider countSlider;
    public UILabel chargeLb;

    int current_buy_count;
    int max_buy_count;
    float value_per_count;

    uint price;
    uint currentId;

    bool bBlockTouch = false;

    #region create

    /// <summary>
    /// Optional action passed to Create, attached to onBack in Back.
    /// </summary>
    public System.Action callbackEvent;

    public static void Create(uint id, System.Action action = null)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(id, action));
    }

    static IEnumerator Load(uint id, System.Action action)
    {
        AssetBundleRequest ar
            = AssetManager.LoadPrefabAsync("uiprefab", "FlourBuyPopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;
        GameObject go
            = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
        go.GetComponent<FlourBuyPopup>().Init(id, action);
    }

    void Init(uint id, System.Action action)
    {
        callbackEvent = action;

        bBlockTouch = false;

        currentId = id;
        flourinfo.SetFlour(id, 0);
        price = SingletonMonoBehaviour<GameManager>.Instance.GetFlourData(id).price;
        // Gold divided by price, capped at 100; for example, 950 gold at price 100 allows 9.
        max_buy_count = Mathf.Min((int)(Singleton<UserData>.Instance.Gold / price), 100);

        // With nothing affordable the slider is pinned at 0 and the count is 0. With one
        // affordable item it is pinned at 1. Otherwise the slider runs from one item at 0 to the
        // maximum at 1.
        if (max_buy_count == 0)
        {
            countLb.text = "0";
            countSlider.Set(0, false);
            current_buy_count = 0;
        }
        else if (max_buy_count == 1)
        {
            countLb.text = "1";
            value_per_count = 0;
            countSlider.Set(1.0f, false);
            current_buy_count = 1;
        }
        else
        {
            countLb.text = "1";
            // Slider distance per item; with a maximum of 5 each step is 0.25.
            value_per_count = 1.0f / (max_buy_count - 1);
            countSlider.Set(0f, false);
            current_buy_count = 1;
        }

        chargeLb.text = price.ToString();




        Open();
    }

    public override void Back()
    {
        base.Back();

        // The stored action is registered on onBack after base.Back has run.
        if(callbackEvent != null) {
            onBack.AddListener(() =>
            {
                callbackEvent();
            });
        }

    }
    #endregion

    

    public void OnSliderChanged()
    {
        // In the zero and one cases, any drag snaps the slider back to its pinned position.
        if(max_buy_count == 0)
        {
            countSlider.Set(0f, false);
        }
        else if(max_buy_count == 1)
        {
            countSlider.Set(1.0f, false);
        }
        else
        {
            // The count is the number of whole steps plus one; with a maximum of 5, a value of 0.6
            // gives floor(2.4) + 1 = 3, and a value of 1 gives 5.
            int cnt = Mathf.FloorToInt(UIProgressBar.current.value / value_per_count) + 1;
            if (current_buy_count != cnt)
            {
                current_buy_count = cnt;
                countLb.text = current_buy_count.ToString();
                chargeLb.text = (price * current_buy_count).ToString();
            }   
        }
    }

    public void OnBuyBtn()
    {
        // Set before sending and cleared only on codes that leave the popup open.
        if (bBlockTouch) return;
        bBlockTouch = true;

        // When nothing is affordable, no request is sent; the gold shop prompt appears instead.
        if (max_buy_count == 0)
        {
            Shop.ShowAskGoldShopPopup();
            bBlockTouch = false;
        }
        else
        {
            var param = new Dictionary<string, object>
            {
                { "sortID",     (int)SortID.FLOUR  },
                { "itemID",     currentId          }
            };

            param.Add("itemCount", current_buy_count);
            SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11003, 1301, OnBuy, param);
        }

    }

    void EndBuy()
    {
        // The inventory UI refresh, toast and close wait until InvenSync calls back. The refresh
        // is skipped when the inventory UI is not open.
        Singleton<Inventory>.Instance.InvenSync(() =>
        {
            if (InventoryUI.Instance != null)
            {
                InventoryUI.Instance.RefreshItems();
            }
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("buysuccess"));
            Back(); 
        });
    }

    void OnBuy(string json, int ret)
    {
        // Every positive code updates gold and jewel before branching. Code 1 animates and
        // finishes the purchase, 2 closes and then offers the gold shop, 3 and 4 show toasts, and
        // 90 only unblocks. Any other positive code leaves input blocked.
        if(ret  > 0)
        {
            Dictionary<string, object> retObject = MUtil.GetDictionaryByJson(json);
            Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<uint>(retObject, "userGold");
            Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<uint>(retObject, "userJewel");

            if (ret == 1)
            {
                SingletonMonoBehaviour<PopupManager>.Instance.PlayUseGold(chargeLb.cachedTransform.position, EndBuy);
            }
            else if (ret == 2)
            {
                onBack.AddListener(() =>
                {
                    Shop.ShowAskGoldShopPopup();
                });
                Back();
            }
            else if(ret == 3)
            {
                SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("cannotbuyitem"));
                bBlockTouch = false;
            }
            else if(ret == 4)
            {
                SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("invenfull"));
                bBlockTouch = false;
            }
            else if(ret == 90)
            {
                bBlockTouch = false;
            }
        }
        else
        {
            bBlockTouch = false;
        }
    }

    /// <summary>
    /// Back is ignored while a purchase is in flight.
    /// </summary>
    public void OnBackBtn()
    {
        if(bBlockTouch) { return; }
        Back();
    }
}
