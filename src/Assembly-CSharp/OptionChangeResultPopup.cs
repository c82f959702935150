/*
 * Popup showing an item's options before and after a change, offering to undo it. Init reads the
 * server json, shows the old options in preOption, then writes the new values into the inventory
 * item and refreshes the item views. Undo goes through the confirmation popup with type 2, whose
 * success calls OnConfirm through the static Instance; OnConfirm writes the returned values back
 * and reopens the option change popup once this one closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class OptionChangeResultPopup : DisappearPopupUI
{
	public DetailRodListItem rodinfo;
	public GameObject rodNorm;
	public GameObject rodMax;
	public DetailLureListItem lureinfo;
	public UILabel optionBackLb;
	/// <summary>
	/// Filled before the new values are written, so it shows the options as they were.
	/// </summary>
	public ItemOptionUI preOption;

	public GameObject effect;

	SortID currenttype;
	long currentidx;

	static OptionChangeResultPopup instance;
	public static OptionChangeResultPopup Instance { get { return instance; } }

	void Awake()
	{
		instance = this;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		instance = null;
	}

	public static void Create(SortID type, long idx, string json)
	{
		CoroutineManager.Instance.SetCoroutine(Load(type, idx, json));
	}

	static IEnumerator Load(SortID type, long idx, string json)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "OptionChangeResultPopup");
		yield return ar;
		
		GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild(UIManager.Instance.currentUIRoot, prefab);
		go.GetComponent<OptionChangeResultPopup>().Init(type, idx, json);
	}

	/// <summary>
	/// Each item kind reads its own json keys and writes them into fixed option ids: 1, 2, 3, 12
	/// and 13 for rods, 4 to 6 for lines, 7 to 9 for lures.
	/// </summary>
	void Init(SortID type, long idx, string json)
	{
		currenttype = type;
		currentidx = idx;
		Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
		if(type == SortID.ROD)
		{
			lureinfo.cachedGameObject.SetActive(false);
			rodinfo.cachedGameObject.SetActive(true);
			EncInvenRod rod = Inventory.Instance.GetRod(idx);
			rodNorm.SetActive(rod.UpgradeLevel != 11);
			rodMax.SetActive(rod.UpgradeLevel == 11);
			// Must run before the SetOption calls below, which overwrite the values it would show.
			preOption.SetRod(rod);
			rod.SetOption(1, MUtil.SafeGetValue<float>(dic, "areaAddDMG"));
			rod.SetOption(2, MUtil.SafeGetValue<float>(dic, "rareFishAddDMG"));
			rod.SetOption(3, MUtil.SafeGetValue<float>(dic, "feverAddDMG"));
			rod.SetOption(12, MUtil.SafeGetValue<float>(dic, "pvpAddDMG"));
			rod.SetOption(13, MUtil.SafeGetValue<float>(dic, "bossFishAddDMG"));
			rodinfo.SetRod(rod);
		}
		else if(type == SortID.LINE)
		{
			lureinfo.cachedGameObject.SetActive(false);
			rodinfo.cachedGameObject.SetActive(true);
			EncInvenLine line = Inventory.Instance.GetLine(idx);
			rodNorm.SetActive(line.UpgradeLevel != 11);
			rodMax.SetActive(line.UpgradeLevel == 11);
			preOption.SetLine(line);
			line.SetOption(4, MUtil.SafeGetValue<float>(dic, "crazyTEN"));
			line.SetOption(5, MUtil.SafeGetValue<float>(dic, "crazyHPRecover"));
			line.SetOption(6, MUtil.SafeGetValue<float>(dic, "rageTEN"));
			rodinfo.SetLine(line);
		}
		else if(type == SortID.LURE)
		{
			lureinfo.cachedGameObject.SetActive(true);
			EncInvenLure lure = Inventory.Instance.GetLure(idx);
			preOption.SetLure(lure);
			lure.SetOption(7, MUtil.SafeGetValue<float>(dic, "criticalRate"));
			lure.SetOption(8, MUtil.SafeGetValue<float>(dic, "criticalDMG"));
			lure.SetOption(9, MUtil.SafeGetValue<float>(dic, "hookSetDMG"));
			lureinfo.SetLure(lure);
			rodinfo.cachedGameObject.SetActive(false);
		}
		// Shows the undo ticket count as it stands after the change.
		optionBackLb.text = Inventory.Instance.optionBackChange.ToString();
		effect.SetActive(true);
		// Refreshes the inventory view so it shows the newly written values.
		InventoryUI.Instance.RefreshItems();
		Open();
	}
	
	public void OnUndoBtn()
	{
		OptionChangeConfirmPopup.Create(2, currenttype, currentidx);
	}

	/// <summary>
	/// Applies the undo response with the same key-to-id mapping as Init.
	/// </summary>
	public void OnConfirm(string json)
	{
		Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
		if(currenttype == SortID.ROD)
		{
			EncInvenRod rod = Inventory.Instance.GetRod(currentidx);
			
			rod.SetOption(1, MUtil.SafeGetValue<float>(dic, "areaAddDMG"));
			rod.SetOption(2, MUtil.SafeGetValue<float>(dic, "rareFishAddDMG"));
			rod.SetOption(3, MUtil.SafeGetValue<float>(dic, "feverAddDMG"));
			rod.SetOption(12, MUtil.SafeGetValue<float>(dic, "pvpAddDMG"));
			rod.SetOption(13, MUtil.SafeGetValue<float>(dic, "bossFishAddDMG"));
		}
		else if(currenttype == SortID.LINE)
		{
			EncInvenLine line = Inventory.Instance.GetLine(currentidx);
			line.SetOption(4, MUtil.SafeGetValue<float>(dic, "crazyTEN"));
			line.SetOption(5, MUtil.SafeGetValue<float>(dic, "crazyHPRecover"));
			line.SetOption(6, MUtil.SafeGetValue<float>(dic, "rageTEN"));
		}
		else if(currenttype == SortID.LURE)
		{
			EncInvenLure lure = Inventory.Instance.GetLure(currentidx);
			lure.SetOption(7, MUtil.SafeGetValue<float>(dic, "criticalRate"));
			lure.SetOption(8, MUtil.SafeGetValue<float>(dic, "criticalDMG"));
			lure.SetOption(9, MUtil.SafeGetValue<float>(dic, "hookSetDMG"));
		}
		InventoryUI.Instance.RefreshItems();
		// Reopening the option change popup is queued on onBack so it happens after this popup
		// closes.
		onBack.AddListener(()=>{
			OptionChangePopup.Create(currenttype, currentidx);
		});
		Back();
	}
}
