/*
 * Runs the guild upgrade panel: gold and jewel exchange rates into guild coins, level and
 * experience bars for five upgrade types, a remaining-upgrade counter, and a guild coin shop that
 * appears once every type is maxed. Each write-only bool property handles one type: it switches
 * between a "nomatsers" and a "masters" object and, when the type is not maxed, fills that type's
 * level label, experience label and progress bar. RefreshBuffState runs on every OnEnable; it
 * compares each type's level with its maximum from guildUpgradeInfo and sets all these properties.
 * Exchange rates are filled once in Awake.
 */
using UnityEngine;

public class BuffUpgrade : MonoBehaviour {
    public UILabel goldCharge;
    public UILabel goldChangeAmount;
    public UILabel jewelCharge;
    public UILabel jewelChangeAmount;

    public FixedUILabel remainUpgradeCount;
    public MTimer remainTimer;
    /// <summary>
    /// Write-only. True shows the remaining count out of 5. False hides the count and starts a
    /// countdown to guildUpgradeCountResetTime, which calls OnUpgradeCountEnd when it expires.
    /// </summary>
    bool UpgradeCountRemain {
        set {
            remainUpgradeCount.cachedGameObject.SetActive(value);
            remainTimer.cachedGameObject.SetActive(!value);
            if (value) {
                remainUpgradeCount.SetText(Singleton<Guild>.Instance.myGuildInfo.guildUpgradeCount, 5);
            } else {
                remainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.guildUpgradeCountResetTime, OnUpgradeCountEnd, Timer_Display_Type.HOUR_MIN_SEC, null, 1000f);
            }
        }
    }
    void OnUpgradeCountEnd() {
        // Restores the count to 5 locally, with no server request, and switches the view back to
        // the counter.
        Singleton<Guild>.Instance.myGuildInfo.guildUpgradeCount = 5;
        UpgradeCountRemain = true;
    }

    public FixedUILabel gradeLv;
    public UIProgressBar gradeProgress;
    public FixedUILabel gradeexpLb;
    /// <summary>
    /// True shows the type's masters object; false shows its nomatsers object and fills in the
    /// current numbers. Grade reads Lv, Exp and NextExp straight from myGuildSetupInfo instead of
    /// through GetBuff.
    /// </summary>
    bool IsGuildGradeMaxLevel {
        set {
            nomatsers[(int)GuildUpgradeUI.Type.Grade].SetActive(!value);
            masters[(int)GuildUpgradeUI.Type.Grade].SetActive(value);
            if (!value) {
                gradeLv.text = Singleton<Guild>.Instance.myGuildSetupInfo.Lv;
                gradeexpLb.SetText(Singleton<Guild>.Instance.myGuildSetupInfo.Exp, Singleton<Guild>.Instance.myGuildSetupInfo.NextExp);
                // Float division gives the bar fill: Exp 30 of NextExp 120 gives 0.25.
                gradeProgress.value = (float)Singleton<Guild>.Instance.myGuildSetupInfo.Exp / (float)Singleton<Guild>.Instance.myGuildSetupInfo.NextExp;
            }
        }
    }

    public FixedUILabel fisheryLv;
    public UIProgressBar fisheryProgress;
    public FixedUILabel fisheryexpLb;
    /// <summary>
    /// Same pattern as grade, but the numbers come from GetBuff for the Fishery type.
    /// </summary>
    bool IsGuildFisheryMaxLevel {
        set {
            nomatsers[(int)GuildUpgradeUI.Type.Fishery].SetActive(!value);
            masters[(int)GuildUpgradeUI.Type.Fishery].SetActive(value);
            if (!value) {
                GuildSetupInfo.GuildBuffInfo buff = Singleton<Guild>.Instance.myGuildSetupInfo.GetBuff((uint)GuildUpgradeUI.Type.Fishery);
                fisheryLv.text = buff.bLv;
                fisheryexpLb.SetText(buff.bExp, buff.bNextExp);
                fisheryProgress.value = (float)buff.bExp / (float)buff.bNextExp;
            }
        }
    }

    public FixedUILabel gotchaLv;
    public UIProgressBar gotchaProgress;
    public FixedUILabel gotchaexpLb;
    /// <summary>
    /// Same pattern, for the Gotcha type's buff entry.
    /// </summary>
    bool IsGuildGotchaMaxLevel {
        set {
            nomatsers[(int)GuildUpgradeUI.Type.Gotcha].SetActive(!value);
            masters[(int)GuildUpgradeUI.Type.Gotcha].SetActive(value);
            if (!value) {
                GuildSetupInfo.GuildBuffInfo buff = Singleton<Guild>.Instance.myGuildSetupInfo.GetBuff((uint)GuildUpgradeUI.Type.Gotcha);
                gotchaLv.text = buff.bLv;
                gotchaexpLb.SetText(buff.bExp, buff.bNextExp);
                gotchaProgress.value = (float)buff.bExp / (float)buff.bNextExp;
            }
        }
    }

    public FixedUILabel goldbuffLv;
    public UIProgressBar goldbuffProgress;
    public FixedUILabel goldbuffexpLb;
    /// <summary>
    /// Same pattern, for the GoldBuff type's buff entry.
    /// </summary>
    bool IsGoldBuffMaxLevel {
        set {
            nomatsers[(int)GuildUpgradeUI.Type.GoldBuff].SetActive(!value);
            masters[(int)GuildUpgradeUI.Type.GoldBuff].SetActive(value);
            if (!value) {
                GuildSetupInfo.GuildBuffInfo buff = Singleton<Guild>.Instance.myGuildSetupInfo.GetBuff((uint)GuildUpgradeUI.Type.GoldBuff);
                goldbuffLv.text = buff.bLv;
                goldbuffexpLb.SetText(buff.bExp, buff.bNextExp);
                goldbuffProgress.value = (float)buff.bExp / (float)buff.bNextExp;
            }
        }
    }

    public FixedUILabel expbuffLv;
    public UIProgressBar expbuffProgress;
    public FixedUILabel expbuffexpLb;
    /// <summary>
    /// Same pattern, for the ExpBuff type's buff entry.
    /// </summary>
    bool IsExpBuffMaxLevel {
        set {
            nomatsers[(int)GuildUpgradeUI.Type.ExpBuff].SetActive(!value);
            masters[(int)GuildUpgradeUI.Type.ExpBuff].SetActive(value);
            if (!value) {
                GuildSetupInfo.GuildBuffInfo buff = Singleton<Guild>.Instance.myGuildSetupInfo.GetBuff((uint)GuildUpgradeUI.Type.ExpBuff);
                expbuffLv.text = buff.bLv;
                expbuffexpLb.SetText(buff.bExp, buff.bNextExp);
                expbuffProgress.value = (float)buff.bExp / (float)buff.bNextExp;
            }
        }
    }

    /// <summary>
    /// Both arrays are indexed by GuildUpgradeUI.Type, so each needs an entry at every type index
    /// used above.
    /// </summary>
    public GameObject[] nomatsers;
    public GameObject[] masters;

    public GameObject guildcoinshop;
    /// <summary>
    /// Write-only; the guild coin shop object is shown only while this is true.
    /// </summary>
    bool AllMaxLevel {
        set {
            guildcoinshop.SetActive(value);
        }
    }

	// Use this for initialization
	void Awake () {
        // Rates are read once when the component wakes, so later rate changes appear only on a new
        // instance.
        GuildUpgradeCost guc = Singleton<Guild>.Instance.myGuildInfo.GoldToGuildCoinInfo;
        goldCharge.text = guc.useAmount.ToString();
        goldChangeAmount.text = guc.getGuildCoin.ToString();
        guc = Singleton<Guild>.Instance.myGuildInfo.JewelToGuildCointInfo;
        jewelCharge.text = guc.useAmount.ToString();
        jewelChangeAmount.text = guc.getGuildCoin.ToString();
    }

    void OnEnable() {
        RefreshBuffState();
    }

    public void RefreshBuffState() {
        // A type counts as maxed only when its level from GetBuff equals the matching maximum in
        // guildUpgradeInfo exactly.
        bool gradeMax = Singleton<Guild>.Instance.myGuildSetupInfo.GetBuff((uint)GuildUpgradeUI.Type.Grade).bLv == Singleton<Guild>.Instance.guildUpgradeInfo.GradeMaxLevel;
        IsGuildGradeMaxLevel = gradeMax;
        bool fisheryMax = Singleton<Guild>.Instance.myGuildSetupInfo.GetBuff((uint)GuildUpgradeUI.Type.Fishery).bLv == Singleton<Guild>.Instance.guildUpgradeInfo.FisheryMaxLevel;
        IsGuildFisheryMaxLevel = fisheryMax;
        bool gotchaMax = Singleton<Guild>.Instance.myGuildSetupInfo.GetBuff((uint)GuildUpgradeUI.Type.Gotcha).bLv == Singleton<Guild>.Instance.guildUpgradeInfo.GotchaMaxLevel;
        IsGuildGotchaMaxLevel = gotchaMax;
        bool goldBuffMax = Singleton<Guild>.Instance.myGuildSetupInfo.GetBuff((uint)GuildUpgradeUI.Type.GoldBuff).bLv == Singleton<Guild>.Instance.guildUpgradeInfo.GoldBuffMaxLevel;
        IsGoldBuffMaxLevel = goldBuffMax;
        bool expBuffMax = Singleton<Guild>.Instance.myGuildSetupInfo.GetBuff((uint)GuildUpgradeUI.Type.ExpBuff).bLv == Singleton<Guild>.Instance.guildUpgradeInfo.ExpBuffMaxLevel;
        IsExpBuffMaxLevel = expBuffMax;
        // The shop appears only when all five types are maxed; one type below its maximum hides
        // it.
        AllMaxLevel =
            gradeMax &&
            fisheryMax &&
            gotchaMax &&
            goldBuffMax &&
            expBuffMax;
        // Any non-zero count shows the counter; a count of zero starts the reset countdown
        // instead.
        UpgradeCountRemain = Singleton<Guild>.Instance.myGuildInfo.guildUpgradeCount == 0 ? false : true;
    }

    public void OnChangeUseGoldBtn() {
        if (!Singleton<UserData>.Instance.CheckCharge(SortID.GOLD, Singleton<Guild>.Instance.myGuildInfo.GoldToGuildCoinInfo.useAmount)) {
            return;
        }
    }

    public void OnChangeUseJewelBtn() {
        if (!Singleton<UserData>.Instance.CheckCharge(SortID.JEWEL, Singleton<Guild>.Instance.myGuildInfo.JewelToGuildCointInfo.useAmount)) {
            return;
        }
    }

    public void OnUpgradeBtn(int btype) {
        // btype comes from the button and is passed to the popup unchanged.
        GuildUpgradePopup.Create(btype, 2);
    }

    public void OnMasterBtn(int btype) {
        
    }
}
