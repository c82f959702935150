/*
 * Shows a popup for a disassembly result. The static Create starts a coroutine that loads the
 * prefab asynchronously and adds it under the PopupManager. The coroutine then fills in the fiber
 * item, amount and max tag and opens the popup.
 */
using UnityEngine;
using System.Collections;

public class DisassembleCompletePopup : DisappearPopupUI {

	public InvenFiberListItem fiberinfo;
	public UILabel amountLb;
	public GameObject maxTag;
	
	public static void Create(uint fid, uint amount,bool max)
	{
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(fid,amount,max));
	}
	
	private static IEnumerator Load(uint fid, uint amount,bool max)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","DisassemCompletePopup");
		// Waits for the async load to finish so that ar.asset is set.
		yield return ar;
		GameObject prefab = ar.asset as GameObject;
		
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		go.GetComponent<DisassembleCompletePopup>().Init(fid,amount,max);
		yield break;
	}
	
	void Init(uint fid, uint amount,bool max)
	{
		fiberinfo.itemID = fid;
		fiberinfo.RefreshItem();
		amountLb.text = amount.ToString();
		maxTag.SetActive(max);
		Open();
	}
}
