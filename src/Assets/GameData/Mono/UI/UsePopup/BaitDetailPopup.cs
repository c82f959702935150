/*
 * Shows a bait attached to a mail and lets the player claim it. Create loads the prefab in a
 * coroutine, and Init wraps the mail item in an inventory item so the bait list item can display
 * it. OnReceiveBtn sends the mail item's index to the server. OnRcv then acts on the result code,
 * updating the mail item, the inventory and the toasts, and closing the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaitDetailPopup : DisappearPopupUI
{
    public BaitListItem baitinfo;
    MailUI.ItemData _item;
    
    // 팝업을 생성한다.
    public static void Create(MailUI.ItemData item)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(item));
    }

    // 팝업 로드
    static IEnumerator Load(MailUI.ItemData item)
    {
        AssetBundleRequest rr = AssetManager.LoadPrefabAsync("uiprefab", "BaitDetailPopup");
        yield return rr;
        GameObject prefab = rr.asset as GameObject;
        GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
        go.GetComponent<BaitDetailPopup>().Init(item);
    }

    // 팝업을 초기화한다.
    void Init(MailUI.ItemData item)
    {
        _item = item;
        EncInvenItem baitInvenItem = new EncInvenItem(0, item.itemID, item.amount, 1);
        baitinfo.SetBait(baitInvenItem, 1,5);
        Open(2);
    }

    public void OnReceiveBtn()
    {
        Dictionary<string, object> paramDic = new Dictionary<string, object>();
        paramDic.Add("itemIDX", _item.itemIDX);
        // The server's reply reaches OnRcv as JSON plus a result code.
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11006, 1601, OnRcv, paramDic, true, true, PopupType.YES_NO);
    }

    void OnRcv(string json, int ret)
    {
        // Code 1: the granted bait is parsed from the reply, the mail item is marked received, and
        // the bait is added to the inventory and toasted.
        if (ret == 1)
        {
            GotchaResult item = JsonUtility.FromJson<GotchaResult>(json);
            _item.received = 1;

            Singleton<Inventory>.Instance.Add(SortID.BAIT, item.invenIDX, item.itemID, item.itemAmount);
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(SortID.BAIT, item.itemID, item.itemAmount);
            Back();
        }
        else if (ret == 2)
        {
            // Code 2: the listener runs when Back fires, removing the current letter from the mail
            // list and showing the mailwarn4 message.
            onBack.AddListener(() =>
            {
                MailUI.Instance.RemoveLetter(ItemMailListItem.currentLetterIdx);
                SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("mailwarn4"), PopupType.OK, SortID.GOLD, 0);
            });
            Back();
        }
        else if (ret == 3)
        {
            // Code 3 marks the item received without touching the inventory. Any other code does
            // nothing, and the popup stays open.
            _item.received = 1;
            onBack.AddListener(() =>
            {
                SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("mailwarn5"), PopupType.OK, SortID.GOLD, 0);
            });
            Back();
        }
    }
}
