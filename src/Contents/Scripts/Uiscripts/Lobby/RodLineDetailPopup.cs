/*
 * Previews a mail attachment that is a rod, line or lure, and claims it. Create loads the prefab
 * synchronously under the PopupManager object. Init builds an inventory object from the mail
 * item's fields and shows it in the matching widget. OnReceiveBtn sends the item's itemIDX, and
 * OnRcv acts on the reply code by adding the returned gear to the Inventory, updating the mail or
 * showing a toast.
 */
using UnityEngine;
using System.Collections.Generic;

public class RodLineDetailPopup : DisappearPopupUI
{
    public DetailRodListItem rodlistitem;
    public DetailLureListItem lureinfo;

    /// <summary>
    /// Kept from Init so that OnReceiveBtn can send its itemIDX and OnRcv can set its received
    /// flag.
    /// </summary>
    MailUI.ItemData _item;

    public static void Create(MailUI.ItemData _item)
    {
        GameObject prefab = AssetManager.LoadPrefab("uiprefab", "RodLineDetailPopup", "Assets/Contents/Prefab/Lobby/RodLineDetailPopup.prefab");
        GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
        go.GetComponent<RodLineDetailPopup>().Init(_item);
    }

    void Init(MailUI.ItemData item)
    {
        this._item = item;
        // Any sort other than ROD, LINE or LURE activates neither widget, but the popup still
        // opens.
        SortID sortID = (SortID)item.sortID;

        switch (sortID)
        {
            case SortID.ROD:
                // The rod is built with index 0 and is used only to fill the display. Its upgrade
                // level is copied in separately because the constructor does not take it.
                EncInvenRod rod = new EncInvenRod(0, item.itemID, item.option1ID, item.option1Value, item.option2ID, item.option2Value, item.option3ID, item.option3Value, 1);
                rod.UpgradeLevel = item.buildUpLV;
                rodlistitem.cachedGameObject.SetActive(true);
                rodlistitem.SetRod(rod);
                break;
            case SortID.LINE:
                EncInvenLine line = new EncInvenLine(0, item.itemID, item.option1ID, item.option1Value, item.option2ID, item.option2Value, item.option3ID, item.option3Value, 1);
                line.UpgradeLevel = item.buildUpLV;    //업그레이드 값
                rodlistitem.cachedGameObject.SetActive(true);
                rodlistitem.SetLine(line);
                break;
            case SortID.LURE:
                // A lure carries an amount and has no upgrade level, and it is shown in lureinfo
                // instead of rodlistitem.
                EncInvenLure lure = new EncInvenLure(0, item.itemID, item.option1ID, item.option1Value, item.option2ID, item.option2Value, item.option3ID, item.option3Value, item.amount, 1);

                lureinfo.cachedGameObject.SetActive(true);
                lureinfo.SetLure(lure);
                break;
        }
        Open(2);
    }

    public void OnReceiveBtn()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>() {
                    {"itemIDX", _item.itemIDX}
        };
        NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11006, 1601, OnRcv, dic, true, true, PopupType.YES_NO);
    }

    void OnRcv(string json, int ret)
    {
        if (1 == ret)
        {
            // On code 1, the reply is parsed with JsonUtility and the gear is added to the
            // Inventory under the mail item's sort. The popup closes only in those three cases.
            GotchaResult result = JsonUtility.FromJson<GotchaResult>(json);
            _item.received = 1;
            switch ((SortID)_item.sortID)
            {
                case SortID.ROD:
                    Singleton<Inventory>.Instance.AddEquip(SortID.ROD, result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, result.itemAmount);
                    Back();
                    break;
                case SortID.LINE:
                    Singleton<Inventory>.Instance.AddEquip(SortID.LINE, result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, result.itemAmount);
                    Back();
                    break;
                case SortID.LURE:
                    Singleton<Inventory>.Instance.AddEquip(SortID.LURE, result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, result.itemAmount);
                    Back();
                    break;
            }
            // The toast uses the sortID from the server reply, not from the mail item.
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast((SortID)result.sortID, result.itemID, result.itemAmount);
        }
        else if (2 == ret)
        {
            // Code 2 removes the letter at ItemMailListItem.currentLetterIdx from the mail list
            // and closes.
            MailUI.Instance.RemoveLetter(ItemMailListItem.currentLetterIdx);
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("mailwarn4"));
            Back();
        }
        else if (3 == ret)
        {
            // Code 3 marks the item received without adding anything to the inventory.
            _item.received = 1;
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("mailwarn5"));
            Back();
        }
        else if (5 == ret)
        {
            // Code 5 only shows a toast and leaves the popup open so the claim can be retried.
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("invenfull"));
        }
    }
}
