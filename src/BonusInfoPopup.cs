/*
 * Shows the gotcha bonus gauge as a popup. Create loads the prefab asynchronously under the popup
 * manager, and Init fills the label and bar from Gotcha's gauge. OnRecvBtn asks the server for the
 * reward, and OnRecv applies the reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BonusInfoPopup : DisappearPopupUI
{
    public UIProgressBar progress;
    public FixedUILabel progressLb;

    public GameObject recvBtn;

    public int bonusMax;
    public static void Create()
    {
        CoroutineManager.Instance.SetCoroutine(Load());
    }

    static IEnumerator Load()
    {
        var ar = AssetManager.LoadPrefabAsync("uiprefab", "BonusInfoPopup");
        yield return ar;

        var prefab = ar.asset as GameObject;

        var go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);

        var p = go.GetComponent<BonusInfoPopup>();

        p.Init();
    }

    void Init()
    {
        // The label uses ActualBonusGage while the bar uses BonusGage: with BonusGage 30 and
        // bonusMax 60 the bar is 0.5. Because the division is float, bonusMax 0 gives NaN or
        // infinity instead of throwing.
        progressLb.SetText(Gotcha.Instance.ActualBonusGage, bonusMax);
        progress.value = (float)Gotcha.Instance.BonusGage / (float)bonusMax;
        // The receive button shows only when the gauge exactly equals bonusMax.
        recvBtn.SetActive(Gotcha.Instance.BonusGage == bonusMax);

        Open();
    }

    public void OnRecvBtn()
    {
        NetworkManager.Instance.SendOnlyHeader(GameManager.GameIP, 11007, 1712, OnRecv, true, true, PopupType.YES_NO);
    }

    void OnRecv(string json, int ret)
    {
        // Code 1 stores the new bonusGage from the reply and closes this popup when the mail
        // notice is confirmed. Code 2 shows the bonus description. Any other code does nothing.
        if (ret == 1)
        {
            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
            Gotcha.Instance.bonusGage = MUtil.SafeGetValue<int>(dic, "bonusGage");
            PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("sendrewardmail"), PopupType.OK, SortID.GOLD, 0, Back);
        }
        else if (ret == 2)
        {
            PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("bonusdesc"), PopupType.OK, SortID.GOLD, 0);
        }
    }
}
