/*
 * Shows the details of one aquarium fish and drives the view of its feeding cycle. Init spawns the
 * fish model into fishSpot and calls ResetInfo, which picks one of three panels from growState and
 * growEndTime: not fed, feeding, or finished. While the fish is feeding, feedTimer counts down to
 * growEndTime and calls OnGrowEnd. During the same period FixedUpdate moves the progress bar and
 * reveals the present button once the first bonus time has passed. Boost, present and lock
 * requests go to the server, and their replies update _data before the panels are redrawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FishDetailPopup : CachedMonoBehaviour
{
    /// <summary>
    /// Feed durations are in milliseconds: 4 hours is 14,400,000 and 24 hours is 86,400,000. They
    /// serve as the denominator of the progress bar.
    /// </summary>
    private const long normalFeedTime = 4 * 60 * 60 * 1000;
    private const long rareFeedTime = 24 * 60 * 60 * 1000;

    public Color nofeedShineColor;
    public Color feedingShineColor;

    public Color rareColor;

    public Color bigColor;
    public Color disableColor;

    public UI2DSprite sunshine;

    public GameObject nofeedInfo;
    public GameObject feedingInfo;
    public GameObject endfeedInfo;

    public MTimer feedTimer;

    public GameObject lockbtn;
    public GameObject unlockbtn;

    public GameObject feedingPresent;
    
    public UIProgressBar feedProgress;

    public FishListItem nofeedFishInfo;
    public FishListItem feedingPreFishInfo;
    public FishListItem feedingAfterFishInfo;
    public FishListItem endfeedFishInfo;

    public Transform fishSpot;
    public UISprite boostIcon;

    public AssetLoadInfo sellPopupinfo;

    /// <summary>
    /// OnDisable clears this, so Init must run again before any handler uses it after the popup has
    /// been hidden.
    /// </summary>
    public AquaFishData _data { get; private set; }
    /// <summary>
    /// This is nonzero only while the feeding panel is shown, and FixedUpdate skips all of its work
    /// when it is 0.
    /// </summary>
    private long feedTime;

    private void OnDisable()
    {
        _data = null;

        Aquarium.Instance.inTank.SetCursor(false);
    }

    public void ResetInfo()
    {
        // Any growState other than the three handled here leaves the panels unchanged.
        if (_data.growState == (byte)FeedState.NOFEED)
        {
            SetNoFeedInfo();
        }
        else if (_data.growState == (byte)FeedState.ONFEED)
        {
            // A feed whose end time has already passed is shown as finished without waiting for
            // the timer.
            if (_data.growEndTime < UtcTime.NowMillis)
                SetEndFeedInfo();
            else
                SetFeedingInfo();
        }
        else if (_data.growState == (byte)FeedState.BOOST)
        {
            // A boosted fish has completed its growth, so it gets the finished panel.
            SetEndFeedInfo();
        }
    }

    public void Init(AquaFishData data)
    {
        _data = data;
        // Removes the previous fish model so that only one model is shown when Init is called
        // again.
        GameObjectUtil.ClearChild(fishSpot);

        var sfish = GameManager.Instance.GetFishDataByID(data.fishID);

        var ifish = NGUITools.AddChild(fishSpot.gameObject, sfish.Prefab);
        var scaler = sfish.GetFishScale();
        ifish.transform.localScale = GameObjectUtil.CreateVector3(scaler.uiscale);
        ifish.transform.localRotation = Quaternion.identity;
        ifish.transform.localPosition = new Vector3(FishScale.uix[scaler.uiXIndex], 0f, 0f);
        var fmi = ifish.GetComponent<FishMaterialInfo>();
        // appearAreaID / 100 uses integer division, so 305 gives 3.
        fmi.SetReady(data.fishID, sfish.appearAreaID / 100);
        fmi.SetLitMaterial(true, sfish.appearAreaID / 100, data.Rare);
        NGUITools.SetLayer(ifish, 13);

        // Only gold and jewel prices update the currency icon; any other sort ID leaves the icon
        // as it is.
        var giveGoods = Shop.GetFuncStoreGoods(1);
        switch ((SortID)giveGoods.paySortID)
        {
            case SortID.GOLD:
                PopupComponent.CurrencyIcon((SortID)giveGoods.paySortID);
                break;
            case SortID.JEWEL:
                PopupComponent.CurrencyIcon((SortID)giveGoods.paySortID);
                break;
        }

        ResetInfo();

        if (!cachedGameObject.activeSelf)
            gameObject.SetActive(true);
    }

    private void SetNoFeedInfo()
    {
        feedTime = 0;

        nofeedFishInfo.starGrid.gameObject.SetActive(true);
        sunshine.gradientBottom = nofeedShineColor;

        nofeedFishInfo.FishName = ServerFishData.GetFishName(_data.fishID);
        nofeedFishInfo.Star = _data.preStar;
        nofeedFishInfo.weight.textFormat = ConfigUI.FeetOn ? "{0:n2}ft" : "{0:n2}cm";
        nofeedFishInfo.Weight = _data.preWeight;
        nofeedFishInfo.Price = _data.prePrice;
        nofeedFishInfo.Rare = _data.Rare;
        nofeedFishInfo.Wild = _data.Wild;

        nofeedInfo.SetActive(true);
        feedingInfo.SetActive(false);
        endfeedInfo.SetActive(false);
        feedingPresent.SetActive(false);

        SetLock();
    }

    private void SetFeedingInfo()
    {
        // Rare fish measure progress against the 24 hour span, and all other fish against the 4
        // hour span.
        feedTime = _data.Rare ? rareFeedTime : normalFeedTime;

        // The star grid belongs to the no-feed item, so it is hidden while the fish is feeding.
        nofeedFishInfo.starGrid.gameObject.SetActive(false);
        sunshine.gradientBottom = feedingShineColor;

        feedingPreFishInfo.FishName = ServerFishData.GetFishName(_data.fishID);
        feedingPreFishInfo.Star = _data.preStar;
        feedingPreFishInfo.weight.textFormat = ConfigUI.FeetOn ? "{0:n2}ft" : "{0:n2}cm";
        feedingPreFishInfo.Weight = _data.preWeight;
        feedingPreFishInfo.Price = _data.prePrice;
        feedingPreFishInfo.Rare = _data.Rare;
        feedingPreFishInfo.Wild = _data.Wild;

        feedingAfterFishInfo.Star = _data.afterStar;
        feedingAfterFishInfo.weight.textFormat = ConfigUI.FeetOn ? "{0:n2}ft" : "{0:n2}cm";
        feedingAfterFishInfo.Weight = _data.afterWeight;
        feedingAfterFishInfo.Price = _data.afterPrice;
        feedingAfterFishInfo.PriceIcon = _data.afterPriceType;

        // When the countdown reaches growEndTime, OnGrowEnd switches to the finished panel.
        feedTimer.StartTimer(_data.growEndTime, OnGrowEnd, Timer_Display_Type.HOUR_MIN_SEC, null, 1000.0f);

        nofeedInfo.SetActive(false);
        feedingInfo.SetActive(true);
        endfeedInfo.SetActive(false);

        SetLock();

        // The present button is hidden before bonus1Time. After that time it is shown if no bonus
        // has been taken, or if one bonus has been taken and bonus2Time has also passed. It is
        // hidden once both bonuses have been taken.
        if (_data.bonus1Time < UtcTime.NowMillis)
        {
            if (_data.getBonus > 0)
            {
                feedingPresent.SetActive(false);
                if (_data.bonus2Time < UtcTime.NowMillis)
                {
                    if (_data.getBonus > 1)
                        feedingPresent.SetActive(false);
                    else
                        feedingPresent.SetActive(true);
                }
            }
            else
                feedingPresent.SetActive(true);
        }
        else
            feedingPresent.SetActive(false);
    }

    private void OnGrowEnd()
    {
        SetEndFeedInfo();
    }

    private void SetEndFeedInfo()
    {
        feedTime = 0;

        nofeedFishInfo.starGrid.gameObject.SetActive(true);
        sunshine.gradientBottom = nofeedShineColor;

        endfeedFishInfo.FishName = ServerFishData.GetFishName(_data.fishID);
        endfeedFishInfo.Star = _data.afterStar;
        endfeedFishInfo.weight.textFormat = ConfigUI.FeetOn ? "{0:n2}ft" : "{0:n2}cm";
        endfeedFishInfo.Weight = _data.afterWeight;
        endfeedFishInfo.Price = _data.afterPrice;
        endfeedFishInfo.PriceIcon = _data.afterPriceType;
        endfeedFishInfo.Rare = _data.Rare;
        endfeedFishInfo.Wild = _data.Wild;

        nofeedInfo.SetActive(false);
        feedingInfo.SetActive(false);
        endfeedInfo.SetActive(true);

        // This only sets the present button once bonus2Time has passed, showing it unless both
        // bonuses were claimed; before that time the button keeps its current state.
        if (_data.bonus2Time < UtcTime.NowMillis)
        {
            if (_data.getBonus > 1)
                feedingPresent.SetActive(false);
            else
                feedingPresent.SetActive(true);
        }

        SetLock();
    }

    public void OnFeedBtn()
    {
        Aquarium.Instance.feedPopup.Init(_data);
    }

    public void OnBoostBtn()
    {
        TimeSpan remainTime = UtcTime.GetRemainTimeSpan(_data.growEndTime);

        // Partial hours round up, so 2 hours 10 minutes remaining costs 3 hours, each priced at
        // the store item's payAmount.
        int needHours = remainTime.Hours;

        if (remainTime.Minutes > 0 || remainTime.Seconds > 0)
            needHours++;

        FuncStoreGoods goods = Shop.GetFuncStoreGoods(1);

        uint cost = goods.payAmount;

        uint jewel = (uint)(needHours * cost);

        // When CheckCharge returns false the user lacks the amount, and the boost stops before any
        // confirmation is shown.
        if (!Singleton<UserData>.Instance.CheckCharge((SortID)goods.paySortID, jewel))
            return;

        // The confirmation shows the jewel cost, and OnBoostNow runs only if the user accepts.
        SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("askcompletenow"), PopupType.CURRENCY, SortID.JEWEL, jewel, OnBoostNow);

    }

    void OnBoostNow()
    {
        var sendDic = new Dictionary<string, object>();
        sendDic.Add("fishtankIDX", _data.fishtankIDX);
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11004, PROTOCOL.AQUARIUM_GROW_BOOST_REQ, OnBoost, sendDic, isOpenLoding: true, isOpenError: true, PopupType.YES_NO);
    }

    private void OnBoost(string json, int ret)
    {
        if (ret == (int)TransactionResult.TR_SUCCESS)
        {
            var dicdata = MUtil.GetDictionaryByJson(json);
            // The jewel total sent by the server replaces the local value instead of the cost
            // being subtracted locally.
            Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<ulong>(dicdata, keys.userJewel);
            _data.growState = (byte)FeedState.BOOST;
            ResetInfo();
            Aquarium.Instance.inTank.RefreshListItem();
        }
        else if (ret == (int)TransactionResult.TR_ALREADY_DONE)
        {
            // The fish is already boosted on the server, so only the local state is brought in
            // line, with no change to jewels.
            _data.growState = (byte)FeedState.BOOST;
            ResetInfo();
        }
        else if (ret == (int)TransactionResult.TR_FAIL_RESOURCE_SHORTAGE)
        {
            // On a shortage, the user is offered the shop prompt for whichever currency the boost
            // is priced in.
            var goods = Shop.GetFuncStoreGoods(1);
            if (goods.paySortID == (byte)SortID.JEWEL)
                Shop.ShowAskJewelShopPopup();
            else if (goods.paySortID == (byte)SortID.GOLD)
                Shop.ShowAskGoldShopPopup();
        }
        else if (ret == 91)
        {
            // Result 91 shows the needshopupdate message and, after OK, returns to the entry scene
            // through OnGoTitle.
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("needshopupdate"), PopupType.OK, SortID.GOLD, 0, OnGoTitle);
        }
    }

    void OnGoTitle()
    {
        // Leaves whichever scene is active; if the user is in neither the lobby nor a battle,
        // nothing happens.
        if (SingletonMonoBehaviour<UIManager>.Instance.onLobby)
            SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_ENTRY, true);
        else if (SingletonMonoBehaviour<UIManager>.Instance.onBattle)
            SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_ENTRY, true);
    }

    public void OnSellBtn()
    {
        // Locked fish cannot be sold, so the sell popup only opens for unlocked fish.
        if(_data.Lock)
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("lockstate"));
            return;
        }
        FishSellPopup.Create(_data);
    }

    private void FixedUpdate()
    {
        if (feedTime > 0)
        {
            // Progress shows the fraction of the feed time that remains: 1 hour left of a 4 hour
            // feed gives 3,600,000 / 14,400,000 = 0.25.
            long resttime = _data.growEndTime - UtcTime.NowMillis;

            feedProgress.value = (float)resttime / (float)feedTime;

            // Reveals the present button as soon as bonus1Time passes while the popup is open,
            // provided no bonus has been taken.
            if (!feedingPresent.activeSelf && _data.getBonus == (byte)BonusState.NoBonus && _data.bonus1Time < UtcTime.NowMillis)
                feedingPresent.SetActive(true);
        }
    }

    public void OnPresentBtn()
    {
        var sendDic = new Dictionary<string, object>();
        sendDic.Add("fishtankIDX", _data.fishtankIDX);
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11004, PROTOCOL.AQUARIUM_GROW_GETGIFT_REQ, OnPresent, sendDic, isOpenLoding: true, isOpenError: true, PopupType.YES_NO);
    }

    private void OnPresent(string json, int ret)
    {
        if (ret == (int)TransactionResult.TR_SUCCESS)
        {
            var dicdata = MUtil.GetDictionaryByJson(json);
            // The new getBonus value decides which bonus is credited locally: 1 credits bonus1 and
            // 2 credits bonus2. Sort IDs other than gold or jewel credit nothing here.
            _data.getBonus = MUtil.SafeGetValue<byte>(dicdata, keys.getBonus);

            if (_data.getBonus == 1)
            {
                SortID sortid = (SortID)_data.bonus1SortID;
                switch(sortid)
                {
                    case SortID.GOLD:
                        Singleton<UserData>.Instance.Gold += _data.bonus1Amount;
                        SingletonMonoBehaviour<ToastManager>.Instance.SetToast(SortID.GOLD, 0u, _data.bonus1Amount);
                        break;
                    case SortID.JEWEL:
                        Singleton<UserData>.Instance.Jewel += _data.bonus1Amount;
                        SingletonMonoBehaviour<ToastManager>.Instance.SetToast(SortID.JEWEL, 0u, _data.bonus1Amount);
                        break;
                }
            }
            else if (_data.getBonus == 2)
            {
                switch ((SortID)_data.bonus2SortID)
                {
                    case SortID.GOLD:
                        Singleton<UserData>.Instance.Gold += _data.bonus2Amount;
                        SingletonMonoBehaviour<ToastManager>.Instance.SetToast(SortID.GOLD, 0u, _data.bonus2Amount);
                        break;
                    case SortID.JEWEL:
                        Singleton<UserData>.Instance.Jewel += _data.bonus2Amount;
                        SingletonMonoBehaviour<ToastManager>.Instance.SetToast(SortID.JEWEL, 0u, _data.bonus2Amount);
                        break;
                }
            }
            // Any successful claim hides the button; SetFeedingInfo or SetEndFeedInfo show it
            // again once the second bonus becomes available.
            feedingPresent.SetActive(false);
        }
        else if (ret == (int)TransactionResult.TR_ALREADY_DONE)
        {
            // The bonus was already claimed, so the button is hidden without crediting anything.
            feedingPresent.SetActive(false);
        }
    }
    
    public void OnLock()
    {
        SingletonMonoBehaviour<NetworkManager>.Instance.SendLockFish(_data.fishtankIDX, OnLock);
    }

    private void OnLock(string json, int ret)
    {
        if(ret == (int)TransactionResult.TR_SUCCESS)
        {
            var dicdata = MUtil.GetDictionaryByJson(json);
            // A lockState of 1 means locked; any other value means unlocked.
            _data.Lock = MUtil.SafeGetValue<byte>(dicdata, keys.lockState) == 1;
            Aquarium.Instance.inTank.RefreshListItem();
            SetLock();
        }
    }

    private void SetLock()
    {
        // Both lock buttons are hidden while the fish is feeding.
        if (_data.growState == (byte)FeedState.ONFEED)
        {
            lockbtn.SetActive(false);
            unlockbtn.SetActive(false);

            return;
        }

        // lockbtn shows for a locked fish, and unlockbtn shows for an unlocked one.
        if(_data.Lock)
        {
            lockbtn.SetActive(true);
            unlockbtn.SetActive(false);
        }
        else
        {
            lockbtn.SetActive(false);
            unlockbtn.SetActive(true);
        }

    }

    public void Back()
    {
        // In the tank's set mode, Back only leaves that mode and keeps the popup open.
        if(Aquarium.Instance.inTank.setMode)
        {
            Aquarium.Instance.inTank.UnsetMode();
            return;
        }

        gameObject.SetActive(false);
    }

    public void OnPvPAquaBtn()
    {
        PvPAquariumPopup.Create(1, 14, true);
    }
}
