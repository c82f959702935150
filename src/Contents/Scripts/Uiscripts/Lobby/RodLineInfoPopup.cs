/*
 * Inventory detail panel for the selected rod or line. It shows the item's stats and any shortfall
 * in the player's strength or distance, and drives the equip, upgrade, repair, disassemble and
 * option buttons. SetRod and SetLine push the item's state into the Equip, fullUpgrade and broken
 * properties, which switch the buttons' enabled state and colour. Repair and equip replies update
 * UserData or the Inventory, redraw the panel and refresh InventoryUI.
 */
using UnityEngine;
using System.Collections.Generic;

public class RodLineInfoPopup : CachedMonoBehaviour
{
    public DetailRodListItem rodinfo;
    public UIButton repairButton;
    public UIButton equipButton;
    public GameObject equipEffect;
    public UIButton upgradeButton;
    public UIButton disassembleButton;
    public Color disassembleActiveColor;
    public Color disassembleDeacitveColor;
    public Color equipActiveColor;
    public Color equipDeactiveColor;

    public GameObject moreStrength;	//낚싯줄이 당사위보다 낮으면 줄특정력옆 GameObject 켜짐
    public UILabel moreStrengthLb;	//낚싯줄이 당사위보다 낮으면 줄특정력옆 부족한 강도 표시됨

    /// <summary>
    /// Static, and updated only by SetRod, not by SetLine.
    /// </summary>
    public static long currentIndex;

    bool _equip;
    /// <summary>
    /// Setting true disables both equip and disassemble and hides equipEffect, so an equipped item
    /// cannot be disassembled from this panel.
    /// </summary>
    bool Equip
    {
        get
        {
            return _equip;
        }
        set
        {
            _equip = value;
            equipButton.isEnabled = !value;
            if (value) equipEffect.SetActive(false);
            else equipEffect.SetActive(true);
            equipButton.GetComponent<UISprite>().color = !value ? equipActiveColor : equipDeactiveColor;
            disassembleButton.isEnabled = !value;
            disassembleButton.GetComponent<UISprite>().color = !value ? disassembleActiveColor : disassembleDeacitveColor;
        }
    }

    /// <summary>
    /// Reuses the disassemble colours for the upgrade button, which is disabled once the item is
    /// fully upgraded.
    /// </summary>
    bool fullUpgrade
    {
        set
        {
            upgradeButton.isEnabled = !value;
            upgradeButton.GetComponent<UISprite>().color = !value ? disassembleActiveColor : disassembleDeacitveColor;
        }
    }

    /// <summary>
    /// Reversed compared with the other two properties: true enables the repair button.
    /// </summary>
    bool broken
    {
        set
        {
            repairButton.isEnabled = value;
            repairButton.GetComponent<UISprite>().color = !value ? disassembleDeacitveColor : disassembleActiveColor;
        }
    }

    /// <summary>
    /// Re-reads the item from the Inventory by the stored sort and index, so changes made elsewhere
    /// show up.
    /// </summary>
    public void RefreshItem()
    {
        if (rodinfo.sortid == SortID.ROD)
            SetRod(Inventory.Instance.GetRod(rodinfo.idx));
        else if (rodinfo.sortid == SortID.LINE)
            SetLine(Inventory.Instance.GetLine(rodinfo.idx));
    }

    public void SetRod(EncInvenRod rod)
    {
        currentIndex = rod.Index;
        rodinfo.SetRod(rod);
        broken = rod.Broken;
        Equip = rod.Index == UserData.Instance.equipRodIdx ? true : false;
        fullUpgrade = rod.FullUpgrade;

        // Shows the missing strength. For example, a player strength of 40 and a rod needing 55
        // shows 15.
        if (UserData.Instance.Strength < rod.Strength)
        {
            moreStrength.SetActive(true);
            moreStrengthLb.text = (rod.Strength - UserData.Instance.Strength).ToString();
        }
        else
        {
            moreStrength.SetActive(false);
        }
    }
    public void SetLine(EncInvenLine line)
    {
        rodinfo.SetLine(line);
        broken = line.Broken; ;
        Equip = line.Index == UserData.Instance.equipLineIdx ? true : false;
        fullUpgrade = line.FullUpgrade;

        // Lines are checked against the player's Distance rather than Strength, and use the same
        // marker and label.
        if (UserData.Instance.Distance < line.Distance)
        {
            moreStrength.SetActive(true);
            moreStrengthLb.text = (line.Distance - UserData.Instance.Distance).ToString();
        }
        else
        {
            moreStrength.SetActive(false);
        }
    }

    #region UI Handler
    public void OnUpgradeButton()
    {
        UpgradePopup.Create(rodinfo.sortid, rodinfo.idx);
    }

    public void OnDisassembleButton()
    {
        RodLineDisassemblePopup.Create(rodinfo.sortid, rodinfo.idx);
    }

    public void OnRepairBtn()
    {
        uint repairprice = 0;
        // Asks for confirmation with the repair price in gold. StartRepair is the popup's
        // callback.
        if (rodinfo.sortid == SortID.ROD)
        {
            repairprice = Inventory.Instance.GetRod(rodinfo.idx).RepairPrice;
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("askrodrepair"), PopupType.CURRENCY, SortID.GOLD, repairprice, StartRepair);
        }
        else if (rodinfo.sortid == SortID.LINE)
        {
            repairprice = Inventory.Instance.GetLine(rodinfo.idx).RepairPrice;
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("asklinerepair"), PopupType.CURRENCY, SortID.GOLD, repairprice, StartRepair);
        }
    }


    void StartRepair()
    {
        Dictionary<string, object> repairpacket = new Dictionary<string, object>() {
                { "sortID", (int)rodinfo.sortid },
                { "invenIDX", rodinfo.idx }
        };
        NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11003, 1307, OnRepair, repairpacket, true, true, PopupType.YES_NO);
    }

    void OnRepair(string json, int ret)
    {
        // Code 1 takes the new gold total from the server, repairs the stored inventory object and
        // redraws the panel from it. Code 2 offers the gold shop, and code 3 reports that no
        // repair is needed.
        if (1 == ret)
        {
            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
            UserData.Instance.Gold = MUtil.SafeGetValue<ulong>(dic, "userGold");
            if (rodinfo.sortid == SortID.ROD)
            {
                EncInvenRod rod = Inventory.Instance.GetRod(rodinfo.idx);
                rod.Repair();
                SetRod(rod);
            }
            else if (rodinfo.sortid == SortID.LINE)
            {
                EncInvenLine line = Inventory.Instance.GetLine(rodinfo.idx);
                line.Repair();
                SetLine(line);
            }
            InventoryUI.Instance.RefreshItems();
        }
        else if (2 == ret)
        {
            Shop.ShowAskGoldShopPopup();
        }
        else if (3 == ret)
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("notneedrepair"));
        }
    }

    public void OnEquipBtn()
    {
        NetworkManager.Instance.SendEquipGear(rodinfo.sortid, rodinfo.idx, OnEquip);
    }

    void OnEquip(string json, int ret)
    {
        // Only code 1 records the new equipped index. Setting Equip afterwards disables the equip
        // and disassemble buttons for this item.
        if (1 == ret)
        {
            if (rodinfo.sortid == SortID.ROD)
            {
                UserData.Instance.equipRodIdx = rodinfo.idx;
            }
            else if (rodinfo.sortid == SortID.LINE)
            {
                UserData.Instance.equipLineIdx = rodinfo.idx;
            }
            Equip = true;
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("equipped"));
            InventoryUI.Instance.RefreshItems();
        }
    }

    public void OnOptionBtn()
    {
        OptionChangePopup.Create(rodinfo.sortid, rodinfo.idx);
    }
    #endregion
}
