/*
 * Lure detail popup whose Init ignores its arguments and shows an error popup; the receive handler
 * has an empty body.
 */
using UnityEngine;

public class LureDetailPopup : DisappearPopupUI {
	public DetailLureListItem lureinfo;

	public void Init (int depth, MailUI.ItemData item) {
        PopupManager.Instance.ShowPopup("Error", "LureDetailPopup is not set!", PopupType.OK, SortID.GOLD, 0, null, null);
    }

	public void OnReceiveBtn () {
	}
}
