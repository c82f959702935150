/*
 * Shows and activates two timed guild buffs, gold (server buff 3) and experience (buff 4).
 * OnEnable fills each buff's description, level and effect from the stored buff level while that
 * buff is running or cooling down, and otherwise from level 0 and the guild's current buff level;
 * it then sets the write-only enable properties. Each property shows one of three states: a
 * running countdown with an effect and scale tween, a wait countdown, or the can-use panel. The
 * use buttons check guild coins against the GuildUpgradeUI charges before sending a request. The
 * callbacks store the returned level, times and coin total, then enable the buff.
 */
using UnityEngine;

public class BuffUse : MonoBehaviour {

    public FixedUILabel goldBuffLv;
    public UILabel goldBuffDesc;
    public FixedUILabel goldeffectValue;
    public MTimer goldRemainTimer;
    /// <summary>
    /// True shows a minutes:seconds countdown to buff3EndTime, labels it "using..." and hides the
    /// can-use panel. False rewinds the tween, then either starts an hours:minutes:seconds
    /// countdown to buff3WaitTime labelled "waitusing...", or shows the can-use panel once that
    /// time has passed. The effect object and tween follow the value.
    /// </summary>
    bool GoldBuffEnable {
        set {
            goldRemainTimer.cachedGameObject.SetActive(value);
            if (value) {
                goldRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff3EndTime, OnGoldBuffEnd, Timer_Display_Type.MIN_SEC, null, 1000f);
                goldusestateLb.text = Localization.Get("using...");
                goldBuffCanuseInfo.SetActive(false);
            } else {
                golduseTween.ResetToBeginning();
                if (Singleton<Guild>.Instance.myGuildInfo.buff3WaitTime > UtcTime.NowMillis) {
                    // The timer was hidden a few lines above when value was false, so it has to be
                    // reactivated for the wait countdown.
                    goldRemainTimer.cachedGameObject.SetActive(true);
                    goldRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff3WaitTime, OnGoldBuffEnd, Timer_Display_Type.HOUR_MIN_SEC, null, 1000f);
                    goldusestateLb.text = Localization.Get("waitusing...");
                    goldBuffCanuseInfo.SetActive(false);
                } else {
                    goldBuffCanuseInfo.SetActive(true);
                }
            }
            goldUseEffect.SetActive(value);
            golduseTween.enabled = value;
        }
    }
    /// <summary>
    /// Both countdowns call this on expiry, and re-running the false branch steps the buff along.
    /// At the end of the active period, a future wait time starts the wait countdown; when that
    /// countdown ends, the can-use panel appears.
    /// </summary>
    void OnGoldBuffEnd() {
        GoldBuffEnable = false;
    }
    public GameObject goldBuffCanuseInfo;
    public UILabel goldBuffCharge;
    public GameObject goldUseEffect;
    public TweenScale golduseTween;
    public UILabel goldusestateLb;

    public FixedUILabel expBuffLv;
    public UILabel expBuffDesc;
    public FixedUILabel expeffectValue;
    public MTimer expRemainTimer;
    /// <summary>
    /// Mirrors GoldBuffEnable, using buff4EndTime, buff4WaitTime and the experience objects.
    /// </summary>
    bool ExpBuffEnable {
        set {
            expRemainTimer.cachedGameObject.SetActive(value);
            if (value) {
                expRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff4EndTime, OnExpBuffEnd, Timer_Display_Type.MIN_SEC, null, 1000f);
                expusestateLb.text = Localization.Get("using...");
                expBuffCanuseInfo.SetActive(false);
            } else {
                expuseTween.ResetToBeginning();
                if (Singleton<Guild>.Instance.myGuildInfo.buff4WaitTime > UtcTime.NowMillis) {
                    expRemainTimer.cachedGameObject.SetActive(true);
                    expRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff4WaitTime, OnExpBuffEnd, Timer_Display_Type.HOUR_MIN_SEC, null, 1000f);
                    expusestateLb.text = Localization.Get("waitusing...");
                    expBuffCanuseInfo.SetActive(false);
                } else {
                    expBuffCanuseInfo.SetActive(true);
                }
            }
            expUseEffect.SetActive(value);
            expuseTween.enabled = value;
        }
    }
    /// <summary>
    /// Re-evaluates the inactive state, stepping from active to waiting to usable as for gold.
    /// </summary>
    void OnExpBuffEnd() {
        ExpBuffEnable = false;
    }
    public GameObject expBuffCanuseInfo;
    public UILabel expBuffCharge;
    public GameObject expUseEffect;
    public TweenScale expuseTween;
    public UILabel expusestateLb;
    void OnEnable() {
        // Times are milliseconds compared against UtcTime.NowMillis. While the buff is running or
        // cooling down, the panel shows the level it was activated at (buff3Lv). Otherwise it
        // shows level 0's description and effect with GoldBuffLv as the level label.
        if (Singleton<Guild>.Instance.myGuildInfo.buff3EndTime > UtcTime.NowMillis ||
            Singleton<Guild>.Instance.myGuildInfo.buff3WaitTime > UtcTime.NowMillis) {
            goldBuffDesc.text = Singleton<Guild>.Instance.GoldBuffEffectDesc(Singleton<Guild>.Instance.myGuildInfo.buff3Lv);
            goldBuffLv.text = Singleton<Guild>.Instance.myGuildInfo.buff3Lv;
            goldeffectValue.text = Singleton<Guild>.Instance.GoldBuffEffect(Singleton<Guild>.Instance.myGuildInfo.buff3Lv);
        } else {
            goldBuffDesc.text = Singleton<Guild>.Instance.GoldBuffEffectDesc(0);
            goldBuffLv.text = Singleton<Guild>.Instance.GoldBuffLv;
            goldeffectValue.text = Singleton<Guild>.Instance.GoldBuffEffect(0);
        }
        // Same choice for the experience buff, using buff4 times and levels and ExpBuffLv.
        if (Singleton<Guild>.Instance.myGuildInfo.buff4EndTime > UtcTime.NowMillis || 
            Singleton<Guild>.Instance.myGuildInfo.buff4WaitTime > UtcTime.NowMillis) {
            expBuffDesc.text = Singleton<Guild>.Instance.ExpBuffEffectDesc(Singleton<Guild>.Instance.myGuildInfo.buff4Lv);
            expBuffLv.text = Singleton<Guild>.Instance.myGuildInfo.buff4Lv;
            expeffectValue.text = Singleton<Guild>.Instance.ExpBuffEffect(Singleton<Guild>.Instance.myGuildInfo.buff4Lv);
        } else {
            expBuffDesc.text = Singleton<Guild>.Instance.ExpBuffEffectDesc(0);
            expBuffLv.text = Singleton<Guild>.Instance.ExpBuffLv;
            expeffectValue.text = Singleton<Guild>.Instance.ExpBuffEffect(0);
        }
        goldBuffCharge.text = GuildUpgradeUI.goldBuffCharge.ToString();
        expBuffCharge.text = GuildUpgradeUI.expBuffCharge.ToString();
        // An end time of zero means no active period is recorded; the buff is shown as running
        // only while its end time is still in the future.
        GoldBuffEnable = Singleton<Guild>.Instance.myGuildInfo.buff3EndTime != 0 && Singleton<Guild>.Instance.myGuildInfo.buff3EndTime > UtcTime.NowMillis ? true : false;
        ExpBuffEnable = Singleton<Guild>.Instance.myGuildInfo.buff4EndTime != 0 && Singleton<Guild>.Instance.myGuildInfo.buff4EndTime > UtcTime.NowMillis ? true : false;
    }

    public void OnGoldBuffUseBtn() {
        // If guild coins fall short of the charge, opens the guild coin shop and sends nothing.
        if (Singleton<UserData>.Instance.GuildCoin < GuildUpgradeUI.goldBuffCharge) {
            Shop.ShowGuildCoinShopPopup();
            return;
        }
        SingletonMonoBehaviour<NetworkManager>.Instance.SendGuildBuffUse(3, OnGoldBuffUse);
    }

    void OnGoldBuffUse(string json, int ret) {
        // Codes 1 and 2 both store the reply and show the buff as running. Only code 1 also
        // records the retention event and reports daily quest 13. Other codes change nothing.
        if (ret == 1 || ret == 2) {
            var root = MUtil.GetDictionaryByJson(json);
            Singleton<Guild>.Instance.myGuildInfo.buff3Lv = MUtil.SafeGetValue<uint>(root, "buffLv");
            // Both times are stored before GoldBuffEnable reads them to start its countdown.
            Singleton<Guild>.Instance.myGuildInfo.buff3WaitTime = MUtil.SafeGetValue<long>(root, "waitTime");
            Singleton<Guild>.Instance.myGuildInfo.buff3EndTime = MUtil.SafeGetValue<long>(root, "endTime");
            // The coin total is replaced with the server's value, not reduced locally.
            Singleton<UserData>.Instance.GuildCoin = MUtil.SafeGetValue<uint>(root, "guildCoin");
            if (ret == 1) {
                GoldBuffEnable = true;
                SingletonMonoBehaviour<AdbrixManager>.Instance.Retention("guild", "useGoldBuff");
                SingletonMonoBehaviour<NetworkManager>.Instance.SendDailyQuestDone(13, Singleton<Quest>.Instance.DailyQuestDone);
            }
            else {
                GoldBuffEnable = true;
            }
        }
    }

    public void OnExpBuffUseBtn() {
        // Same coin check as the gold buff, against expBuffCharge.
        if (Singleton<UserData>.Instance.GuildCoin < GuildUpgradeUI.expBuffCharge) {
            Shop.ShowGuildCoinShopPopup();
            return;
        }
        SingletonMonoBehaviour<NetworkManager>.Instance.SendGuildBuffUse(4, OnExpBuffUse);
    }

    void OnExpBuffUse(string json, int ret) {
        // Same handling as OnGoldBuffUse, writing the buff4 fields. On code 1 it also reports
        // daily quest 14.
        if (ret == 1 || ret == 2) {
            var root = MUtil.GetDictionaryByJson(json);
            Singleton<Guild>.Instance.myGuildInfo.buff4Lv = MUtil.SafeGetValue<uint>(root, "buffLv");
            Singleton<Guild>.Instance.myGuildInfo.buff4WaitTime = MUtil.SafeGetValue<long>(root, "waitTime");
            Singleton<Guild>.Instance.myGuildInfo.buff4EndTime = MUtil.SafeGetValue<long>(root, "endTime");
            Singleton<UserData>.Instance.GuildCoin = MUtil.SafeGetValue<uint>(root, "guildCoin");
            if (ret == 1) {
                ExpBuffEnable = true;
                SingletonMonoBehaviour<AdbrixManager>.Instance.Retention("guild", "useExpBuff");
                SingletonMonoBehaviour<NetworkManager>.Instance.SendDailyQuestDone(14, Singleton<Quest>.Instance.DailyQuestDone);
            }
            else {
                ExpBuffEnable = true;
            }
        }
    }

}
