/*
 * Asks before throwing away an inventory lure or bait. Create loads the prefab asynchronously, and
 * Init stores the sortID and invenIDX. OnYes sends 11003/1305. OnDump removes the item and closes
 * on success, and re-enables the button otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Asks to throw away a lure or a bait of the inventory
public class DumpPopup : DisappearPopupUI
{
	public UIButton dumpBtn;

	private SortID sortID;
	private long invenIDX;

	public static void Create(SortID sid, long idx)
	{
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(sid, idx));
	}

	private static IEnumerator Load(SortID sid, long idx)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "DumpPopup");
		yield return ar;

		GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		go.GetComponent<DumpPopup>().Init(sid, idx);
	}

	private void Init(SortID sid, long idx)
	{
		sortID = sid;
		invenIDX = idx;
		dumpBtn.enabled = true;
		Open();
	}

	public void OnYes()
	{
		// The disabled button blocks a second request while one is pending.
		if (!dumpBtn.enabled)
			return;
		dumpBtn.enabled = false;

		Dictionary<string, object> dic = new Dictionary<string, object>() {
			{ "sortID", (int)sortID },
			{ "invenIDX", invenIDX }
		};
		NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11003, 1305, OnDump, dic, true, true, PopupType.YES_NO);
	}

	private void OnDump(string json, int ret)
	{
		if (ret == 1)
		{
			// With the inventory screen open, the item is removed through it and both info popups
			// are hidden. Otherwise it is deleted from the Inventory data only.
			if (InventoryUI.Instance != null)
			{
				InventoryUI.Instance.RemoveItem(invenIDX);
				InventoryUI.Instance.lureInfoPopup.cachedGameObject.SetActive(false);
				InventoryUI.Instance.baitInfoPopup.cachedGameObject.SetActive(false);
			}
			else
			{
				Inventory.Instance.Delete(sortID, invenIDX);
			}
			Back();
		}
		else
		{
			// Any ret other than 1 keeps the popup open so the player can try again.
			dumpBtn.enabled = true;
		}
	}
}
