/*
 * Compares current and candidate gear in a popup and equips the candidate on request. SetLine and
 * SetRod fill both displays and the difference. OnEquipEnd records the new index when the server
 * returns 1.
 */
using UnityEngine;

public class ChangeGearPopup : PopupUI {
	
	public DetailRodListItem preGear;
	public DetailRodListItem afterGear;
	public UILabel diff;
	
	public void SetLine(EncInvenLine pre, EncInvenLine after)
	{
		preGear.SetLine(pre);
		afterGear.SetLine(after);
		// Casts to long before subtracting so a drop shows as negative. Pre 120 and after 100
		// gives "-20", a gain of 5 gives "+5", and no change shows "0".
		long diffNum = (long)after.Distance - (long)pre.Distance;
		if(diffNum > 0) {
			diff.text = "+" + diffNum.ToString();
		}
		else {
			diff.text = diffNum.ToString();
		}
	}
	public void SetRod(EncInvenRod pre, EncInvenRod after)
	{
		preGear.SetRod(pre);
		afterGear.SetRod(after);
		long diffNum = (long)after.Strength - (long)pre.Strength;
		if(diffNum > 0) {
			diff.text = "+" + diffNum.ToString();
		}
		else {
			diff.text = diffNum.ToString();
		}
	}
	public void OnEquipBtn()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.SendEquipGear(afterGear.sortid, afterGear.idx, OnEquipEnd);
	}
	private void OnEquipEnd(string json, int ret)
	{
		if (ret == 1){
			Back();
			if(afterGear.sortid == SortID.ROD) {
				Singleton<UserData>.Instance.equipRodIdx = afterGear.idx;
			}
			else if(afterGear.sortid == SortID.LINE) {
				Singleton<UserData>.Instance.equipLineIdx = afterGear.idx;
			}
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("equipped"), PopupType.OK, SortID.GOLD, 0);
			if(InventoryUI.Instance != null) {
				InventoryUI.Instance.RefreshItems();
			}
		}
	}
}
