/*
 * Lure or bait row that adds a name label and an options panel to LureListItem. Inventory items
 * fill both, while server data fills only the name.
 */
using UnityEngine;

public class DetailLureListItem : LureListItem
{
	// Serializable Fields---------------
	public UILabel lureName;
	public ItemOptionUI options;

	// Private Properties----------------
	string LureName { set { if(lureName == null) return; lureName.text = value; } }

	void SetOption(EncInvenLure lure) 
	{ 
		if(options == null) return; 
		options.SetLure(lure); 
	}

	// Sets------------------------------
	public override void SetLure(EncInvenLure lure)
	{
		base.SetLure (lure);
		LureName = lure.LureName;
		SetOption (lure);
	}

	public void SetLure(ServerLureData ld)
	{
		if(icon != null)
		{
			icon.spriteName = "lure" + ld.lureID;
			// Server catalogue lures show a fixed amount of 100.
			amount.text = "100";
		}
		LureName = ld.LureName;
	}

	public override void SetBait(EncInvenItem bait)
	{
		// Unlike SetLure, this path calls options without going through the null check in
		// SetOption.
		base.SetBait(bait);
		LureName = bait.BaitName;
		options.SetBait(bait);
	}
	
	public void SetBait(ServerBaitData bd)
	{
		LureName = bd.BaitName;
	}
}
