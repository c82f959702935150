/*
 * Shows a fiber reward attached to a mail item and claims it. Create loads the prefab
 * asynchronously, and Init shows the item's ID and amount. OnReceiveBtn sends the item index, and
 * OnRcv handles the reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FiberDetailPopup : DisappearPopupUI
{
    public FiberListItem fiberinfo;
    MailUI.ItemData _item;

    public static void Create(MailUI.ItemData item) { SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(item)); }

    static IEnumerator Load(MailUI.ItemData item)
    {
        //팝업 프리팹 로드
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "FiberDetailPopup");
        yield return ar;

        GameObject prefab = ar.asset as GameObject;
        NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab).GetComponent<FiberDetailPopup>().Init(item);
    }

    void Init(MailUI.ItemData item)
    {
        _item = item;
        fiberinfo.SetFiber(item.itemID, item.amount);
        Open(2);
    }

    public void OnReceiveBtn()
    {
        Dictionary<string, object> sendDic = new Dictionary<string, object>() {
			{"itemIDX", _item.itemIDX}
		};

        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(
            GameManager.GameIP, 11006, 1601, OnRcv, sendDic);
    }

    /// <summary>
    /// ret 1 adds the fibers named in the reply to the inventory, marks the mail item received and
    /// shows a toast. ret 2 hooks removal of the current letter and a mailwarn4 notice to onBack.
    /// ret 3 marks the item received and hooks a mailwarn5 notice. Each of these branches then
    /// calls Back, and any other code keeps the popup open.
    /// </summary>
    void OnRcv(string json, int ret)
    {
        if (ret == 1)
        {
            GotchaResult rtr = JsonUtility.FromJson<GotchaResult>(json);
            _item.received = 1;
            Singleton<Inventory>.Instance.Add(SortID.FIBER, rtr.invenIDX, rtr.itemID, rtr.itemAmount);
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(SortID.FIBER, rtr.itemID, rtr.itemAmount);
            Back();
        }
        else if (ret == 2)
        {
            onBack.AddListener(() =>
            {
                MailUI.Instance.RemoveLetter(ItemMailListItem.currentLetterIdx);
                SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("mailwarn4"), PopupType.OK);
            });
            Back();
        }
        else if (ret == 3)
        {    
            _item.received = 1;
            onBack.AddListener(() => { SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("mailwarn5"), PopupType.OK); });
            Back();
        }
    }
}
