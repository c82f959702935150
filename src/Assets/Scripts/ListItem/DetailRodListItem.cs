/*
 * Rod, line or flour row with a name and one ability value. Each setter calls the base setter and
 * then fills the name, the ability and, for inventory items, the option panel.
 */
using UnityEngine;

public class DetailRodListItem : RodListItem
{
	public UILabel rodName;
	public ItemOptionUI optionui;
	public UILabel ability;
	public UILabel abilityValue;

	// Private Properties----------------
	
	string RodName { set { if(rodName == null) return; rodName.text = value; } }
	/// <summary>
	/// The caption comes from sortid: strength for rods and distance for lines. For any other sort
	/// the caption is left as it was, but the value is still written.
	/// </summary>
	public uint Ability { set {
			if(ability == null) return;
			if(sortid == SortID.ROD) ability.text = Localization.Get("strformat");
			else if(sortid == SortID.LINE) ability.text = Localization.Get("distformat");
			abilityValue.text = value.ToString(); 
		} }

	public override void SetRod(EncInvenRod rod)
	{
		base.SetRod(rod);
		
		RodName = rod.RodName;
		Ability = rod.Strength;

		if(optionui!=null)
			optionui.SetRod(rod);
	}

	public void SetFlour(uint fid)
	{
		sortid = SortID.FLOUR;
		RodName = ServerFlourData.GetFlourname(fid);
		// Flour bypasses Ability and writes its caption directly; the endurance display is hidden.
		ability.text = "flour";
		endurance.cachedGameObject.SetActive(false);
	}
	
	public override void SetRod(ServerRodData rd)
	{
		base.SetRod(rd);
		
		RodName = rd.RodName;
		Ability = rd.rodSTR;
	}

	public override void SetLine(EncInvenLine line)
	{
		base.SetLine(line);
		
		RodName = line.LineName;
		Ability = line.Distance;

		if(optionui!=null)
			optionui.SetLine(line);
	}

	public override void SetLine(ServerLineData ld)
	{
		base.SetLine(ld);
		
		RodName = ld.LineName;
		Ability = ld.lineDST;
	}

	/// <summary>
	/// Reloads from the inventory by idx only for rods and lines; flour rows are not refreshed.
	/// </summary>
	public override void RefreshItem()
	{
		if(sortid == SortID.ROD) SetRod(Singleton<Inventory>.Instance.GetRod(idx));
		else if(sortid == SortID.LINE) SetLine(Singleton<Inventory>.Instance.GetLine(idx));
	}
}
