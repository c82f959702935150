/*
 * Shows one lure's details in a popup and lets the player equip it, dump it or open its options.
 * SetLure stores the lure, fills the detail item and sets the button states through the write-only
 * Equip property. A successful equip reply later flips that state and updates the stored equipped
 * index.
 */
using System;
using UnityEngine;

public class LureInfoPopup : CachedMonoBehaviour
{
	public DetailLureListItem lureInfo;
    public UILabel amountLb;
    public UIButton dumpButton;
	public UIButton equipButton;
    public GameObject optionButton;
	public GameObject equipEffect;
	public Color disassembleActiveColor;
	public Color disassembleDeacitveColor;
	public Color equipActiveColor;
	public Color equipDeactiveColor;
	
	private EncInvenLure currentLure;

	private UISprite _equipBtnSprite;
	private UISprite _dumpBtnSprite;
    /// <summary>
    /// Write-only. True marks the lure as equipped: it disables and recolours both buttons and
    /// hides the effect. The button sprites are fetched on first use and then cached.
    /// </summary>
    private bool Equip
    {
	    set
	    {
			equipButton.isEnabled = !value;
			equipEffect.SetActive(!value);

			if (_equipBtnSprite == null)
				_equipBtnSprite = equipButton.GetComponent<UISprite>();
			_equipBtnSprite.color = !value ? equipActiveColor : equipDeactiveColor;

			dumpButton.isEnabled = !value;
			if (_dumpBtnSprite == null)
				_dumpBtnSprite = dumpButton.GetComponent<UISprite>();
			_dumpBtnSprite.color = !value ? disassembleActiveColor : disassembleDeacitveColor;
	    }
    }

    /// <summary>
    /// Redraws the detail item from the lure stored by SetLure, so SetLure must have run first.
    /// </summary>
    public void ResetItem()
    {
        lureInfo.SetLure(currentLure);
    }
    
    public void SetLure(EncInvenLure lure)
    {
        currentLure = lure;

        lureInfo.SetLure(lure);
        optionButton.SetActive(false);
		dumpButton.gameObject.SetActive(lure.ID != 100u);
        // The equipped state comes from comparing this lure's Index with the user's stored
        // equipped index.
        Equip = lure.Index == UserData.Instance.equipLureIdx;
    }

    public void OnDumpButton()
    {
        DumpPopup.Create(SortID.LURE, currentLure.Index);
    }

    public void OnEquipBtn()
    {
        NetworkManager.Instance.SendEquipGear(lureInfo.sortid, lureInfo.idx, OnEquip);
    }

    private void OnEquip(string json, int ret)
    {
        // Only ret 1 counts as success, and other codes leave the buttons unchanged. The stored
        // equipped index is updated only when the item's sort id is LURE.
        if(ret == 1)
        {
            if(lureInfo.sortid == SortID.LURE)
            {
                UserData.Instance.equipLureIdx = lureInfo.idx;
            }
            Equip = true;
            ToastManager.Instance.SetToast(Localization.Get("equipped"));
            InventoryUI.Instance.RefreshItems();
        }
    }

    public void OnOptionBtn()
    {
        OptionChangePopup.Create(SortID.LURE, lureInfo.idx);
    }
}
