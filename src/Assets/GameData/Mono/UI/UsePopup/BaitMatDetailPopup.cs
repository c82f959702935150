/*
 * Shows a bait material from a mail (fishmeal, flour or a recipe) and lets the player claim it.
 * Init picks how to display it from the mail item's sort ID. OnReceiveBtn sends the same claim
 * request as the bait popup. OnRcv adds the granted item to the inventory category matching the
 * mail's sort ID, toasts the grant and closes the popup, or handles the refusal codes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaitMatDetailPopup : DisappearPopupUI
{
    public DetailBaitMatListItem matinfo;

    public GameObject amountinfo;

    MailUI.ItemData _item;
    
    // 팝업을 생성한다.
    public static void Create(MailUI.ItemData item)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(item));
    }

    // 팝업 로드
    static IEnumerator Load(MailUI.ItemData item)
    {
        AssetBundleRequest rr = AssetManager.LoadPrefabAsync("uiprefab", "BaitMatDetailPopup");
        yield return rr;
        GameObject prefab = rr.asset as GameObject;
        GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
        go.GetComponent<BaitMatDetailPopup>().Init(item);
    }

    // 팝업을 초기화한다.
    void Init(MailUI.ItemData item)
    {
        _item = item;
        // Any other sort ID leaves matinfo as the prefab set it, but the popup still opens.
        switch ((SortID)item.sortID)
        {
            case SortID.FISHMEAL:
                // Only fishmeal and flour show the amount row.
                amountinfo.SetActive(true);
                matinfo.SetFishmeal(item.itemID, item.amount);
                break;
            case SortID.FLOUR:
                amountinfo.SetActive(true);
                matinfo.SetFlour(item.itemID, item.amount);
                break;
            case SortID.RECIPE:
                // A recipe shows the bait's name plus the localized sort label, and its license
                // level is the bait's area divided by 100; for example, useAreaID 300 gives
                // License 3.
                ServerBaitData itemBaitData = SingletonMonoBehaviour<GameManager>.Instance.GetBaitDataByID(item.itemID);
                matinfo.nameLb.text = ServerBaitData.BaitNameByID(item.itemID) + " " +Localization.Get("sortid7"); 
                matinfo.icon.spriteName = ItemIconInMail.RecipeIcon;
                matinfo.License =(byte) (itemBaitData.useAreaID / 100);
                break;
            default:
                break;
        }
        Open(2);
    }

    public void OnReceiveBtn()
    {
        Dictionary<string, object> paramDic = new Dictionary<string, object>();
        paramDic.Add("itemIDX", _item.itemIDX);
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11006, 1601, OnRcv, paramDic, true, true, PopupType.YES_NO);
    }

    void OnRcv(string json, int ret)
    {
        if (ret == 1)
        {
            GotchaResult item = JsonUtility.FromJson<GotchaResult>(json);
            _item.received = 1;

            // The inventory category comes from the mail's sort ID, not from the reply.
            SortID type = (SortID)_item.sortID;

            switch (type)
            {
                case SortID.FLOUR:
                    Singleton<Inventory>.Instance.Add(SortID.FLOUR, item.invenIDX, item.itemID, item.itemAmount);
                    Back();
                    break;
                case SortID.FISHMEAL:
                    Singleton<Inventory>.Instance.Add(SortID.FISHMEAL, item.invenIDX, item.itemID, item.itemAmount);
                    Back();
                    break;
                case SortID.RECIPE:
                    // Recipes are added with inventory index 0 and amount 0.
                    Singleton<Inventory>.Instance.Add(SortID.RECIPE, 0, item.itemID, 0);
                    Back();
                    break;

                // For other types nothing is added and the popup stays open, but the toast below
                // still shows.
                default:
                    break;
            }

            // The toast uses the sort ID from the server reply.
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast((SortID)item.sortID, item.itemID, item.itemAmount);
        }
        else if (ret == 2)
        {
            // Code 2 removes the current letter and shows mailwarn4 once Back fires. Code 3 marks
            // the item received and shows mailwarn5.
            onBack.AddListener(() =>
            {
                MailUI.Instance.RemoveLetter(ItemMailListItem.currentLetterIdx);
                SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("mailwarn4"), PopupType.OK, SortID.GOLD, 0);
            });
            Back();
        }
        else if (ret == 3)
        {
            _item.received = 1;
            onBack.AddListener(() =>
            {
                SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("mailwarn5"), PopupType.OK, SortID.GOLD, 0);
            });
            Back();
        }
    }
}
