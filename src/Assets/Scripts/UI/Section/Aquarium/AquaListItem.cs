/*
 * Shows one area's fish tank: its level, the stored count against the tank size for that level,
 * markers, and an expand button that buys the next level. Level must be applied before Capacity,
 * because the capacity setter looks up the size for _Level; Init keeps that order. Expansion runs
 * OnExpandBtn, then the price popup, then CheckExpandCurrency and the server request. OnExpand
 * finally updates currency, level and the capacity display.
 */
using UnityEngine;
using System.Collections.Generic;

public class AquaListItem : ListItem
{
    /// <summary>
    /// Area key used for the tank, shop, area-name and aquarium lookups.
    /// </summary>
    public int areaNum;
    public FixedUILabel capacity;
    public GameObject fullMarker;
    public FixedUILabel aquaLv;
    public GameObject maxLvMarker;
    public GameObject reddot;
    public GameObject disabler;
    public GameObject expandBtn;

    const byte baseCapacity = 3;
    /// <summary>
    /// Level at which the expand button is hidden and the max marker shown.
    /// </summary>
    const byte MaxLevel = 5;

    byte _sortid;
    uint _amount;

    bool IsMaxLv
    {
        get
        {
            return _Level == MaxLevel;
        }
    }

    /// <summary>
    /// Backing level, read by the capacity setter and the expand price lookup.
    /// </summary>
    byte _Level;
    byte Level
    {
        set
        {
            _Level = value;
            maxLvMarker.SetActive(IsMaxLv);
            aquaLv.text = value;
            expandBtn.SetActive(!IsMaxLv);
        }
    }

    byte _capacity;
    byte Capacity
    {
        set
        {
            _capacity = value;
            int curCap = Shop.GetFishtankExpandInfo(areaNum, _Level).fishtankSize;
            // Full only when the count equals the size for the current level. Size 6 holding 6
            // turns the label red and shows the marker; 5 of 6 stays white.
            if (curCap == value)
            {
                fullMarker.SetActive(true);
                capacity.uiLabel.color = Color.red;
            }
            else
            {
                fullMarker.SetActive(false);
                capacity.uiLabel.color = Color.white;
            }
            capacity.SetText(value, curCap);
        }
    }

    bool Reddot
    {
        set
        {
            if (reddot == null)
                return;
            reddot.SetActive(value);
        }
    }

    bool Disabler
    {
        set
        {
            if (disabler == null)
                return;
            disabler.SetActive(value);
        }
    }

    public void OnEnterButton()
    {
        Aquarium.Instance.OpenTank(this.areaNum);
    }

    public void Init(byte lv, byte cap, bool existmax, bool opened)
    {
        Level = lv;
        Capacity = cap;
        Reddot = existmax;
        Disabler = !opened;
    }
    public void OnExpandBtn()
    {
        if(IsMaxLv)
        {
            ToastManager.Instance.SetToast(Localization.Get("alreadymaxlv"));
            return;
        }

        string msg = string.Format(Localization.Get("askfishtankexpand"), Singleton<StageManager>.Instance.GetAreaName(areaNum));
        // The price comes from the entry for the current level and is cached in _sortid and
        // _amount for the charge check after the popup.
        FishtankStoreGoods info = Shop.GetFishtankExpandInfo(areaNum, _Level);

        _sortid = info.paySortID;
        _amount = info.payAmount;
        PopupManager.Instance.ShowPopup(string.Empty, msg, PopupType.CURRENCY, (SortID)_sortid, _amount, CheckExpandCurrency, null);
    }

    void CheckExpandCurrency()
    {
        // Nothing is sent when the local balance check fails.
        if(UserData.Instance.CheckCharge((SortID)_sortid, _amount))
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("storeVer", Shop.fishtankStoreVersion);
            dic.Add("fishtankAreaID", areaNum);

            NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, (int)IEC_GAME.TcpIEC_GOODS_REQUEST, (int)IGG_GOODS_REQUEST.TcpIGG_FISHTANK_EXPAND_REQ, OnExpand, dic);
        }
    }

    void OnExpand(string json, int ret)
    {
        if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Success)
        {
            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
            UserData.Instance.Gold = MUtil.SafeGetValue<ulong>(dic, "userGold");
            UserData.Instance.Jewel = MUtil.SafeGetValue<ulong>(dic, "userJewel");
            Level = MUtil.SafeGetValue<byte>(dic, "fishtankLV");
            // The level is updated first, so re-applying the stored count next compares it with
            // the new level's tank size and recomputes the full marker and colour.
            Aquarium.serverAqua.SetTankLv(areaNum, _Level);
            Capacity = _capacity;
            ToastManager.Instance.SetToast(Localization.Get("buysuccess"));
        }
        else if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Failed_AlreadyByeMaxCount)
        {
            ToastManager.Instance.SetToast(Localization.Get("alreadymaxlv"));
        }
        else if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Failed_NotEnoughUserCurrency)
        {
            uint amount = 0;
            byte sortid = 0;
            Aquarium.CheckExpandPrice(areaNum, _Level, ref sortid, ref amount);
        }
        else if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Failed_LowVersion_for_Shop)
        {
            PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("needshopupdate"), PopupType.OK, SortID.GOLD, 0, OnGoTitle, null);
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
}
