/*
 * Drives the gacha shop screen for the player's current license. Init fills the logos, license
 * colors, prices and bonus bar, then sets each free-draw button from its cooldown. The button
 * handlers send a draw request with a callback. That callback copies the server's reply into user
 * and gacha state, adds the drawn gear and opens the result screen. MTimer countdowns call back to
 * swap the paid and free buttons when a cooldown ends, and OnEndAdPlay re-checks the ad button
 * whenever an ad or its cooldown ends. Init must run before any draw button is used, because it
 * sets the two GotchaData fields those handlers read.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GotchaUI : StackableUI
{
    public GameObject premiumboxLogoSpot;
    public GameObject normalboxLogoSpot;
    public MTimer premiumFreeTimer;
    public MTimer normalFreeTimer;
    public MTimer adTimer;
    public UILabel premiumOrinPrice;
    public UILabel premiumDcPrice;
    public UILabel normalPrice;
    public GameObject premiumEventTag;
    public GameObject normalEventTag;
    public UILabel licenseLb;
    public UISprite license;
    public UIProgressBar premiumBonusProgress;
    public GameObject mapselectPanel;
    public GameObject premiumBtn;
    public GameObject premiumFreeBtn;
    public GameObject normalBtn;
    public GameObject normalFreeBtn;
    public UIButton adBtn;

    public UIPlayTween playAdEnable;

    public TutorialProcess tutorial;

    public UISprite[] licenseTags;
    public UILabel[] licenseTagLbs;

    /// <summary>
    /// Draw definitions for the current license, set in Init: premium is the entry with gachaType
    /// 1, normal the one with gachaType 0.
    /// </summary>
    private GotchaData premiumGotcha;
    private GotchaData normalGotcha;

    /// <summary>
    /// Last parsed server reply, kept after the callback returns and handed to the result screen.
    /// </summary>
    private GotchaResult gResult;

    /// <summary>
    /// Set before a free request so the reply callback can tag the analytics event as a free or
    /// paid draw.
    /// </summary>
    private bool isFree = false;

    /// <summary>
    /// Must run once after the panel is created; it ends with Open(), so the screen opens only
    /// after buttons, prices and timers are set.
    /// </summary>
    public void Init()
    {
        // The prefab name carries the license ID, so license 3 loads AreaLogo3; NGUITools.AddChild
        // then gives each box spot its own copy of that prefab.
        GameObject logo = AssetManager.LoadPrefab("uiprefab", string.Format("AreaLogo{0}", Singleton<UserData>.Instance.LicenseID), "Assets/Contents/Prefab/Lobby/AreaLogo" + Singleton<UserData>.Instance.LicenseID + ".prefab");

        // Layer 9 is set on the loaded prefab before the two copies are made, so both copies carry
        // that layer.
        UIManager.ChangeLayers(logo, 9);

        NGUITools.AddChild(premiumboxLogoSpot, logo);
        NGUITools.AddChild(normalboxLogoSpot, logo);

        byte licenseId = Singleton<UserData>.Instance.LicenseID;
        licenseLb.text = Singleton<UserData>.Instance.LicenseID.ToString();
        // The color tables are indexed from zero while license IDs start at 1, so license 3 reads
        // element 2; an ID of 0 would index -1 and throw.
        license.color = SingletonMonoBehaviour<UIManager>.Instance.licenseColor[licenseId - 1];

        // licenseTagLbs is indexed in step with licenseTags, so it needs at least as many entries.
        for (int i = 0; i < licenseTags.Length; i++)
        {
            licenseTags[i].gradientBottom = SingletonMonoBehaviour<UIManager>.Instance.licenseBtColors[licenseId - 1];
            licenseTags[i].gradientTop = SingletonMonoBehaviour<UIManager>.Instance.licenseTopColors[licenseId - 1];
            licenseTagLbs[i].text = licenseId.ToString();
        }

        List<GotchaData> gotchaDatas = Shop.GetGotchaDataByLicense(licenseId);
        //------------------------------------------
        // 유료 ,무료 1회 박스 뽑기 데이터 설정
        premiumGotcha = gotchaDatas.Find(t => t.gachaType == 1);
        premiumDcPrice.text = premiumGotcha.payAmount.ToString();
        normalGotcha = gotchaDatas.Find(t => t.gachaType == 0);
        normalPrice.text = normalGotcha.payAmount.ToString();

        //-------------------------------------------
        // 광고 뽑기 데이터 설정
        SingletonMonoBehaviour<AdsManager>.Instance.adGotcha = gotchaDatas.Find(t => t.gachaType == 2);
        // The bonus gauge is shown as a fraction of 50: a gauge of 25 fills the bar halfway.
        premiumBonusProgress.value = Singleton<Gotcha>.Instance.BonusGage / 50f;

        // Gives the ad button its first state, using the same check that runs when an ad or its
        // countdown ends.
        OnEndAdPlay();

        // Premium has three states: a cooldown of 0 shows only the paid button with no countdown;
        // a time already past shows the free button; a future time shows the paid button and a
        // countdown that calls OnPremiumFreeExpire at that time.
        if (Singleton<Gotcha>.Instance.luxuryCooltime == 0)
        {
            premiumBtn.SetActive(true);
            premiumFreeBtn.SetActive(false);
            premiumFreeTimer.cachedGameObject.SetActive(false);
        }
        else if (Singleton<Gotcha>.Instance.luxuryCooltime <= UtcTime.NowMillis)
        {
            premiumBtn.SetActive(false);
            premiumFreeBtn.SetActive(true);
            premiumFreeTimer.cachedGameObject.SetActive(false);
        }
        else
        {
            premiumBtn.SetActive(true);
            premiumFreeBtn.SetActive(false);
            premiumFreeTimer.cachedGameObject.SetActive(true);
            premiumFreeTimer.StartTimer(Singleton<Gotcha>.Instance.luxuryCooltime, OnPremiumFreeExpire);
        }

        // Normal has no zero case: a cooldown of 0 is always at or before now, so it shows the
        // free button.
        if (Singleton<Gotcha>.Instance.normalCooltime <= UtcTime.NowMillis)
        {
            normalBtn.SetActive(false);
            normalFreeBtn.SetActive(true);
            normalFreeTimer.cachedGameObject.SetActive(false);
        }
        else
        {
            normalBtn.SetActive(true);
            normalFreeBtn.SetActive(false);
            normalFreeTimer.cachedGameObject.SetActive(true);
            normalFreeTimer.StartTimer(Singleton<Gotcha>.Instance.normalCooltime, OnNormalFreeExpire);
        }

        Open();
    }

    /// <summary>
    /// Keeps the loading overlay up, checking once per frame, until the ad service reports it is
    /// initialized, then starts the gacha tutorial if it has not been done. If IsInitialized never
    /// turns true, the overlay stays.
    /// </summary>
    IEnumerator Start()
    {
        SingletonMonoBehaviour<UIManager>.Instance.OpenLoad();
        while (true)
        {
            if (SingletonMonoBehaviour<AdsManager>.Instance.IsInitialized)
            {
                break;
            }
            yield return null;
        }
        SingletonMonoBehaviour<UIManager>.Instance.EndLoad();

        if (!Tutorial.Instance.DoneTutorial(Tutorial.TutoList.GotchaTuto))
        {
            tutorial.StartTutorial();
        }
    }

    /// <summary>
    /// Countdown callback: the free premium draw is available again, so the paid button gives way
    /// to the free one and the timer hides.
    /// </summary>
    void OnPremiumFreeExpire()
    {
        premiumBtn.SetActive(false);
        premiumFreeBtn.SetActive(true);
        premiumFreeTimer.cachedGameObject.SetActive(false);
    }

    void OnNormalFreeExpire()
    {
        normalBtn.SetActive(false);
        normalFreeBtn.SetActive(true);
        normalFreeTimer.cachedGameObject.SetActive(false);
    }

    /// <summary>
    /// CheckCharge decides whether the player holds enough of the pay currency; only then is input
    /// blocked and a paid premium request sent.
    /// </summary>
    public void OnPremiumBtn()
    {
        isFree = false;
        if (Singleton<UserData>.Instance.CheckCharge((SortID)premiumGotcha.paySortID, premiumGotcha.payAmount))
        {
            SingletonMonoBehaviour<UIManager>.Instance.touchBlock = true;
            NetworkManager.Instance.SendGotchaBuy(premiumGotcha.gachaID, false, OnPremiumGotcha);
        }
    }

    public void OnPremiumFreeBtn()
    {
        // Checks the cooldown locally before asking the server, warning instead of sending if it
        // has not yet passed.
        if (Singleton<Gotcha>.Instance.luxuryCooltime > UtcTime.NowMillis)
        {
            PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("freegotchawarn"), PopupType.OK, SortID.GOLD);
            return;
        }

        isFree = true;
        SingletonMonoBehaviour<UIManager>.Instance.touchBlock = true;
        NetworkManager.Instance.SendGotchaBuy(premiumGotcha.gachaID, true, OnPremiumGotcha);
    }

    /// <summary>
    /// Reply codes 1, 4 and 5 carry a result body. All three overwrite gold, jewels, energy,
    /// cooldowns and bonus gauge with the server's values, but only code 1 adds equipment to the
    /// inventory. Codes 2, 3 and 91 release the touch block: 2 also shows the free-cooldown
    /// warning, and 91 asks for an update and then returns to the entry scene. Any other code
    /// leaves input blocked.
    /// </summary>
    void OnPremiumGotcha(string json, int ret)
    {
        switch (ret)
        {
            case 1:
            case 4:
            case 5:
                {
                    gResult = JsonUtility.FromJson<GotchaResult>(json);

                    Singleton<UserData>.Instance.Gold = gResult.userGold;
                    Singleton<UserData>.Instance.Jewel = gResult.userJewel;
                    Singleton<UserData>.Instance.Energy = gResult.energy;
                    Singleton<UserData>.Instance.energyTime = gResult.energyTime;
                    Singleton<Gotcha>.Instance.normalCooltime = gResult.normalCooltime;
                    Singleton<Gotcha>.Instance.luxuryCooltime = gResult.luxuryCooltime;
                    Singleton<Gotcha>.Instance.adCooltime = gResult.adCooltime;
                    Singleton<Gotcha>.Instance.bonusGage = gResult.bonusGage;

                    // Schedules a local push with the GOTCHA_FREE ID at the normal cooldown time
                    // just received.
                    SingletonMonoBehaviour<AdbrixManager>.Instance.SetClientPush(Singleton<Gotcha>.Instance.normalCooltime, Localization.Get("gotchafreetime"), ClientPushEventIDs.GOTCHA_FREE);

                    if (isFree)
                        SingletonMonoBehaviour<AdbrixManager>.Instance.Retention("gacha", "highGradeGachaFree");
                    else
                        SingletonMonoBehaviour<AdbrixManager>.Instance.Retention("gacha", "highGradeGacha");

                    // 뽑은 가챠 정보 지급
                    if (ret == 1)
                    {
                        // Only rods, lines and lures are added to the inventory here; other sort
                        // IDs are not added by this handler.
                        SortID sortId = (SortID)gResult.sortID;
                        switch (sortId)
                        {
                            case SortID.ROD:
                            case SortID.LINE:
                            case SortID.LURE:
                                Singleton<Inventory>.Instance.AddEquip(sortId, gResult.invenIDX, gResult.itemID, gResult.option1ID, gResult.option1Value, gResult.option2ID, gResult.option2Value, gResult.option3ID, gResult.option3Value, gResult.itemAmount, 1);
                                break;
                        }
                    }

                    // A returned cooldown of 0 leaves the buttons as they were; any other value
                    // shows the paid button and restarts the countdown.
                    if (Singleton<Gotcha>.Instance.luxuryCooltime != 0)
                    {
                        premiumBtn.SetActive(true);
                        premiumFreeBtn.SetActive(false);
                        premiumFreeTimer.cachedGameObject.SetActive(true);
                        premiumFreeTimer.StartTimer(Singleton<Gotcha>.Instance.luxuryCooltime, OnPremiumFreeExpire);
                    }
                    // Result type 1 marks a premium draw, while the normal handler passes 0.
                    // Success paths do not clear touchBlock in this class.
                    GotchaResultUI.Create(1, gResult, 0);
                }
                break;
            case 2:
                SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
                PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("freegotchawarn"), PopupType.OK, SortID.GOLD);
                break;
            case 3:
                SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
                break;
            case 91:
                SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
                SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("needshopupdate"), PopupType.OK, SortID.GOLD, 0, OnGoTitle);
                break;
        }
    }

    /// <summary>
    /// Returns to the entry scene from whichever scene is active; if neither the lobby flag nor the
    /// battle flag is set, nothing happens.
    /// </summary>
    void OnGoTitle()
    {
        if (UIManager.Instance.onLobby)
        {
            UIManager.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_ENTRY, true);
        }
        else if (UIManager.Instance.onBattle)
        {
            UIManager.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_ENTRY, true);
        }
    }

    public void OnNormalBtn()
    {
        if (Singleton<Gotcha>.Instance.normalCooltime > UtcTime.NowMillis)
        {
            PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("freegotchawarn"), PopupType.OK, SortID.GOLD);
            return;
        }
    }

    /// <summary>
    /// Same local cooldown check as the premium free button, then a free normal request whose reply
    /// goes to OnNormalGotcha.
    /// </summary>
    public void OnNormalFreeBtn()
    {
        if (Singleton<Gotcha>.Instance.normalCooltime > UtcTime.NowMillis)
        {
            PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("freegotchawarn"), PopupType.OK, SortID.GOLD);
            return;
        }

        isFree = true;
        SingletonMonoBehaviour<UIManager>.Instance.touchBlock = true;
        NetworkManager.Instance.SendGotchaBuy(normalGotcha.gachaID, true, OnNormalGotcha);
    }

    /// <summary>
    /// Follows OnPremiumGotcha with normal-grade analytics names and result type 0. Unlike it, this
    /// handler restarts the normal countdown after every successful reply, whatever cooldown value
    /// came back.
    /// </summary>
    void OnNormalGotcha(string json, int ret)
    {
        switch (ret)
        {
            case 1:
            case 4:
            case 5:
                {
                    gResult = JsonUtility.FromJson<GotchaResult>(json);

                    Singleton<UserData>.Instance.Gold = gResult.userGold;
                    Singleton<UserData>.Instance.Jewel = gResult.userJewel;
                    Singleton<UserData>.Instance.Energy = gResult.energy;
                    Singleton<UserData>.Instance.energyTime = gResult.energyTime;
                    Singleton<Gotcha>.Instance.normalCooltime = gResult.normalCooltime;
                    Singleton<Gotcha>.Instance.luxuryCooltime = gResult.luxuryCooltime;
                    Singleton<Gotcha>.Instance.adCooltime = gResult.adCooltime;
                    Singleton<Gotcha>.Instance.bonusGage = gResult.bonusGage;

                    SingletonMonoBehaviour<AdbrixManager>.Instance.SetClientPush(Singleton<Gotcha>.Instance.normalCooltime, Localization.Get("gotchafreetime"), ClientPushEventIDs.GOTCHA_FREE);

                    if (isFree)
                        SingletonMonoBehaviour<AdbrixManager>.Instance.Retention("gacha", "normalGradeGachaFree");
                    else
                        SingletonMonoBehaviour<AdbrixManager>.Instance.Retention("gacha", "normalGradeGacha");

                    if (ret == 1)
                    {
                        SortID sortId = (SortID)gResult.sortID;
                        switch (sortId)
                        {
                            case SortID.ROD:
                            case SortID.LINE:
                            case SortID.LURE:
                                Singleton<Inventory>.Instance.AddEquip(sortId, gResult.invenIDX, gResult.itemID, gResult.option1ID, gResult.option1Value, gResult.option2ID, gResult.option2Value, gResult.option3ID, gResult.option3Value, gResult.itemAmount, 1);
                                break;
                        }
                    }

                    normalBtn.SetActive(true);
                    normalFreeBtn.SetActive(false);
                    normalFreeTimer.cachedGameObject.SetActive(true);
                    normalFreeTimer.StartTimer(Singleton<Gotcha>.Instance.normalCooltime, OnNormalFreeExpire);
                    GotchaResultUI.Create(0, gResult, 0);
                }
                break;
            case 2:
                SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
                PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("freegotchawarn"), PopupType.OK, SortID.GOLD);
                break;
            case 3:
                SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
                break;
            case 91:
                SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
                SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("needshopupdate"), PopupType.OK, SortID.GOLD, 0, OnGoTitle);
                break;
        }
    }

    /// <summary>
    /// OnEndAdPlay is passed as the completion callback, so the button state is refreshed after the
    /// ad.
    /// </summary>
    public void OnAdPlayBtn()
    {
        AdsManager.Instance.ShowAd(OnEndAdPlay);
    }

    /// <summary>
    /// Called from Init, after an ad and when the ad countdown ends. A ready ad enables the button
    /// and plays its tween. Otherwise the button is disabled, and if the ad cooldown is still ahead
    /// a countdown runs that calls this method again. For example, with no ad ready and a cooldown
    /// 30 seconds away, the timer shows and the check repeats in 30 seconds.
    /// </summary>
    void OnEndAdPlay()
    {
        adBtn.isEnabled = SingletonMonoBehaviour<AdsManager>.Instance.IsReady;

        if (SingletonMonoBehaviour<AdsManager>.Instance.IsReady)
        {
            playAdEnable.Play(true);
            adTimer.cachedGameObject.SetActive(false);
        }
        else
        {
            playAdEnable.Stop();

            if (UtcTime.NowMillis < Singleton<Gotcha>.Instance.adCooltime)
            {
                adTimer.cachedGameObject.SetActive(true);
                adTimer.StartTimer(Singleton<Gotcha>.Instance.adCooltime, OnEndAdPlay);
            }
            else
            {
                adTimer.cachedGameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Refreshes the bonus bar on the same 50-point scale as Init whenever this screen returns to
    /// the top of the stack.
    /// </summary>
    public override void OnTop()
    {
        base.OnTop();
        premiumBonusProgress.value = Singleton<Gotcha>.Instance.BonusGage / 50f;
    }

    /// <summary>
    /// Looks the draw list up again by license rather than reading premiumGotcha, then opens the
    /// item list of the gachaType 1 entry.
    /// </summary>
    public void OnLuxuryInfoBtn()
    {
        List<GotchaData> gotchaDatas = Shop.GetGotchaDataByLicense(Singleton<UserData>.Instance.LicenseID);

        GotchaItemInfoPopup.Create(gotchaDatas.Find(t => t.gachaType == 1).gachaID, false);
    }

    public void OnNormalInfoBtn()
    {
        List<GotchaData> gotchaDatas = Shop.GetGotchaDataByLicense(Singleton<UserData>.Instance.LicenseID);

        GotchaItemInfoPopup.Create(gotchaDatas.Find(t => t.gachaType == 0).gachaID, false);
    }

    /// <summary>
    /// The ad draw passes ID 0 with the flag set to true, unlike the other two info buttons, which
    /// pass a gachaID and false.
    /// </summary>
    public void OnAdInfoBtn()
    {
        GotchaItemInfoPopup.Create((uint)0, true);
    }

    public void OnInfoBtn()
    {
        EquipInfoPopup.CreateGotcha();
    }

    public void OnBonusInfoBtn()
    {
        BonusInfoPopup.Create();
    }
}
