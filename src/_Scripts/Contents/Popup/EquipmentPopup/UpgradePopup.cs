/*
 * Popup for upgrading an inventory rod or line with gold and fiber material. Create refuses fully
 * upgraded items with a toast. Otherwise it loads the prefab asynchronously, attaches it under the
 * current UI root and fills it through OpenUpgradePopup, which draws the current and next level,
 * the fiber requirement and the price. SetRod/SetLine store matFiberID and upgradeCost, which the
 * gold button and the server reply read later, while preRodLine's sortid and idx identify the item
 * through the whole exchange. A successful reply raises the local level and plays an effect, and
 * one second later the popup either closes at level 11 or redraws for the next step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UpgradePopup : DisappearPopupUI {
	
	public DetailRodListItem preRodLine;
	public DetailRodListItem afterRodLine;
	public GameObject afterNormal;
	public GameObject afterMax;
	
	public InvenFiberListItem prefiber;
	public UILabel txtMyFiberCount;
	public UILabel txtNeedFiberCount;
	public GameObject lackFiber;
	public UILabel txtLackFiber;
	
	public UILabel chargeLabel;

	public GameObject upgradeEffect;
	public AudioClip effectClip;

	// 튜토리얼용 클레스
	public TutorialProcess tutorial;
	
	/// <summary>
	/// Fiber item needed by the displayed upgrade, kept so a fiber-shortage reply (ret 4) can name
	/// it.
	/// </summary>
	uint matFiberID;
	
	/// <summary>
	/// Gold price of the displayed upgrade, checked against the user's gold before the request is
	/// sent.
	/// </summary>
	uint upgradeCost;
	
	/// <summary>
	/// Only rods and lines are checked for full upgrade before the popup is loaded.
	/// </summary>
	public static void Create (SortID type, long index)
	{
		if(type == SortID.ROD)
		{
			EncInvenRod rod = Singleton<Inventory>.Instance.GetRod(index);
			if(rod.FullUpgrade)
			{
				SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("nomoreupgrade"));
				return ;
			}
		}
		else if(type == SortID.LINE)
		{
			EncInvenLine line = Singleton<Inventory>.Instance.GetLine(index);
			if(line.FullUpgrade)
			{
				SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("nomoreupgrade"));
				return ;
			}
		}

		// Loading runs on the CoroutineManager because this static method has no MonoBehaviour of
		// its own to start a coroutine on.
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(type, index));
	}
	
	static IEnumerator Load(SortID type, long index)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "UpgradePopup");
		
		yield return ar;
		
		GameObject prefab = ar.asset as GameObject;
		
		// The inventory is read again after the asynchronous load finishes, not at the time Create
		// was called.
		NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.currentUIRoot, prefab).GetComponent<UpgradePopup>().OpenUpgradePopup(type, index);
	}
	
	void OpenUpgradePopup(SortID type, long index)
	{
		switch(type)
		{
		case SortID.ROD:
			OpenRodUpgrade(index);
			break;
		case SortID.LINE:
			OpenLineUpgrade(index);
			break;
		}
	}
	
	void SetUpgradeCost(uint value)
	{
		upgradeCost = value;
		
		chargeLabel.text = value.ToString();
	}

	void Awake() {
		// 튜토리얼 처리
		if(preRodLine.sortid == SortID.ROD && !Singleton<Tutorial>.Instance.DoneTutorial(Tutorial.TutoList.InvenTuto)) {
			tutorial.StartTutorial();
		}
	}
	
	void SetRod(EncInvenRod rod)
	{
		// Build-up data is looked up by license, grade and the current upgrade level.
		ServerBuildUpData buildupdata = SingletonMonoBehaviour<GameManager>.Instance.GetBuildUpData(rod.License, rod.Grade, rod.UpgradeLevel);
		// Next level as a byte; e.g. UpgradeLevel 10 gives afterLevel 11, which shows the max
		// panel and leaves afterRodLine's level and ability as copied from the current rod.
		byte afterLevel = (byte)(rod.UpgradeLevel + 1);
		
		preRodLine.SetRod (rod);
		afterRodLine.SetRod (rod);
		if(afterLevel == 11)
		{
			afterNormal.SetActive(false);
			afterMax.SetActive(true);
		}
		else
		{
			afterNormal.SetActive(true);
			afterMax.SetActive(false);
			// Only below 11 is the preview row overwritten with the next level and its strength
			// from ServerRodData.
			afterRodLine.UpgradeLevel = afterLevel;
			afterRodLine.Ability = ServerRodData.Strength (rod.ID, afterLevel);
		}
		
		// Fiber and cost are redrawn on every call, including the redraw after a successful
		// upgrade.
		SetMatFibers (buildupdata.fiberID, buildupdata.fiberCount);
		
		SetUpgradeCost (buildupdata.buildUpPrice);
	}
	
	void OpenRodUpgrade(long index)
	{
		EncInvenRod rod = Singleton<Inventory>.Instance.GetRod (index);
		SetRod (rod);
		
		Open();
	}
	
	void SetLine(EncInvenLine line)
	{
		ServerBuildUpData buildupdata = SingletonMonoBehaviour<GameManager>.Instance.GetBuildUpData(line.License, line.Grade, line.UpgradeLevel);
		byte afterLevel = (byte)(line.UpgradeLevel + 1);
		
		preRodLine.SetLine(line);
		afterRodLine.SetLine(line);
		if(afterLevel == 11)
		{
			afterNormal.SetActive(false);
			afterMax.SetActive(true);
		}
		else
		{
			afterNormal.SetActive(true);
			afterMax.SetActive(false);
			afterRodLine.UpgradeLevel = afterLevel;
			// Lines preview distance for the next level, where rods preview strength.
			afterRodLine.Ability = ServerLineData.Distance(line.ID, afterLevel);
		}
		
		SetMatFibers (buildupdata.fiberID, buildupdata.fiberCount);
		
		SetUpgradeCost (buildupdata.buildUpPrice);
	}
	
	void OpenLineUpgrade(long index)
	{
		EncInvenLine line = Singleton<Inventory>.Instance.GetLine (index);
		SetLine (line);
		
		Open();
	}
	
	void SetMatFibers(uint id, uint need_count)
	{
		matFiberID = id;
		uint myCount = Singleton<Inventory>.Instance.GetFiberCount (id);
		
		prefiber.itemID = id;
		prefiber.RefreshItem ();
		
		txtMyFiberCount.text = myCount.ToString ();
		
		// A shortage counts only when need exceeds stock: needing 5 with 3 owned shows the warning
		// and a red count through NGUI's [ff0000] color tag, while needing 3 with 3 owned does
		// not.
		if(need_count > myCount)
		{
			lackFiber.SetActive (true);
			txtLackFiber.text =  string.Format(Localization.Get("notenoughfiber"), ServerFiberData.FiberName(id));
			txtNeedFiberCount.text = "[ff0000]" + need_count.ToString();
		}
		else
		{
			lackFiber.SetActive (false);
			txtLackFiber.text = string.Empty;
			txtNeedFiberCount.text = need_count.ToString();
		}
	}
	
	public void OnGoldUpgradeBtn()
	{
		// If the user lacks upgradeCost gold, nothing is sent.
		if(!Singleton<UserData>.Instance.CheckCharge(SortID.GOLD, upgradeCost))
		{
			return;
		}
		
		// The request identifies the item only by the sort and inventory index held by preRodLine.
		Dictionary<string, object> sendParam = new Dictionary<string, object>();
		sendParam.Add ("sortID", (int)preRodLine.sortid);
		sendParam.Add ("invenIDX", (long)preRodLine.idx);
		
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11003, 1304, OnEquipmentUpgrade, sendParam, true);
	}
	
	void OnEquipmentUpgrade(string json, int ret)
	{       
		// ret 1 applies the upgrade; 2, 3 and 4 show the max-upgrade toast, the gold shop prompt
		// and the fiber-shortage popup; any other value does nothing.
		if(ret == 1) 
		{
			Dictionary<string,object> dic = MUtil.GetDictionaryByJson(json);
			Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<ulong>(dic, "userGold");
			// Gold and fiber counts are replaced from the same reply, not deducted locally.
			Singleton<Inventory>.Instance.InitFiber(json);

			// 사운드
			SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(effectClip);
			
			// The level is raised here on the client, so the refreshed lists and
			// OnUpgradeEffectEnd see the new level.
			if(preRodLine.sortid == SortID.ROD)
			{
				EncInvenRod rod = Singleton<Inventory>.Instance.GetRod(preRodLine.idx);
				rod.UpgradeLevel += 1;
			}
			else if(preRodLine.sortid == SortID.LINE)
			{
				EncInvenLine line = Singleton<Inventory>.Instance.GetLine(preRodLine.idx);
				line.UpgradeLevel += 1;
			}
			
			
			if(InventoryUI.Instance != null)
			{
				InventoryUI.Instance.RefreshItems();
			}
			// UserInfo's labels are pushed from UserData after the level change, only if that
			// screen is open.
			if(UserInfo.Instance != null)
			{
				if(preRodLine.sortid == SortID.ROD)
				{
					UserInfo.Instance.Strength = Singleton<UserData>.Instance.Strength;
				}
				else if(preRodLine.sortid == SortID.LINE)
				{
					UserInfo.Instance.Distance = Singleton<UserData>.Instance.Distance;
				}
			}

			upgradeEffect.SetActive(true);

			// Invoke finds the method by its name string, so renaming OnUpgradeEffectEnd would
			// silently stop the redraw and the celebration popup.
			Invoke("OnUpgradeEffectEnd", 1f);
		}  
		else if(ret == 2) 
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("nomoreupgrade"));
		} 
		else if(ret == 3)
		{ 
			Shop.ShowAskGoldShopPopup();
		}
		else if(ret == 4)
		{
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, string.Format(Localization.Get("notenoughfiber"),ServerFiberData.FiberName(matFiberID)),PopupType.OK,SortID.GOLD, 0, null, null);
		}
	}

	void OnUpgradeEffectEnd() {
		upgradeEffect.SetActive(false);
		// after data, set button
		if(preRodLine.sortid == SortID.ROD) {
			EncInvenRod rod = Singleton<Inventory>.Instance.GetRod(preRodLine.idx);
			
			// At level 11 the popup closes; otherwise it redraws with the new level's fiber and
			// cost.
			if(rod.UpgradeLevel == 11) {
				Back();
			} else {
				SetRod(rod);
			}
		} else if(preRodLine.sortid == SortID.LINE) {
			EncInvenLine line = Singleton<Inventory>.Instance.GetLine(preRodLine.idx);
			
			if(line.UpgradeLevel == 11) {
				Back();
			} else {
				SetLine(line);
			}
		}

		// 강화 축하 팝업
		UpgradeEffectPopup.AddEffect();
	}
}
