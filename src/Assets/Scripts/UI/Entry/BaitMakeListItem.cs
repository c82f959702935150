/*
 * Drives one area's bait-making slot. It shows a ready panel when nothing is being made, or a
 * making panel with the bait, its options and either a countdown or a finished state.
 * SetBaitMakeItem reads the area's making record from the inventory and picks the panel. The make,
 * boost and receive buttons open the recipe popup or send requests whose handlers update the
 * inventory, currency and panels. Every button handler reads _makingBait, goods or _areaID, so
 * SetBaitMakeItem must run first; boost and receive also need a making record.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaitMakeListItem : ListItem
{
    public GameObject readyInfo;
    public GameObject makingInfo;
    public GameObject iconSpot;
    public UILabel baitNameLb;
    public GameObject remainTime;
    public GameObject endTime;
    public UILabel areaNumLb;
    public UILabel licenseLb;
    public UISprite license;
    public UILabel option1;
    public UILabel option2;
    public FixedUILabel value1;
    public FixedUILabel value2;
    public MTimer remainTimer;
    public UISprite boostgoodsIcon;
    public UIPlayTween playMakingEffect;

    /// <summary>
    /// Making record for this area, or null while the slot shows the ready panel.
    /// </summary>
    MakingBaitInfo _makingBait;
    /// <summary>
    /// Store entry for the boost purchase; its pay currency and unit price set the boost cost and
    /// the shop fallback.
    /// </summary>
    FuncStoreGoods goods;
    uint _areaID;
    bool _bMaking;


    byte License
    {
        set
        {
            if (licenseLb == null) return;
            licenseLb.text = value.ToString();
            license.gradientTop = UIManager.Instance.licenseTopColors[value - 1];
            license.gradientBottom = UIManager.Instance.licenseBtColors[value - 1];
            // The area number label repeats the hundreds value shown on the license badge, e.g.
            // 305 shows 3.
            areaNumLb.text = value.ToString();
        }
    }

    public string BaitName
    {
        set
        {
            if (baitNameLb == null) return;
            baitNameLb.text = value;
        }
    }

    public void StartMakingBaitItem(uint area_id)
    {
        SetBaitMakeItem(area_id);
        playMakingEffect.Play(true);
    }

    public void SetBaitMakeItem(uint area_id)
    {
        _areaID = area_id;
        _bMaking = Inventory.Instance.ExistMakingBaitInfoByAreaID(_areaID);
        License = (byte)(area_id / 100);
        goods = Shop.GetFuncStoreGoods((int)FuncStoreGoods.ID.MAKEBAIT);
        SortID s = (SortID)goods.paySortID;
        // Only jewel or gold prices change the boost icon; any other currency leaves the sprite as
        // it was.
        if (s == SortID.JEWEL || s == SortID.GOLD)
        {
            boostgoodsIcon.spriteName = PopupComponent.CurrencyIcon((SortID)goods.paySortID);
        }

        if (_bMaking)
        {
            _makingBait = Inventory.Instance.GetMakingBaitInfoByAreaID(_areaID);
            readyInfo.SetActive(false);
            makingInfo.SetActive(true);
            var baitData = GameManager.Instance.GetBaitDataByID(_makingBait.BaitID);
            BaitName = baitData.BaitName;
            if (iconSpot != null)
            {
                GameObjectUtil.ClearChild(iconSpot.transform);
                BaitIcon.Create(iconSpot, baitData.iconID, _makingBait.BaitID, 10);
            }
            SetOption(_makingBait.BaitID);
            // End times are compared as UTC milliseconds; a time already past goes straight to the
            // finished state without starting a timer.
            if (UtcTime.NowMillis > _makingBait.MakingEndTime)
            {
                OnEndMakingBait();
            }
            else
            {
                OnStartMakingBait();
            }
        }
        else
        {
            _makingBait = null;
            readyInfo.SetActive(true);
            makingInfo.SetActive(false);
        }
    }

    void OnStartMakingBait()
    {
        remainTime.SetActive(true);
        endTime.SetActive(false);
        // Two-digit minutes and seconds, each followed by its localized unit word, so 5 min 7 s
        // reads 05 and 07.
        string format = ("{0:d2}" + Localization.Get("min") + " {1:d2}" + Localization.Get("sec"));
        // When the end time is reached the timer calls OnEndMakingBait, swapping the countdown for
        // the finished state.
        remainTimer.StartTimer(_makingBait.MakingEndTime, OnEndMakingBait, Timer_Display_Type.MIN_SEC, format);
    }

    void OnEndMakingBait()
    {
        remainTime.SetActive(false);
        endTime.SetActive(true);
    }

    void SetOption(uint bid)
    {
        if (option1 != null)
        {
            var baitData = GameManager.Instance.GetBaitDataByID(bid);

            // The same present-or-absent check on the first two Options values, here with
            // approximate zero tests. A lone second option takes the first slot under the
            // "option11" label.
            if (Mathf.Approximately(baitData.Options[0], 0f) && Mathf.Approximately(baitData.Options[1], 0f))
            {
                option1.cachedGameObject.SetActive(false);
                value1.cachedGameObject.SetActive(false);
                option2.cachedGameObject.SetActive(false);
                value2.cachedGameObject.SetActive(false);
            }
            else if (Mathf.Approximately(baitData.Options[0], 0f))
            {
                option1.cachedGameObject.SetActive(true);
                value1.cachedGameObject.SetActive(true);
                option1.text = Localization.Get("option11");
                value1.text = baitData.Options[1];
                option2.cachedGameObject.SetActive(false);
                value2.cachedGameObject.SetActive(false);
            }
            else if (Mathf.Approximately(baitData.Options[1], 0f))
            {
                option1.cachedGameObject.SetActive(true);
                value1.cachedGameObject.SetActive(true);
                option1.text = Localization.Get("option10");
                value1.text = baitData.Options[0];
                option2.cachedGameObject.SetActive(false);
                value2.cachedGameObject.SetActive(false);
            }
            else
            {
                option1.cachedGameObject.SetActive(true);
                value1.cachedGameObject.SetActive(true);
                option1.text = Localization.Get("option10");
                value1.text = baitData.Options[0];
                option2.cachedGameObject.SetActive(true);
                value2.cachedGameObject.SetActive(true);
                option2.text = Localization.Get("option11");
                value2.text = baitData.Options[1];
            }
        }
    }

    public void OnMakeBtn()
    {
        // Opens the recipe popup over the bait list's panel for this area.
        RecipeListPopup.CreateWithTargetPanel(BaitListUI.instance.scrollview.GetComponent<UIPanel>(), 1, _areaID);
    }

    public void OnBoostBtn()
    {
        // If the end time has already passed, no cost is asked; the slot just switches to
        // finished.
        if (UtcTime.NowMillis > _makingBait.MakingEndTime)
            OnEndMakingBait();
        else
        {
            int remainmin = UtcTime.GetRemainMinute(_makingBait.MakingEndTime);
            // Cost is the unit price times one plus each full ten minutes left. 25 minutes gives
            // 25 / 10 = 2, so 3 units; 9 minutes gives 1 unit.
            uint amount = (uint)((remainmin / 10) + 1) * goods.payAmount;
            PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("askcompletenow"), PopupType.CURRENCY, (SortID)goods.paySortID, amount, OnCompleteMaking);
        }
    }

    public void OnCompleteMaking()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // The shop version travels with the request; a LowVersion_for_Shop answer leads to the
        // popup below that returns to the entry scene.
        dic.Add("storeVer", Shop.funcVersion);
        dic.Add("baitID", _makingBait.BaitID);
        NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, (int)IEC_GAME.TcpIEC_USER_REQUEST, (int)IGG_USER_REQUEST.TcpIGG_COMPLETEMAKINGBAIT_REQ, OnCompleteMakingResult, dic);
    }

    void OnCompleteMakingResult(string json, int ret)
    {
        if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Success)
        {
            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
            // Success takes the jewel balance from the server before the bait is added to the
            // inventory.
            Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<uint>(dic, "userJewel");
            SetResultBait(dic);
        }
        else if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Failed_AlreadyComplete)
        {
            // Already finished on the server, so only the finished state is shown.
            OnEndMakingBait();
        }
        else if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Failed_NotEnoughUserCurrency)
        {
            // Opens the shop for the currency the boost is priced in; other currencies get no
            // prompt.
            switch ((SortID)goods.paySortID)
            {
                case SortID.GOLD:
                    Shop.ShowAskGoldShopPopup();
                    break;
                case SortID.JEWEL:
                    Shop.ShowAskJewelShopPopup();
                    break;
            }
        }
        else if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Failed_NotCompleteYet)
        {
            ToastManager.Instance.SetToast(Localization.Get("mailwarn7"));
        }
        else if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Failed_LowVersion_for_Shop)
        {
            PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("needshopupdate"), PopupType.OK, SortID.GOLD, 0, OnGoTitle);
        }
    }

    /// <summary>
    /// Returns to the entry scene from the lobby or from battle; in any other scene nothing
    /// happens.
    /// </summary>
    void OnGoTitle()
    {
        if (UIManager.Instance.onLobby)
            UIManager.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_ENTRY, true);
        else if (UIManager.Instance.onBattle)
            UIManager.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_ENTRY, true);
    }

    public void OnReceiveBtn()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("baitID", _makingBait.BaitID);
        NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, (int)IEC_GAME.TcpIEC_USER_REQUEST, (int)IGG_USER_REQUEST.TcpIGG_RECEIVE_BAIT_REQ, OnReceiveResult, dic);
    }

    void OnReceiveResult(string json, int ret)
    {
        if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Success)
        {
            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
            SetResultBait(dic);
        }
        else if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Failed_NotCompleteMaking)
        {
            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
            // The server still reports a making in progress. If it is this bait, the server's end
            // time replaces the local one and the countdown restarts; otherwise the slot falls
            // back to the ready panel.
            if (_makingBait.BaitID == MUtil.SafeGetValue<uint>(dic, "makingBaitID"))
            {
                _makingBait.MakingEndTime = MUtil.SafeGetValue<long>(dic, "makingEndTime");
                OnStartMakingBait();
            }
            else
            {
                readyInfo.SetActive(true);
                makingInfo.SetActive(false);
            }
        }
        else if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Failed_NotExistMakingBait)
        {
            ToastManager.Instance.SetToast(Localization.Get("mailwarn7"));
        }
    }
    void SetResultBait(Dictionary<string, object> dic)
    {
        // Places the finished bait in the inventory at the server's index, ID and amount. It then
        // removes the making record by bait ID and rebuilds the list so this slot redraws.
        long index = MUtil.SafeGetValue<long>(dic, "baitIDX");
        uint baitID = MUtil.SafeGetValue<uint>(dic, "baitID");
        uint amount = MUtil.SafeGetValue<uint>(dic, "amount");
        Inventory.Instance.Set(SortID.BAIT, index, baitID, amount);
        Inventory.Instance.DeleteMakingBaitInfo(_makingBait.BaitID);

        BaitListUI.instance.RefreshBaitList();
        ToastManager.Instance.SetToast(SortID.BAIT, baitID, 1);
    }
}
