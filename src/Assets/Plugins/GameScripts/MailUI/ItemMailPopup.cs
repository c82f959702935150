/*
 * Lists the attachments of one mail letter and claims them from the server. Create loads the
 * prefab under the popup root and calls Init. Init stores the items, picks the unreceived ones
 * eligible for receive-all, and fills the slots. OnReceiveAllBtn queues one request per eligible
 * item. OnRcv pairs each reply with allGetItems[allgetindex], so it relies on replies arriving in
 * queue order. When the queue finishes, OnAllGet redraws the slots. OnItemDumpBtn asks for
 * confirmation before deleting while anything is unclaimed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemMailPopup : MailPopup
{
    /// <summary>
    /// Slot i and detail button i both show _items[i]; items past the slot count are not shown.
    /// </summary>
    public ItemIconInMail[] itemslots;
    public GameObject[] detailBtns;
    public UIButton allgetBtn;

    private List<MailUI.ItemData> _items;
    /// <summary>
    /// Holds the same ItemData objects as _items, so setting received here also changes what
    /// ResetItems reads.
    /// </summary>
    private List<MailUI.ItemData> allGetItems;
    /// <summary>
    /// Position in allGetItems of the reply being handled; OnRcv advances it once per reply.
    /// </summary>
    private int allgetindex;

    public static void Create(MailUI.LetterData letter, List<MailUI.ItemData> items)
    {
        GameObject prefab = AssetManager.LoadPrefab("uiprefab", "ItemMailPopup", "Assets/Contents/Prefab/Lobby/ItemMailPopup.prefab");
        GameObject go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);
        NGUITools.SetLayer(go, (int)Layer.Popup);
        go.GetComponent<ItemMailPopup>().Init(letter, items);
    }

    private void Init(MailUI.LetterData letter, List<MailUI.ItemData> items)
    {
        _items = items;
        // Bait and guild coin are never batched, even when unreceived.
        allGetItems = _items.FindAll(t => t.received == 0 && t.sortID != (int)SortID.BAIT && t.sortID != (int)SortID.GUILD_COIN);
        // The button is disabled when nothing qualifies, for example when every item is received
        // or the only unreceived one is bait.
        allgetBtn.isEnabled = allGetItems.Count != 0;
        ResetItems();
        Init(0, letter);
    }

    /// <summary>
    /// Slots with an item show it and offer the detail button only while that item is unreceived;
    /// the remaining slots show the placeholder.
    /// </summary>
    private void ResetItems()
    {
        for (int i = 0; i < itemslots.Length; i++)
        {
            if (i < _items.Count)
            {
                itemslots[i].Empty = false;
                itemslots[i].SetItem(_items[i]);
                detailBtns[i].SetActive(_items[i].received == 0);
            }
            else
            {
                itemslots[i].Empty = true;
            }
        }
    }

    public void OnReceiveAllBtn()
    {
        // Reset before queueing so the first reply maps to allGetItems[0].
        allgetindex = 0;
        NetworkManager.Instance.InitQueue(OnAllGet);

        for (int i = 0; i < allGetItems.Count; i++)
        {
            Dictionary<string, object> sendData = new Dictionary<string, object>();
            sendData.Add("itemIDX", allGetItems[i].itemIDX);
            // Each request carries one itemIDX. The listed result codes go to Enqueue with the
            // request; OnRcv shows toasts for two of them.
            NetworkManager.Instance.Enqueue(GameManager.GameIP, 11006, 1601, OnRcv, sendData, true, false,
                (int)RET_CODE.NOT_ENOUGH_JEWEL, (int)RET_CODE.NOT_ENOUGH_GOLD, (int)RET_CODE.OTHER_RESULT, (int)RET_CODE.NOT_ENOUGH_ENERGY, (int)RET_CODE.INVENTORY_IS_FULL);
        }

        // The requests go out only after every item has been queued.
        NetworkManager.Instance.SendQueue();
    }

    /// <summary>
    /// Only ret 1 updates the user's currency, energy and experience from the reply, adds the item,
    /// and marks it received. allgetindex advances on every outcome, so replies stay aligned with
    /// the queue. Example with three items where the second returns INVENTORY_IS_FULL: the index
    /// goes 0, 1, 2, the third reply still reaches the third item, and the second keeps its detail
    /// button after the redraw.
    /// </summary>
    private void OnRcv(string json, int ret)
    {
        if (ret == 1)
        {
            GotchaResult result = JsonUtility.FromJson<GotchaResult>(json);
            Singleton<UserData>.Instance.Gold = result.userGold;
            Singleton<UserData>.Instance.Jewel = result.userJewel;
            Singleton<UserData>.Instance.energyTime = result.energyTime;
            Singleton<UserData>.Instance.Energy = result.energy;
            Singleton<UserData>.Instance.MaxExp = result.userNextEXP;
            Singleton<UserData>.Instance.NowExp = result.userEXP;

            SortID addSortID = (SortID)allGetItems[allgetindex].sortID;
            ToastManager.Instance.SetToast(addSortID, result.itemID, result.itemAmount);

            switch (addSortID)
            {
                case SortID.GUILD_COIN:
                    // Guild coin and the option ticket counters add the amount from the mail data;
                    // the other cases use the item values from the server reply.
                    Singleton<UserData>.Instance.GuildCoin += allGetItems[allgetindex].amount;
                    break;
                case SortID.RECIPE:
                    Singleton<Inventory>.Instance.Add(SortID.RECIPE, 0, result.itemID);
                    break;
                case SortID.ROD:
                    Singleton<Inventory>.Instance.AddEquip(SortID.ROD, result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, result.itemAmount);
                    break;
                case SortID.LINE:
                    Singleton<Inventory>.Instance.AddEquip(SortID.LINE, result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, result.itemAmount);
                    break;
                case SortID.LURE:
                    Singleton<Inventory>.Instance.AddEquip(SortID.LURE, result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, result.itemAmount);
                    break;
                case SortID.BAIT:
                    Singleton<Inventory>.Instance.Add(SortID.BAIT, result.invenIDX, result.itemID, result.itemAmount);
                    break;
                case SortID.FIBER:
                    Singleton<Inventory>.Instance.Add(SortID.FIBER, result.invenIDX, result.itemID, result.itemAmount);
                    break;
                case SortID.OPTIONCHG:
                    Singleton<Inventory>.Instance.optionKindChange += allGetItems[allgetindex].amount;
                    break;
                case SortID.OPTIONCNT:
                    Singleton<Inventory>.Instance.optionCountChange += allGetItems[allgetindex].amount;
                    break;
                case SortID.OPTIONUNDO:
                    Singleton<Inventory>.Instance.optionBackChange += allGetItems[allgetindex].amount;
                    break;
                case SortID.FLOUR:
                    Singleton<Inventory>.Instance.Add(SortID.FLOUR, result.invenIDX, result.itemID, result.itemAmount);
                    break;
                case SortID.FISHMEAL:
                    Singleton<Inventory>.Instance.Add(SortID.FISHMEAL, result.invenIDX, result.itemID, result.itemAmount);
                    break;
            }
            // Setting this flag makes the next ResetItems hide the item's detail button and show
            // its received mark.
            allGetItems[allgetindex].received = 1;
        }
        else if (ret == (int)RET_CODE.NOT_ENOUGH_ENERGY)
        {
            // The warning text is formatted with GameManager.maxEnergy.
            ToastManager.Instance.SetToast(string.Format(Localization.Get("mailwarn6"), GameManager.maxEnergy));
        }
        else if (ret == (int)RET_CODE.INVENTORY_IS_FULL)
        {
            ToastManager.Instance.SetToast(Localization.Get("invenfull"));
        }

        allgetindex++;
    }


    /// <summary>
    /// Registered with InitQueue as the completion callback, so it redraws the slots once the
    /// queued replies have been handled.
    /// </summary>
    private void OnAllGet()
    {
        ResetItems();
    }

    public void OnItemDumpBtn()
    {
        // Checks every attachment, bait and guild coin included, not only the receive-all subset.
        MailUI.ItemData reward = _items.Find(t => t.received == 0);
        if (reward == null)
        {
            OnDumpBtn();
        }
        else
        {
            // Deletes only after the player answers yes; with no unreceived item it deletes right
            // away.
            PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("mailwarn2"), PopupType.YES_NO, SortID.GOLD, 0, () => OnDumpBtn());
        }
    }


    /// <summary>
    /// Redraws the slots whenever base OnTop runs, so received flags changed since the last draw
    /// are shown.
    /// </summary>
    public override void OnTop()
    {
        base.OnTop();
        ResetItems();
    }
}
