/*
 * Shows the upgrade panel for one guild buff and sends donation-based upgrade requests for it.
 * Create starts a coroutine that loads the prefab, attaches it under the current UI root and calls
 * Init. Init picks the buff's maximum level, fills the gold and jewel cost and reward labels,
 * draws the buff state and opens the panel at the given depth. A gold or jewel button checks the
 * player's balance, records which kind was chosen and the level before the request, then sends it;
 * OnUpgrade applies the server reply to user and guild data and plays one of two effects. The buff
 * labels are redrawn only when an effect's end handler runs, which also compares the levels saved
 * before and after the request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildUpgradePopup : DisappearPopupUI
{
    public FixedUILabel  buffLv;
    public UILabel buffName;
    public UIProgressBar buffExpProgress;
    public FixedUILabel  expLb;
    public UILabel currentLv;
    public UILabel nextLv;
    public UILabel normalgetExp;
    public UILabel normalgetGuildcoin;
    public UILabel normalcharge;
    public UILabel luxgetExp;
    public UILabel luxgetGuildcoin;
    public UILabel luxcharge;
    public FixedUILabel normalXpLb;
    public FixedUILabel maxXpLb;
    public GameObject[] icons;
    public GuildOption options;
    public UIPlayTween normalEffect;
    public UIPlayTween maxEffect;

    /// <summary>
    /// Buff type index, 0 to 4 as mapped in Init; it also indexes icons and Guild.buffNames and is
    /// sent with the request.
    /// </summary>
    private int bufftype;
    /// <summary>
    /// Set by the button handlers before SendUpgrade and read again in OnUpgrade, so it must still
    /// hold the choice when the reply arrives.
    /// </summary>
    private bool luxuryupgrade;
    /// <summary>
    /// Level captured just before sending and compared with afterlv at effect end to decide whether
    /// to show the level-up effect.
    /// </summary>
    private byte prelv = 0;
    private byte afterlv = 0;
    /// <summary>
    /// Stays 0 when the type is outside 0 to 4, since Init assigns it only in those branches.
    /// </summary>
    private int maxlv = 0;
    public static void Create(int btype, int depth)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine( Load(btype, depth) );
    }

    private static IEnumerator Load(int btype, int depth)
    {
        // The bundle load is asynchronous, so Init runs a frame or more after Create returns.
        var ar = AssetManager.LoadPrefabAsync("uiprefab", "GuildUpgradePopup");
        yield return ar;

        var prefab = ar.asset as GameObject;
        var go = NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.currentUIRoot, prefab);
        go.GetComponent<GuildUpgradePopup>().Init(btype, depth);
        prefab = null;
    }

    private void Init(int btype, int depth)
    {
        bufftype = btype;
        var info = Singleton<Guild>.Instance.guildUpgradeInfo;
        if (bufftype == 0)
        {
            maxlv = info.GradeMaxLevel;
        }
        else if (bufftype == 1)
        {
            maxlv = info.FisheryMaxLevel;
        }
        else if (bufftype == 2)
        {
            maxlv = info.GotchaMaxLevel;
        }
        else if (bufftype == 3)
        {
            maxlv = info.GoldBuffMaxLevel;
        }
        else if (bufftype == 4)
        {
            maxlv = info.ExpBuffMaxLevel;
        }

        // icons needs an entry for every type passed in, because the type is used directly as the
        // index.
        icons[btype].SetActive(true);
        buffName.text = Localization.Get(Guild.buffNames[bufftype]);
        normalgetExp.text = Singleton<Guild>.Instance.myGuildInfo.NormalUpgradeInfo.realValue.ToString();
        normalgetGuildcoin.text = Singleton<Guild>.Instance.myGuildInfo.NormalUpgradeInfo.getGuildCoin.ToString();
        normalcharge.text = Singleton<Guild>.Instance.myGuildInfo.NormalUpgradeInfo.useAmount.ToString();

        luxgetExp.text = Singleton<Guild>.Instance.myGuildInfo.LuxuryUpgradeInfo.realValue.ToString();
        luxgetGuildcoin.text =Singleton<Guild>.Instance.myGuildInfo.LuxuryUpgradeInfo.getGuildCoin.ToString();
        luxcharge.text = Singleton<Guild>.Instance.myGuildInfo.LuxuryUpgradeInfo.useAmount.ToString();

        RefreshBuff();

        Open(depth);
    }

    void RefreshBuff()
    {
        var buff = Singleton<Guild>.Instance.myGuildSetupInfo.GetBuff(bufftype);
        buffLv.text = buff.bLv;
        // Float division gives the filled fraction; for example bExp 30 and bNextExp 120 set the
        // bar to 0.25.
        buffExpProgress.value = (float)buff.bExp / (float)buff.bNextExp;
        expLb.SetText(buff.bExp, buff.bNextExp);
        currentLv.text = buff.bLv.ToString();
        // Shows the level one above the current one, e.g. 3 then 4; it is not capped at maxlv
        // here.
        nextLv.text = (buff.bLv+1).ToString();
        options.SetOption(bufftype, buff.bLv);
        
    }

    /// <summary>
    /// Both buttons share SendUpgrade and differ only in currency, cost source and the flag; gold
    /// uses the normal upgrade info and jewel the luxury one.
    /// </summary>
    public void OnGoldUpgradeBtn()
    {
        if (!Singleton<UserData>.Instance.CheckCharge(SortID.GOLD, Singleton<Guild>.Instance.myGuildInfo.NormalUpgradeInfo.useAmount))
        {
            return;
        }

        luxuryupgrade = false;
        SendUpgrade();
    }

    public void OnJewelUpgradeBtn()
    {
        if (!Singleton<UserData>.Instance.CheckCharge(SortID.JEWEL, Singleton<Guild>.Instance.myGuildInfo.LuxuryUpgradeInfo.useAmount))
        {
            return;
        }

        luxuryupgrade = true;
        SendUpgrade();
    }

    void SendUpgrade()
    {
        if (Singleton<Guild>.Instance.CanUpgrade)
        {
            // The request carries 1 for a gold upgrade and 2 for a jewel upgrade.
            var luxury = luxuryupgrade ? 2 : 1;
            // Read before the request so the comparison at effect end uses the level as it was
            // before the reply overwrites the buff.
            prelv = Singleton<Guild>.Instance.myGuildSetupInfo.GetBuff(bufftype).bLv;
            SingletonMonoBehaviour<NetworkManager>.Instance.SendGuildUpgrade(bufftype, luxury, OnUpgrade);
        }
        else
        {
            // Same warning OnUpgrade shows for a NOT_USABLE reply.
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("guildupgradewarn"));
        }
    }

    void OnUpgrade(string json, int ret)
    {
        if (ret == (int)API_ERRCODE.OK)
        {
            if (luxuryupgrade)
            {
                AdbrixManager.Instance.Retention("guild", "jewelDonation");
            }
            else
            {
                AdbrixManager.Instance.Retention("guild", "goldDonation");
            }

            // The reply carries the new buff level and experience plus the player's gold, jewel
            // and guild coin totals, which overwrite the local values rather than being added to
            // them.
            var jsonDic =  MUtil.GetDictionaryByJson(json);
            afterlv = MUtil.SafeGetValue<byte>(jsonDic, "buffLv");
            var exp = MUtil.SafeGetValue<uint>(jsonDic, "buffExp");
            var nextexp = MUtil.SafeGetValue<uint>(jsonDic, "buffNextExp");
            Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<ulong>(jsonDic, "userGold");
            Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<ulong>(jsonDic, "userJewel");
            Singleton<UserData>.Instance.GuildCoin = MUtil.SafeGetValue<uint>(jsonDic, "guildCoin");
            Singleton<Guild>.Instance.myGuildInfo.guildUpgradeCount = MUtil.SafeGetValue<byte>(jsonDic, "guildUpgradeCount");

            // The stored buff is updated here, but this popup's labels keep the old values until
            // an effect end handler calls RefreshBuff.
            Singleton<Guild>.Instance.myGuildSetupInfo.SetBuff(bufftype, afterlv, exp, nextexp);
            Singleton<Guild>.Instance.myGuildInfo.guildUpgradeCountResetTime = MUtil.SafeGetValue<long>(jsonDic, "guildUpgradeCountResetTime");

            // GuildUpgradeUI.Instance is set only while that screen exists, so this popup expects
            // to be opened from it.
            GuildUpgradeUI.Instance.buffUpgrade.RefreshBuffState();

            // Reaching the type's maximum plays the max effect instead of the normal one; either
            // label shows the experience value of the upgrade kind used.
            if (afterlv == maxlv)
            {
                maxXpLb.text = !luxuryupgrade ? Singleton<Guild>.Instance.myGuildInfo.NormalUpgradeInfo.realValue : Singleton<Guild>.Instance.myGuildInfo.LuxuryUpgradeInfo.realValue;
                maxEffect.Play(true);
            }
            else
            {
                normalXpLb.text = !luxuryupgrade ? Singleton<Guild>.Instance.myGuildInfo.NormalUpgradeInfo.realValue : Singleton<Guild>.Instance.myGuildInfo.LuxuryUpgradeInfo.realValue;
                normalEffect.Play(true);
            }

            // Every successful upgrade also reports the guild upgrade daily quest.
            SingletonMonoBehaviour<NetworkManager>.Instance.SendDailyQuestDone((int)QuestID.GUILD_UPGRADE, Singleton<Quest>.Instance.DailyQuestDone);

        }
        else if (ret == (int)API_ERRCODE.NOT_USABLE)
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("guildupgradewarn"));
        }
        else if (ret == (int)API_ERRCODE.DEFICIT) 
        {
            if (luxuryupgrade)
            {
                Shop.ShowAskJewelShopPopup();
            }
            else
            {
                Shop.ShowAskGoldShopPopup();
            }
        }
    }

    /// <summary>
    /// Both end handlers do the same work: redraw the buff, then add the upgrade effect only if the
    /// level changed, for example prelv 3 and afterlv 4.
    /// </summary>
    public void OnNormalEffectEnd()
    {
        RefreshBuff();
        if (prelv != afterlv)
        {
            UpgradeEffectPopup.AddEffect();
        }
    }

    public void OnMaxEffectEnd()
    {
        RefreshBuff();
        if (prelv != afterlv)
        {
            UpgradeEffectPopup.AddEffect();
        }
    }
}
