/*
 * Popup showing a rod, line or lure and the owned counts of each option-change ticket, from which
 * the player starts a kind or count change. Create and CreateWithTargetPanel load the prefab and
 * call the matching Init, which fills the item view and records how many option slots to flash.
 * The buttons open the confirmation popup; when that succeeds it calls OnConfirm through the
 * static Instance, which plays the effect and after one second closes this popup and opens the
 * result popup with the server json.
 */
using UnityEngine;
using System.Collections;

public class OptionChangePopup : DisappearPopupUI
{
	public DetailRodListItem rodinfo;
	public DetailLureListItem lureinfo;
	public GameObject rodNormal;
	public GameObject rodMax;
	public UILabel optionChangeLb;
	public UILabel optionCountLb;
	public UILabel optionBackLb;

	public GameObject[] optioneffect;
	public GameObject areaDmgEffect;
	public GameObject rareDmgEffect;
	public GameObject effect;
	public ItemOptionUI optionui;

	/// <summary>
	/// Number of option effects to light in OnConfirm: the option count for rods and lines, the
	/// star count for lures.
	/// </summary>
	int optcount;

	/// <summary>
	/// Only rods can set these; lines and lures clear them, so their extra effects stay hidden.
	/// </summary>
	bool onAreaDmg;
	bool onRareDmg;

	SortID currenttype;
	long currentidx;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null while no popup of this kind exists.
	/// </summary>
	static OptionChangePopup instance;
	public static OptionChangePopup Instance { get { return instance; } }

	string resultjson;

	public static void Create(SortID type, long idx)
	{
		CoroutineManager.Instance.SetCoroutine(Load(type, idx));
	}

	/// <summary>
	/// Same as Create but ties the panel depth to target_panel, offset by depth_diff.
	/// </summary>
	public static void CreateWithTargetPanel(UIPanel target_panel, int depth_diff, SortID type, long idx)
	{
		CoroutineManager.Instance.SetCoroutine(Load(target_panel, depth_diff, type, idx));
	}

	static IEnumerator Load(SortID type, long idx)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "OptionChangePopup");
		yield return ar;
		
		GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild(UIManager.Instance.currentUIRoot, prefab);
		go.GetComponent<OptionChangePopup>().Init(type, idx);
	}

	static IEnumerator Load(UIPanel target_panel, int depth_diff, SortID type, long idx)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "OptionChangePopup");
		yield return ar;

		GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild(UIManager.Instance.currentUIRoot, prefab);
		go.GetComponent<OptionChangePopup>().Init(target_panel, depth_diff, type, idx);
	}

	void Awake()
	{
		instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		instance = null;
	}

	void Init(SortID type, long idx)
	{
		currenttype = type;
		currentidx = idx;
		if(type == SortID.ROD)
		{
			lureinfo.cachedGameObject.SetActive(false);
			rodinfo.cachedGameObject.SetActive(true);
			EncInvenRod rod = Inventory.Instance.GetRod(idx);
			// Upgrade level 11 switches the rod and line view to its max-level variant.
			rodNormal.SetActive(rod.UpgradeLevel != 11);
			rodMax.SetActive(rod.UpgradeLevel == 11);
			rodinfo.SetRod(rod);
			optcount = rod.OptionCount;
			onAreaDmg = rod.onAreaAddDmg;
			onRareDmg = rod.onRareAddDmg;
			optionui.SetRod(rod);
		}
		else if(type == SortID.LINE)
		{
			lureinfo.cachedGameObject.SetActive(false);
			rodinfo.cachedGameObject.SetActive(true);
			EncInvenLine line = Inventory.Instance.GetLine(idx);
			rodNormal.SetActive(line.UpgradeLevel != 11);
			rodMax.SetActive(line.UpgradeLevel == 11);
			rodinfo.SetLine(line);
			optcount = line.OptionCount;
			onAreaDmg = false;
			onRareDmg = false;
			optionui.SetLine(line);
		}
		else if(type == SortID.LURE)
		{
			lureinfo.cachedGameObject.SetActive(true);
			EncInvenLure lure = Inventory.Instance.GetLure(idx);
			lureinfo.SetLure(lure);
			rodinfo.cachedGameObject.SetActive(false);
			optcount = lure.Star;
			onAreaDmg = false;
			onRareDmg = false;
			optionui.SetLure(lure);
		}		
		// Ticket counts are read once here; they are not refreshed while the popup stays open.
		optionChangeLb.text = Inventory.Instance.optionKindChange.ToString();
		optionCountLb.text = Inventory.Instance.optionCountChange.ToString();
		optionBackLb.text = Inventory.Instance.optionBackChange.ToString();
		Open();
	}

	/// <summary>
	/// Same setup as the other Init, differing only in opening relative to target_panel.
	/// </summary>
	void Init(UIPanel target_panel, int depth_diff, SortID type, long idx)
	{
		currenttype = type;
		currentidx = idx;
		if(type == SortID.ROD)
		{
			lureinfo.cachedGameObject.SetActive(false);
			rodinfo.cachedGameObject.SetActive(true);
			EncInvenRod rod = Inventory.Instance.GetRod(idx);
			rodNormal.SetActive(rod.UpgradeLevel != 11);
			rodMax.SetActive(rod.UpgradeLevel == 11);
			rodinfo.SetRod(rod);
			optcount = rod.OptionCount;
			onAreaDmg = rod.onAreaAddDmg;
			onRareDmg = rod.onRareAddDmg;
			optionui.SetRod(rod);
		}
		else if(type == SortID.LINE)
		{
			lureinfo.cachedGameObject.SetActive(false);
			rodinfo.cachedGameObject.SetActive(true);
			EncInvenLine line = Inventory.Instance.GetLine(idx);
			rodNormal.SetActive(line.UpgradeLevel != 11);
			rodMax.SetActive(line.UpgradeLevel == 11);
			rodinfo.SetLine(line);
			optcount = line.OptionCount;
			onAreaDmg = false;
			onRareDmg = false;
			optionui.SetLine(line);
		}
		else if(type == SortID.LURE)
		{
			lureinfo.cachedGameObject.SetActive(true);
			EncInvenLure lure = Inventory.Instance.GetLure(idx);
			lureinfo.SetLure(lure);
			rodinfo.cachedGameObject.SetActive(false);
			optcount = lure.Star;
			onAreaDmg = false;
			onRareDmg = false;
			optionui.SetLure(lure);
		}		
		optionChangeLb.text = Inventory.Instance.optionKindChange.ToString();
		optionCountLb.text = Inventory.Instance.optionCountChange.ToString();
		optionBackLb.text = Inventory.Instance.optionBackChange.ToString();
		Open(target_panel, depth_diff);
	}
	
	/// <summary>
	/// Refuses a kind change, with a warning, when the item has no options (or a lure has zero
	/// stars); count changes in OnOptionCountBtn have no such check.
	/// </summary>
	public void OnOptionChangeBtn()
	{
		if(currenttype == SortID.ROD)
		{
			if(Inventory.Instance.GetRod(currentidx).OptionCount == 0)
			{
				PopupManager.Instance.ShowPopup(	string.Empty, 
				                                Localization.Get("optchangewarn"),
				                                PopupType.OK, 
				                                SortID.GOLD, 
				                                0, 
				                                null, 
				                                null);
				return;
			}
		}
		else if(currenttype == SortID.LINE)
		{
			if(Inventory.Instance.GetLine(currentidx).OptionCount == 0)
			{
				PopupManager.Instance.ShowPopup(	string.Empty, 
				                                Localization.Get("optchangewarn"),
				                                PopupType.OK, 
				                                SortID.GOLD, 
				                                0, 
				                                null, 
				                                null);
				return;
			}
		}
		else if(currenttype == SortID.LURE)
		{
			if(Inventory.Instance.GetLure(currentidx).Star == 0)
			{
				PopupManager.Instance.ShowPopup(	string.Empty, 
				                                Localization.Get("optchangewarn"),
				                                PopupType.OK, 
				                                SortID.GOLD, 
				                                0, 
				                                null, 
				                                null);
				return;
			}
		}

		// Type 0 asks the confirmation popup for a kind change.
		OptionChangeConfirmPopup.Create(0, currenttype, currentidx);
	}

	/// <summary>
	/// Called by name through Invoke; the result popup is queued on onBack so it opens after this
	/// one closes.
	/// </summary>
	void OnEffectEnd()
	{
		onBack.AddListener(()=>{
			OptionChangeResultPopup.Create(currenttype, currentidx, resultjson);
		});
		Back();
	}

	public void OnOptionCountBtn()
	{
		OptionChangeConfirmPopup.Create(1, currenttype, currentidx);
	}

	/// <summary>
	/// optioneffect must hold at least optcount entries; the json is kept until the effect ends.
	/// </summary>
	public void OnConfirm(string json)
	{
		resultjson = json;
		effect.SetActive(true);
		for(int i = 0; i < optcount; ++i)
		{
			optioneffect[i].SetActive(true);
		}
		areaDmgEffect.SetActive(onAreaDmg);
		rareDmgEffect.SetActive(onRareDmg);
		Invoke("OnEffectEnd", 1.0f);
	}
}
