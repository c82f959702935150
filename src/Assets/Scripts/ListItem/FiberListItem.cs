/*
 * Shows one crafting material row: fiber, fishmeal or flour. Each setter records sortid, and the
 * inventory setters also record idx. RefreshItem uses both to reload the row from the inventory. A
 * click copies them into static fields shared by every instance, so other code can read the last
 * selected item.
 */
using UnityEngine;

public class FiberListItem : ListItem
{
	// Serializable Fields---------------
	public UISprite gradeSpr;
	public FixedUILabel quantity;
	public UISprite iconSpr;
	public UILabel fiberName;
	
	/// <summary>
	/// Indexed by fiber id. Index 0 is empty, so ids 1 to 4 map to the four grade icons.
	/// </summary>
	public static readonly string[] FiberIcon = { string.Empty, "fiber_4c", "fiber_3b", "fiber_2a", "fiber_1s" };
	
	/// <summary>
	/// Static, so all instances share one selection; OnClick overwrites it.
	/// </summary>
	public static SortID selectedSortid;
	public static long selectedidx;
	
	// Public Properties-----------------
	public string FiberName
	{
		set
		{
			if(fiberName == null) return;
			fiberName.text = value;
		}
	}
	
	public byte Grade
	{
		set
		{
			if(gradeSpr == null) return;
			// Indexes gradeSprites directly by grade.
			gradeSpr.spriteName = gradeSprites[value]; 
		}
	}
	
	public uint Quantity
	{
		set
		{
			if(quantity == null) return;
			// Amounts above 9999 are capped in the display as "9999+".
			if(value > 9999)	quantity.text = "9999+";
			else				quantity.text = value;
		}
	}
	
	// Sets--------------------------
	void SetIcon(uint id)
	{
		iconSpr.spriteName = FiberIcon[id];
	}
	
	public void SetFiber(EncInvenItem item)
	{
		sortid = SortID.FIBER;
		idx = item.Index;
		SetIcon (item.ID);
		ServerFiberData fd = SingletonMonoBehaviour<GameManager>.Instance.GetFiberDataByID(item.ID);
		Grade 			= fd.grade;
		Quantity 		= item.Amount;
		FiberName 		= ServerFiberData.FiberName(item.ID);
	}
	
	/// <summary>
	/// This overload does not set idx, so a later RefreshItem uses whatever idx was set before.
	/// </summary>
	public void SetFiber(uint fid, uint amount)
	{
		sortid = SortID.FIBER;
		SetIcon (fid);
		ServerFiberData fd = SingletonMonoBehaviour<GameManager>.Instance.GetFiberDataByID(fid);
		Grade 			= fd.grade;
		FiberName		= ServerFiberData.FiberName(fid);
		Quantity		= amount;
	}

	/// <summary>
	/// Fishmeal and flour have no grade, so the grade sprite is hidden.
	/// </summary>
	public void SetFishmeal(EncInvenItem item)
	{
		sortid = SortID.FISHMEAL;
		idx = item.Index;
		if(gradeSpr != null)
			gradeSpr.cachedGameObject.SetActive(false);
		Quantity = item.Amount;
	}

	public void SetFishmeal(uint fid, uint amount)
	{
		sortid = SortID.FISHMEAL;
		if(gradeSpr!=null)
			gradeSpr.cachedGameObject.SetActive(false);
		Quantity = amount;
		FiberName = ServerFishmealData.GetFishmealName(fid);
	}

	public void SetFlour(EncInvenItem flour)
	{
		sortid = SortID.FLOUR;
		idx = flour.Index;
		if(gradeSpr != null)
			gradeSpr.cachedGameObject.SetActive(false);
		Quantity = flour.Amount;
	}
	
	public void SetFlour(uint fid, uint amount)
	{
		sortid = SortID.FLOUR;
		if(gradeSpr != null)
			gradeSpr.cachedGameObject.SetActive(false);
		Quantity = amount;
		FiberName = ServerFlourData.GetFlourname(fid);
	}
	
	public override void RefreshItem()
	{
		if(sortid == SortID.FIBER) SetFiber(Singleton<Inventory>.Instance.GetFiber(idx));
		else if(sortid == SortID.FISHMEAL) SetFishmeal(Singleton<Inventory>.Instance.GetFishmeal(idx));
		else if(sortid == SortID.FLOUR) SetFlour(Singleton<Inventory>.Instance.GetFlour(idx));
	}
	
	protected override void OnClick()
	{
		// The selection is recorded before the base click handler runs, so it is already set when
		// that handler runs.
		selectedSortid = sortid;
		selectedidx = idx;
		base.OnClick();
	}
}
