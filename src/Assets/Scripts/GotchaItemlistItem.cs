/*
 * Fills one row of an item list with a rod, line, lure, fiber, bait or currency entry. Each Set
 * method tints the frame and this object's own sprite with one of two palettes, writes the given
 * percentage, turns on one detail sub-view, and fills that view from GameManager or Inventory
 * data. Rod and line entries share the rodinfo view and the rod palette. Lure, fiber and bait
 * entries use the lure palette. Currency entries choose their palette by type.
 */
using UnityEngine;

public class GotchaItemlistItem : MonoBehaviour
{
	public DetailRodListItem rodinfo;

	public DetailLureListItem lureinfo;

	public FiberListItem fiberinfo;

	public DetailBaitListItem baitinfo;

	public FixedUILabel percentage;

	public Color rodColor;

	public Color rodbgcolor;

	public Color lureColor;

	public Color lurebgcolor;

	public UISprite frm;

	public GameObject currencyinfo;

	public UISprite currencyIcon;

	public UILabel itemname;

	public FixedUILabel amountLb;

	public UILabel rodendu;

	public void SetRod(uint rodid, float per)
	{
		frm.color = this.rodColor;
		GetComponent<UISprite>().color = this.rodbgcolor;
		percentage.text = per;
		rodinfo.cachedGameObject.SetActive(true);
		ServerRodData rodDataByID = SingletonMonoBehaviour<GameManager>.Instance.GetRodDataByID(rodid);
		rodinfo.SetRod(rodDataByID);
		// The endurance label shows baseEDR divided by 100 and rounded. For example, a baseEDR of
		// 12345 gives 123.45, which shows as 123.
		rodendu.text = Mathf.RoundToInt((float)rodDataByID.baseEDR * 0.01f).ToString();
	}

	public void SetLine(uint lineid, float per)
	{
		frm.color = this.rodColor;
		GetComponent<UISprite>().color = this.rodbgcolor;
		percentage.text = per;
		rodinfo.cachedGameObject.SetActive(true);
		ServerLineData lineDataByID = SingletonMonoBehaviour<GameManager>.Instance.GetLineDataByID(lineid);
		// Lines reuse the rodinfo view and the rod palette, so rod and line rows look alike.
		rodinfo.SetLine(lineDataByID);
		rodendu.text = Mathf.RoundToInt((float)lineDataByID.baseEDR * 0.01f).ToString();
	}

	public void SetLure(uint id, float per)
	{
		frm.color = this.lureColor;
		GetComponent<UISprite>().color = this.lurebgcolor;
		percentage.text = per;
		lureinfo.cachedGameObject.SetActive(true);
		lureinfo.SetLure(SingletonMonoBehaviour<GameManager>.Instance.GetLureDataByID(id));
	}

	public void SetFiber(uint id, uint min, uint max, float per)
	{
		frm.color = this.lureColor;
		GetComponent<UISprite>().color = this.lurebgcolor;
		percentage.text = per;
		fiberinfo.cachedGameObject.SetActive(true);
		// The fiber view receives the player's current inventory count for this id, not the
		// min/max range of the entry.
		fiberinfo.SetFiber(id, Singleton<Inventory>.Instance.GetFiberCount(id));
		amountLb.cachedGameObject.SetActive(true);
		// When both bounds are equal, a single number is shown, so 5 and 5 show "5". Otherwise
		// SetText receives both bounds.
		if (min == max)
		{
			amountLb.uiLabel.text = max.ToString();
		}
		else
		{
			amountLb.SetText(min, max);
		}
	}

	public void SetBait(uint id, uint min, uint max, float per)
	{
		frm.color = this.lureColor;
		GetComponent<UISprite>().color = this.lurebgcolor;
		percentage.text = per;
		baitinfo.cachedGameObject.SetActive(true);
		baitinfo.SetBait(id, 25);
	}

	public void SetCurrency(SortID type, uint min, uint max, float per)
	{
		currencyinfo.SetActive(true);
		currencyIcon.spriteName = PopupComponent.CurrencyIcon(type);
		currencyIcon.MakePixelPerfect();
		// The localization key is "sortid" followed by the numeric enum value of the currency
		// type.
		itemname.text = Localization.Get("sortid" + (int)type);
		amountLb.cachedGameObject.SetActive(true);
		percentage.text = per;
		if (min == max)
		{
			amountLb.uiLabel.text = max.ToString();
		}
		else
		{
			amountLb.SetText(min, max);
		}
		// JEWEL uses the rod palette. Every other currency type uses the lure palette.
		if (type == SortID.JEWEL)
		{
			frm.color = this.rodColor;
			GetComponent<UISprite>().color = this.rodbgcolor;
		}
		else
		{
			frm.color = this.lureColor;
			GetComponent<UISprite>().color = this.lurebgcolor;
		}
	}
}
