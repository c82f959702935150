/*
 * Shows one bait through a BaitListItem and opens a DumpPopup for that bait's index.
 */
using UnityEngine;

public class BaitInfoPopup : CachedMonoBehaviour {

    public BaitListItem baitinfo;
    EncInvenItem currentBait;

	/// <summary>
	/// Redraws the bait last passed to SetBait.
	/// </summary>
	public void ResetItem()
	{
		baitinfo.SetBait(currentBait, 1, 5);
	}
    public void SetBait(EncInvenItem bait){
        currentBait = bait;
        baitinfo.SetBait(bait, 1, 5);
    }

    public void OnDumpBtn()
    {
        DumpPopup.Create(SortID.BAIT, currentBait.Index);
    }

}
