/*
 * Sets a rod or line icon, the sort ID and an optional endurance label from either an inventory
 * item or server catalog data. Only inventory items set idx; the catalog setters keep the previous
 * index.
 */
using UnityEngine;

public class SimpleRodListItem : ListItem 
{
	public UISprite icon;
	public FixedUILabel endurance;

	public virtual void SetRod(EncInvenRod rod)
	{
		sortid = SortID.ROD;
		idx = rod.Index;
		icon.spriteName = "rod" + rod.ID;
		if (endurance != null)
			endurance.SetText(rod.Endurance, rod.MaxEndurance);
	}

	public virtual void SetRod(ServerRodData rd)
	{
		sortid = SortID.ROD;
		icon.spriteName = "rod" + rd.rodID;
		if (endurance != null)
			endurance.SetText((int)(rd.baseEDR / 100), (int)(rd.baseEDR / 100));
	}

	public virtual void SetLine(EncInvenLine line)
	{
		sortid = SortID.LINE;
		icon.spriteName = "line" + line.ID;
		idx = line.Index;
		if (endurance != null)
			endurance.SetText(line.Endurance, line.MaxEndurance);
	}

	public virtual void SetLine(ServerLineData ld)
	{
		sortid = SortID.LINE;
		icon.spriteName = "line" + ld.lineID;
		if (endurance != null)
			endurance.SetText((int)(ld.baseEDR / 100), (int)(ld.baseEDR / 100));
	}
}
