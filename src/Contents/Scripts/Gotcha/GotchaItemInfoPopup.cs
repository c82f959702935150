/*
 * Fills a popup that lists the possible contents of a gotcha box with their rates. Create handles
 * shop boxes by gid or the ad box, and CreateGuild handles a guild item list. Both load the same
 * prefab synchronously, place it under the PopupManager object and call an init method. The init
 * method sorts the items, sets the title and the star sprites, adds one list row per item and
 * dispatches on SortID to the matching row setter, then opens the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class GotchaItemInfoPopup : DisappearPopupUI 
{
    public UILabel title;
    public UISprite[] startOption; //기존 별
    public UISprite[] endOption;   // 강화된 별
    public GameObject table;
    public GotchaItemlistItem prefab;
    public GameObject optinfo;

    public static void Create(uint gid, bool ad = false)
	{
        // The load is synchronous, so the popup is complete by the time Create returns.
        GameObject prefab = AssetManager.LoadPrefab("uiprefab", "GotchaItemInfoPopup", "Assets/Contents/Prefab/Lobby/GotchaItemInfoPopup.prefab");
        GameObject popup = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
        GotchaItemInfoPopup gp = popup.GetComponent<GotchaItemInfoPopup>();
        gp.Init(gid, ad);
	}

    public static void CreateGuild(List<GuildGotchaItem> item_list)
    {
        GameObject prefab = AssetManager.LoadPrefab("uiprefab", "GotchaItemInfoPopup", "Assets/Contents/Prefab/Lobby/GotchaItemInfoPopup.prefab");
        GameObject popup = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
        GotchaItemInfoPopup gp = popup.GetComponent<GotchaItemInfoPopup>();
        gp.InitGuild(item_list);
    }

	static int SortItem(GotchaData.ItemData a, GotchaData.ItemData b)
    {
        // Rates are scaled by 100 and truncated, so 0.555 and 0.559 both become 55 and count as
        // equal, which passes the comparison to the sort ID.
        int b_appear_rate = (int)(b.appearRate * 100.0f);
        int a_appear_rate = (int)(a.appearRate * 100.0f);
        if (b_appear_rate == a_appear_rate) return a.getSortID - b.getSortID; // 확률이 같을 경우 SortID순으로 오름차순 정렬 개발팀 요청            
        else return b_appear_rate - a_appear_rate; // 확률 높은 순으로 정렬 
    }

    /// <summary>
    /// Same ordering as SortItem, with one more tie-break on item ID.
    /// </summary>
    static int SortGItem(GuildGotchaItem a, GuildGotchaItem b)
    {
        int b_appear_rate = (int)(b.itemRatio * 100.0f);
        int a_appear_rate = (int)(a.itemRatio * 100.0f);
        if (b_appear_rate == a_appear_rate)
        {
            // 확률이 같을 경우 SortID순으로 오름차순 정렬 개발팀 요청 
            // 확률과 SortID가 같을경우 ItemID로 비교
            if (a.sortID == b.sortID) return (int)(a.itemID - b.itemID); 
            else return a.sortID - b.sortID; 
        }
        // 확률 높은 순으로 정렬 
        else return b_appear_rate - a_appear_rate; 
    }
    void InitGuild(List<GuildGotchaItem> items)
    {
        // Sorts the caller's list in place, so the caller sees the new order.
        items.Sort(SortGItem);

        title.text = Localization.Get("guildboxlist");
        optinfo.SetActive(true);

        // In the guild layout every start star uses the normal background and every end star uses
        // the special one.
        for (int i = 0; i < startOption.Length; i++)
            startOption[i].spriteName = InvenRodListItem.starbg[(int)LureStyle.NORMAL];
            
        for (int i = 0; i < endOption.Length; i++)
            endOption[i].spriteName = InvenRodListItem.starbg[(int)LureStyle.SPECIAL];

        for (int i = 0; i < items.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(table, prefab.gameObject);
            obj.SetActive(true);
            GotchaItemlistItem item = obj.GetComponent<GotchaItemlistItem>();
            // Each row is named from its index i in the sorted list.
            obj.name = GameObjectUtil.GetDecimalStringTwo(i);
            GuildGotchaItem data = items[i];
            switch ((SortID)data.sortID)
            {
                case SortID.ROD: // rod
                    {
                        item.SetRod(items[i].itemID, items[i].itemRatio);
                        break;
                    }
                case SortID.LINE:
                    {
                        item.SetLine(items[i].itemID, items[i].itemRatio);
                        break;
                    }
                case SortID.LURE:
                    {
                        item.SetLure(items[i].itemID, items[i].itemRatio);
                        break;
                    }
                case SortID.FIBER:
                    {
                        // Fiber and bait show a count from itemCount to itemCount plus randCount,
                        // so a count of 5 with randCount 3 shows 5 to 8.
                        item.SetFiber(items[i].itemID, items[i].itemCount, (items[i].itemCount + items[i].randCount), items[i].itemRatio);
                        break;
                    }
                case SortID.BAIT:
                    {
                        item.SetBait(items[i].itemID, items[i].itemCount,(items[i].itemCount + items[i].randCount), items[i].itemRatio);
                        break;
                    }
                default:
                    {
                        // Any sort ID not listed above, currencies included, is shown through
                        // SetCurrency with the same count range.
                        item.SetCurrency((SortID)items[i].sortID, items[i].itemCount, (items[i].itemCount + items[i].randCount), items[i].itemRatio);
                        break;
                    }
            }
        }
        Open();
    }

	void Init(uint gid, bool ad)
	{
		// The ad list depends on the user's licence, cast to a byte. The gid is used only for
		// non-ad boxes.
		List<GotchaData.ItemData> items = !ad ? Shop.GetGotchaItems(gid) : Shop.GetAdItems((byte)Singleton<UserData>.Instance.LicenseID);
        items.Sort(SortItem);

        // For the ad box only the title is set. optinfo and the star sprites keep their prefab
        // state.
        if (ad)
            title.text = Localization.Get("adboxlist");
        else
        {
            GotchaData gotcha_data = Shop.GetGotchaData(gid);
            if (gotcha_data.gachaType == (int)GotchaType.NORMAL)
            {
                title.text = Localization.Get("normalboxlist");
                optinfo.SetActive(true);

                for (int i = 0; i < startOption.Length; i++)
                    startOption[i].spriteName = InvenRodListItem.starbg[(int)LureStyle.NORMAL];
                
                for (int i = 0; i < endOption.Length; i++)
                {
                    // For a normal box the first two end stars are special and the rest are
                    // normal.
                    endOption[i].spriteName = i < 2
                    ? InvenRodListItem.starbg[(int)LureStyle.SPECIAL] : InvenRodListItem.starbg[(int)LureStyle.NORMAL];
                }
            }
            else if (gotcha_data.gachaType == (int)GotchaType.PREMIUM) // sp
            {
                // For a premium box only the first start star is special, and the first three end
                // stars are special. With five end stars that gives three special and two normal.
                title.text = Localization.Get("luxuryboxlist");
                optinfo.SetActive(true);

                for (int i = 0; i < startOption.Length; i++)
                {
                    startOption[i].spriteName = i >= 1
                        ? InvenRodListItem.starbg[(int)LureStyle.NORMAL] : InvenRodListItem.starbg[(int)LureStyle.SPECIAL];
                }
                for (int i = 0; i < endOption.Length; i++)
                {
                    endOption[i].spriteName = i >= 3
                        ? InvenRodListItem.starbg[(int)LureStyle.NORMAL] : InvenRodListItem.starbg[(int)LureStyle.SPECIAL];
                }
            }
        }

        // A gachaType other than normal or premium leaves the title and stars as in the prefab but
        // still lists the items.
        for (int i = 0; i < items.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(table, prefab.gameObject);
            obj.SetActive(true);
            GotchaItemlistItem item = obj.GetComponent<GotchaItemlistItem>();
            obj.name = GameObjectUtil.GetDecimalStringTwo(i);
            GotchaData.ItemData data = items[i];
            switch ((SortID)data.getSortID)
            {
                case SortID.ROD: // rod
                    {
                        item.SetRod(items[i].getItemID, items[i].appearRate);
                        break;
                    }
                case SortID.LINE:
                    {
                        item.SetLine(items[i].getItemID, items[i].appearRate);
                        break;
                    }
                case SortID.LURE:
                    {
                        item.SetLure(items[i].getItemID, items[i].appearRate);
                        break;
                    }
                case SortID.FIBER:
                    {
                        // Unlike the guild list, this switch has no bait case, so bait falls to
                        // the default and is shown through SetCurrency with its min and max
                        // amounts.
                        item.SetFiber(items[i].getItemID, items[i].minAmount, items[i].maxAmount, items[i].appearRate);
                        break;
                    }
                default:
                    {
                        item.SetCurrency((SortID)items[i].getSortID, items[i].minAmount,
                                         items[i].maxAmount, items[i].appearRate);
                        break;
                    }
            }
        }

        Open();
	}
}
