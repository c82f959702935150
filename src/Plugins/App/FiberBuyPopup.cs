/*
 * Lets the player buy a chosen number of fibers with gold. Create loads the prefab asynchronously
 * under the PopupManager object. Init reads the unit price, caps the count by gold and by 100, and
 * sets up the slider. OnSliderChanged turns the slider value into a count, and OnBuyBtn sends the
 * purchase while bBlockTouch is held until OnBuy handles the reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FiberBuyPopup : DisappearPopupUI
{
    public FiberListItem fiberInfo;
    public UILabel countLb;
    public UISlider countSlider;
    public UILabel chargeLb;

    int current_buy_count;
    int max_buy_count;

    /// <summary>
    /// Slider distance between two counts, equal to 1/(max_buy_count-1). It is set only when more
    /// than one fiber can be bought.
    /// </summary>
    float value_per_count;
    uint price;
    uint currentId;

    /// <summary>
    /// Set while a purchase request is pending, so repeated taps send nothing.
    /// </summary>
    bool bBlockTouch;

    public static void Create(uint id) { SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(id)); }

    static IEnumerator Load(uint id)
    {
        //팝업 프리팹 로드
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "FiberBuyPopup");
        yield return ar;

        GameObject prefab = ar.asset as GameObject;
        GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);

        go.GetComponent<FiberBuyPopup>().Init(id);
    }

    void Init(uint id)
    {
        bBlockTouch = false;
        currentId = id;

        fiberInfo.SetFiber(id, 0);

        price = SingletonMonoBehaviour<GameManager>.Instance.GetFiberDataByID(id).price;

        // The integer division rounds down: 2500 gold at price 300 gives 8, and the cap keeps the
        // result at most 100.
        max_buy_count = Mathf.Min((int)(Singleton<UserData>.Instance.Gold / price), 100);

        // With none affordable the count is 0, and with one the slider is pinned at its end.
        // Otherwise the slider starts at 0 for a count of 1.
        if (max_buy_count == 0)
        {
            countLb.text = "0";
            countSlider.Set(0, false);
            current_buy_count = 0;
        }
        else if (max_buy_count == 1)
        {
            countLb.text = "1";
            value_per_count = 0f;
            countSlider.Set(1, false);
            current_buy_count = 1;
        }
        else
        {
            countLb.text = "1";
            value_per_count = 1f / (max_buy_count - 1);
            countSlider.Set(0, false);
            current_buy_count = 1;
        }

        chargeLb.text = price.ToString();
        Open();
    }

    public void OnSliderChanged()
    {
        if (max_buy_count == 0)
        {
            countSlider.Set(0, false);
        }
        else if (max_buy_count == 1)
        {
            countSlider.Set(1, false);
        }
        else
        {
            // With max_buy_count 5 the step is 0.25, so value 0.6 gives floor(2.4)+1 = 3 and value
            // 1 gives 5. The labels change only when the count changes.
            int count = Mathf.FloorToInt(UIProgressBar.current.value / value_per_count) + 1;

            if (current_buy_count != count)
            {
                current_buy_count = count;

                countLb.text = current_buy_count.ToString();
                chargeLb.text = (price * current_buy_count).ToString();
            }
        }
    }

    public void OnBuyBtn()
    {
        if (bBlockTouch)
            return;

        bBlockTouch = true;

        if (max_buy_count == 0)
        {
            Shop.ShowAskGoldShopPopup();
            bBlockTouch = false;
        }
        else
        {
            Dictionary<string, object> sendDic = new Dictionary<string, object>() {
				{ "sortID", (int)SortID.FIBER },
				{ "itemID", currentId }
			};

            sendDic.Add("itemCount", current_buy_count);

            SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(
                GameManager.GameIP, 11003, 1301, OnBuy, sendDic);
        }
    }

    void EndBuy()
    {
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

    /// <summary>
    /// Any positive code refreshes gold and jewels. Code 1 plays the gold animation, then syncs and
    /// closes, keeping touches blocked. Code 2 closes and then asks about the gold shop. Codes 3, 4
    /// and 90 unblock touches, with a toast for 3 and 4. Any other positive code leaves touches
    /// blocked.
    /// </summary>
    void OnBuy(string json, int ret)
    {
        if (ret > 0)
        {
            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
            Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<uint>(dic, "userGold");
            Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<uint>(dic, "userJewel");

            if (ret == 1)
            {
                SingletonMonoBehaviour<PopupManager>.Instance.PlayUseGold(chargeLb.cachedTransform.position, EndBuy);
            }
            else if (ret == 2)
            {
                this.onBack.AddListener(() => { Shop.ShowAskGoldShopPopup(); });
                Back();
            }
            else if (ret == 3)
            {
                SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("cannotbuyitem"));
                bBlockTouch = false;
            }
            else if (ret == 4)
            {
                SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("invenfull"));
                bBlockTouch = false;
            }
            else if (ret == 90)
            {
                bBlockTouch = false;
            }
        }
        else
        {
            bBlockTouch = false;
        }
    }
}
