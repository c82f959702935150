/*
 * Shows the fail screen with the equipped lure after a lost battle; closing it calls Battle.Init
 * and BattleUI.OnWaitCast. Create loads the prefab asynchronously under the current UI root, and
 * Init uses the battle state to decide whether to open at once or wait. The recover button sends a
 * request whose reply adds a new lure to the inventory and equips it. The girl-text path and the
 * recover path both end in Back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FailPopup : DisappearPopupUI
{
    public UILabel chargeLb;
    public DetailLureListItem lureInfo;
    public GameObject recoverPopup;

    uint charge;
    uint lure_id;

    public static void Create() { SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load()); }

    static IEnumerator Load()
    {
        //팝업 프리팹 로드
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "FailPopup");
        yield return ar;

        GameObject prefab = ar.asset as GameObject;
        GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.currentUIRoot, prefab);

        go.GetComponent<FailPopup>().Init();
    }

    void Init()
    {
        EncInvenLure ptr = Singleton<UserData>.Instance.EquippedLure;

        lure_id = ptr.ID;

        lureInfo.SetLure(ptr);

        recoverPopup.SetActive(false);

        //사운드 정리.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBg(null);

        // FAIL and FAIL_MID open the popup at once, while FAILING defers opening until one of
        // those states is reached. Any other state leaves the popup unopened.
        if (SingletonMonoBehaviour<Battle>.Instance.battleState == Battle.BattleState.FAIL_MID ||
            SingletonMonoBehaviour<Battle>.Instance.battleState == Battle.BattleState.FAIL)
        {
            Open();
        }
        else if (SingletonMonoBehaviour<Battle>.Instance.battleState == Battle.BattleState.FAILING)
        {
            SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(WaitFishLine());
        }
    }

    /// <summary>
    /// Every path that calls Back also resets the battle and returns the battle UI to the cast
    /// wait, after the base close.
    /// </summary>
    public override void Back()
    {
        base.Back();
        SingletonMonoBehaviour<Battle>.Instance.Init();
        SingletonMonoBehaviour<BattleUI>.Instance.OnWaitCast();
    }

    /// <summary>
    /// Only FAIL_DISTANCE and FAIL_TENSION show a text. For any other result OnEndText is never
    /// called, so this path never reaches Back.
    /// </summary>
    void OpenGirlText()
    {
        if (SingletonMonoBehaviour<Battle>.Instance.battleResult == Battle.BattleResult.FAIL_DISTANCE)
        {
            GirlTextPopup.Create("failcatch1girltext", false, OnEndText);
        }
        else if (SingletonMonoBehaviour<Battle>.Instance.battleResult == Battle.BattleResult.FAIL_TENSION)
        {
            GirlTextPopup.Create("failcatch2girltext", false, OnEndText);
        }
    }

    void OnEndText() { Back(); }

    /// <summary>
    /// Polls the battle state once per frame on the CoroutineManager until it becomes FAIL or
    /// FAIL_MID.
    /// </summary>
    IEnumerator WaitFishLine()
    {
        //낚시줄이 바닥에 도착할 때까지 대기
        while (true)
        {
            if (SingletonMonoBehaviour<Battle>.Instance.battleState == Battle.BattleState.FAIL ||
                SingletonMonoBehaviour<Battle>.Instance.battleState == Battle.BattleState.FAIL_MID)
            {
                break;
            }
            yield return null;
        }

        Open();
    }

    public void OnRecoverBtn()
    {
        if (Singleton<UserData>.Instance.Jewel < charge)
        {
            Shop.ShowAskJewelShopPopup();
        }
        else
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("storeVer", Shop.funcVersion);

            SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(
                GameManager.GameIP, 11002, 1209, OnRecover, dic);
        }
    }

    /// <summary>
    /// On ret 1 the reply carries the new jewel total and a new lure, which is added with its three
    /// option values. equipLureIdx is then set to that lure's inventory index before closing. ret 2
    /// shows the jewel shop prompt, and other codes do nothing.
    /// </summary>
    void OnRecover(string json, int ret)
    {
        if (ret == 1)
        {
            Dictionary<string, object> rcv_dic = MUtil.GetDictionaryByJson(json);

            Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<ulong>(rcv_dic, "userJewel");

            uint newlid = MUtil.SafeGetValue<uint>(rcv_dic, "lureID");
            long newsid = MUtil.SafeGetValue<long>(rcv_dic, "invenIDX");
            float opval1 = MUtil.SafeGetValue<float>(rcv_dic, "optionValue1");
            float opval2 = MUtil.SafeGetValue<float>(rcv_dic, "optionValue2");
            float opval3 = MUtil.SafeGetValue<float>(rcv_dic, "optionValue3");

            Singleton<Inventory>.Instance.AddEquip(SortID.LURE, newsid, newlid, 7, opval1, 8, opval2, 9, opval3, 100u, 0);

            Singleton<UserData>.Instance.equipLureIdx = newsid;
            Back();
        }
        else if (ret == 2)
        {
            Shop.ShowAskJewelShopPopup();
        }
    }

    public void OnFinishedFail() { OpenGirlText(); }
}
