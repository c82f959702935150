/*
 * Shows one bait in a list (name, license badge, amount, stars, icon and up to two option values)
 * and lets the player use it in battle. Both SetBait overloads fill the same fields from the
 * bait's game data. Only the inventory overload stores baitInfo, which OnUseBtn and OnBaitUse
 * read, so using a bait needs an item set that way. OnUseBtn checks locally for an active bait
 * effect and a matching world before sending the use request. OnBaitUse applies the server's
 * answer to the casting state, the inventory and the bait list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BaitListItem : ListItem
{
    public GameObject iconSpot;
    public UIGrid starGrid;
    public GameObject[] star;
    public UILabel amountLB;
    public UILabel baitNameLb;
    public UILabel licenseLb;
    public UISprite license;
    public UILabel option1;
    public UILabel option2;
    public FixedUILabel value1;
    public FixedUILabel value2;

    public EncInvenItem baitInfo { get; private set; }

    /// <summary>
    /// Takes a license level starting at 1: level 3 writes "3" and picks the colours at index 2 of
    /// both gradient tables.
    /// </summary>
    byte License
    {
        set
        {
            if (licenseLb == null) return;
            licenseLb.text = value.ToString();
            license.gradientTop = UIManager.Instance.licenseTopColors[value - 1];
            license.gradientBottom = UIManager.Instance.licenseBtColors[value - 1];
        }
    }

    byte Star
    {
        set
        {
            if (starGrid == null || star == null) return;
            // Shows the first value stars and hides the rest, e.g. 3 of 5 shown; the grid then
            // re-lays out the visible ones.
            for (int i = 0; i < star.Length; i++)
                star[i].SetActive(i < value);

            starGrid.repositionNow = true;
        }
    }

    public uint Amount
    {
        set
        {
            if (amountLB == null) return;
            // Caps the text: 12000 shows "9999+", while 9999 shows "9999".
            if (value > 9999) amountLB.text = "9999+";
            else amountLB.text = value.ToString();
        }
    }

    public string BaitName
    {
        set
        {
            if (baitNameLb == null) return;
            baitNameLb.text = value;
        }
    }

    /// <summary>
    /// Fills the option slots from the first two Options values; a value of zero or less counts as
    /// absent. A lone option always takes the first slot, so a bait with only the second option
    /// shows it there under the "option11" label.
    /// </summary>
    void SetOption(uint bid)
    {
        if (option1 != null)
        {
            var baitData = GameManager.Instance.GetBaitDataByID(bid);

            if (baitData.Options[0] > 0 && baitData.Options[1] > 0)
            {
                option1.cachedGameObject.SetActive(true);
                value1.cachedGameObject.SetActive(true);
                option1.text = Localization.Get("option10");
                value1.text = baitData.Options[0];
                option2.cachedGameObject.SetActive(true);
                value2.cachedGameObject.SetActive(true);
                option2.text = Localization.Get("option11");
                value2.text = baitData.Options[1];
            }
            else if (baitData.Options[0] > 0)
            {
                option1.cachedGameObject.SetActive(true);
                value1.cachedGameObject.SetActive(true);
                option1.text = Localization.Get("option10");
                value1.text = baitData.Options[0];
                option2.cachedGameObject.SetActive(false);
                value2.cachedGameObject.SetActive(false);
            }
            else if (baitData.Options[1] > 0)
            {
                option1.cachedGameObject.SetActive(true);
                value1.cachedGameObject.SetActive(true);
                option1.text = Localization.Get("option11");
                value1.text = baitData.Options[1];
                option2.cachedGameObject.SetActive(false);
                value2.cachedGameObject.SetActive(false);
            }
            else
            {
                option1.cachedGameObject.SetActive(false);
                value1.cachedGameObject.SetActive(false);
                option2.cachedGameObject.SetActive(false);
                value2.cachedGameObject.SetActive(false);
            }
        }
    }

    public virtual void SetBait(uint bid, int addeddepth = 1)
    {
        var data = GameManager.Instance.GetBaitDataByID(bid);
        BaitName = data.BaitName;
        // License level is the hundreds part of useAreaID: 305 / 100 gives 3.
        License = (byte)(data.useAreaID / 100);
        // Set from an ID alone, the item shows a single bait and keeps no baitInfo.
        Amount = 1;
        Star = data.baitStar;
        if (iconSpot != null)
        {
            // Clears the previous icon first so repeated SetBait calls don't stack icons.
            GameObjectUtil.ClearChild(iconSpot.transform);
            BaitIcon.Create(iconSpot, data.iconID, bid, addeddepth);
        }
        SetOption(bid);
    }

    public void SetBait(EncInvenItem bait, int addeddepth = 1, int layer = 5)
    {
        baitInfo = bait;
        var data = GameManager.Instance.GetBaitDataByID(bait.ID);
        BaitName = data.BaitName;
        License = (byte)(data.useAreaID / 100);
        Amount = bait.Amount;
        Star = data.baitStar;
        if (iconSpot != null)
        {
            GameObjectUtil.ClearChild(iconSpot.transform);
            BaitIcon.Create(iconSpot, data.iconID, bait.ID, addeddepth, layer);
        }
        SetOption(bait.ID);
    }

    public void OnUseBtn()
    {
        // Refuses while a previous bait effect still has uses left.
        if (BattleUI.Instance.castingReady.BaitEffectCount > 0)
        {
            ToastManager.Instance.SetToast(Localization.Get("remainbaiteffect"));
            return;
        }

        var data = GameManager.Instance.GetBaitDataByID(baitInfo.ID);
        // The bait's useAreaID must equal the current world exactly; the stage number, not the
        // world, is what goes to the server as areaID.
        if (data.useAreaID == Singleton<StageManager>.Instance.currentWorld)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("baitIDX", baitInfo.Index);
            dic.Add("areaID", Singleton<StageManager>.Instance.currentStageNumber);
            NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, (int)IEC_GAME.TcpIEC_USER_REQUEST, (int)IGG_USER_REQUEST.TcpIGG_BAIT_USE_REQ, OnBaitUse, dic);
        }
        else
        {
            ToastManager.Instance.SetToast(Localization.Get("cantusebaitarea"));
        }
    }

    void OnBaitUse(string json, int ret)
    {
        if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Success)
        {
            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
            byte effCount = MUtil.SafeGetValue<byte>(dic, "remainBaitEffect");
            uint amount = MUtil.SafeGetValue<uint>(dic, "baitAmount");
            BattleUI.Instance.castingReady.SetBaitUse(baitInfo.ID, amount, effCount);
            // A remaining amount of zero removes the stack from the inventory; otherwise the
            // stored stack takes the server's count.
            if (amount == 0)
            {
                Inventory.Instance.Delete(SortID.BAIT, baitInfo.Index);
            }
            else
            {
                EncInvenItem inv = Inventory.Instance.GetBait(baitInfo.Index);
                inv.Amount = amount;
            }

            NetworkManager.Instance.SendDailyQuestDone((uint)DAILYQUEST.USEBAIT, Quest.Instance.DailyQuestDone);
            BaitListUI.instance.Back();
        }
        else if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Failed_BaitUsedTimesExceeded)
        {
            ToastManager.Instance.SetToast(Localization.Get("equipbait"));
        }
        else if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Failed_NotMyItemIndex)
        {
            // The server does not recognise this item index, so the item is dropped locally and
            // the list rebuilt.
            Inventory.Instance.Delete(SortID.BAIT, baitInfo.Index);
            BaitListUI.instance.RefreshBaitList();
        }
        else if (ret == (int)IGG_RESULT_VALUE.TcpIGG_RESULT_LOGIC_Failed_NotUsableArea)
        {
            ToastManager.Instance.SetToast(Localization.Get("cantusebaitarea"));
        }
    }
}
