/*
 * Confirmation dialog for spending one of three option-change tickets on an item. Create loads the
 * prefab under the popup manager and calls Init, whose type index selects which info object to
 * show: 0 for kind change, 1 for count change, 2 for undo. On confirm the request goes to the
 * server, and OnChange, depending on the result code, spends the local ticket and passes the
 * server's json on to the next popup after this one closes.
 */
using UnityEngine;
using System.Collections;

public class OptionChangeConfirmPopup : DisappearPopupUI
{
	public GameObject[] changeInfo;

	int currentType;
	int sortid;
	long idx;

	public static void Create(int type, SortID stype, long idx)
	{
		CoroutineManager.Instance.SetCoroutine(Load(type, stype, idx));
	}

	static IEnumerator Load(int type, SortID stype, long idx)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "OptionChangeConfirmPopup");
		yield return ar;

		GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);
		go.GetComponent<OptionChangeConfirmPopup>().Init(type, (int)stype, idx);
	}

	void Init(int type, int sortid, long idx)
	{
		currentType = type;
		this.sortid = sortid;
		this.idx = idx;
		// type must be a valid index into changeInfo.
		changeInfo[currentType].SetActive(true);
		Open();
	}

	public void OnConfirmBtn()
	{
		// The server request uses the type shifted by one, so types 0, 1 and 2 are sent as 1, 2
		// and 3.
		NetworkManager.Instance.SendOptionChange(currentType + 1, sortid, idx, OnChange);
	}

	void OnChange(string json, int ret)
	{
		if(ret == 1) //success
		{
			if(currentType == 0)
			{
				--Inventory.Instance.optionKindChange;
			}
			else if(currentType == 1)
			{
				--Inventory.Instance.optionCountChange;
			}
			else if(currentType == 2)
			{
				--Inventory.Instance.optionBackChange;
			}

			// The handoff is queued on onBack so it runs only after this popup has closed; type 2
			// (undo) goes to the result popup, the others to the option change popup.
			onBack.AddListener(()=>{
				if(currentType == 2)
				{
					OptionChangeResultPopup.Instance.OnConfirm(json);
				}
				else
				{
					OptionChangePopup.Instance.OnConfirm(json);
				}
			});
			Back();
		}
		else if(ret == 2) //not enough
		{
			// Result 2 closes this popup and then shows a "not enough" message naming the ticket
			// for the current type; any other code leaves the popup open.
			onBack.AddListener(()=>{
				PopupManager.Instance.ShowPopup( string.Empty, 
				                                string.Format(Localization.Get("notenoughitem"), Localization.Get("optchangeticket" + currentType)),
				                                PopupType.OK, 
				                                SortID.GOLD, 
				                                0, 
				                                null, 
				                                null);
			});
			Back();
		}
	}
}
