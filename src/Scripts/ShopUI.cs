/*
 * Shop screen that rebuilds one grid of items per tab. Open picks the starting tab and
 * OnTabChanged follows the toggles; both go through ShowTab, which clears the grid, copies the
 * matching hidden template for each entry found in Shop or GameManager, then repositions the grid
 * and scroll view. currentTab also drives the title and the info button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// 상점 화면: 탭별로 상품 목록을 만든다.
public class ShopUI : StackableUI
{
	/// 인벤토리와 상점에서 여는 탭 (INVEN_* 는 InventoryUI.tabs, SHOP_* 는 ShopUI.tabs 순서)
	public enum Tab
	{
		INVEN_ROD,
		INVEN_LINE,
		INVEN_LURE,
		INVEN_BAIT,
		INVEN_FIBER,
		INVEN_FISHMEAL,
		INVEN_EXPAND,

		/// <summary>
		/// SHOP_* members must stay contiguous and in the order of tabs, since Open, OnTabChanged
		/// and ShopIndex compute the tab as SHOP_JEWEL plus an index.
		/// </summary>
		SHOP_JEWEL,
		SHOP_GOLD,
		SHOP_ENERGY,
		SHOP_ROD,
		SHOP_LINE,
		SHOP_FIBER,
		SHOP_FLOUR,
		SHOP_SPECIAL,
	}

	public UIToggle[] tabs;
	public UILabel tabTitleLabel;
	public UIGrid grid;
	public UIScrollView scrollview;

	// 목록 아이템 원본
	public ShopListItem goodsItem;
	public RodLineShopListItem rodLineItem;
	public RodLineShopListItem fiberItem;
	public RodLineShopListItem flourItem;
	public SpecialListItem specialItem;

	private Tab currentTab = Tab.SHOP_JEWEL;

	private void Awake()
	{
		// The templates are hidden so they never show in the grid themselves; AddItem activates
		// each copy.
		goodsItem.gameObject.SetActive(false);
		rodLineItem.gameObject.SetActive(false);
		fiberItem.gameObject.SetActive(false);
		flourItem.gameObject.SetActive(false);
		specialItem.gameObject.SetActive(false);
	}

	public void Open(Tab tab)
	{
		// An INVEN_* tab is raised to SHOP_JEWEL, so opening with INVEN_BAIT shows the jewel tab.
		if (tab < Tab.SHOP_JEWEL)
			tab = Tab.SHOP_JEWEL;

		for (int i = 0; i < tabs.Length; i++)
			tabs[i].startsActive = i == tab - Tab.SHOP_JEWEL;

		ShowTab(tab);
		Open();
	}

	/// 탭 토글의 onChange
	public void OnTabChanged()
	{
		// onChange also fires on the toggle being turned off; handling only the one turned on
		// builds the list once per switch.
		if (!UIToggle.current.value)
			return;

		int idx = Array.IndexOf(tabs, UIToggle.current);
		// No rebuild happens when that tab is already shown, as right after Open has called
		// ShowTab.
		if (idx >= 0 && currentTab != Tab.SHOP_JEWEL + idx)
			ShowTab(Tab.SHOP_JEWEL + idx);
	}

	private void ShowTab(Tab tab)
	{
		currentTab = tab;
		// The special tab has SortID 0 and uses "specialshop"; the others use "sortid" followed by
		// the SortID number.
		tabTitleLabel.text = Localization.Get(TabSortID(tab) == 0 ? "specialshop" : "sortid" + (int)TabSortID(tab));
		// Old items are removed first, so switching tabs never mixes lists.
		GameObjectUtil.ClearChild(grid.transform);

		switch (tab)
		{
			case Tab.SHOP_JEWEL: AddGoods(Shop.Tab.JEWEL); break;
			case Tab.SHOP_GOLD: AddGoods(Shop.Tab.GOLD); break;
			case Tab.SHOP_ENERGY: AddGoods(Shop.Tab.ENERGY); break;
			case Tab.SHOP_ROD:
				foreach (ServerRodData rod in SingletonMonoBehaviour<GameManager>.Instance.GetSellableRodData())
					AddItem(rodLineItem).SetRod(rod);
				break;
			case Tab.SHOP_LINE:
				foreach (ServerLineData line in SingletonMonoBehaviour<GameManager>.Instance.GetSellableLineData())
					AddItem(rodLineItem).SetLine(line);
				break;
			case Tab.SHOP_FIBER:
				// Grades are read from 0 upward and stop at the first missing one, so a gap in
				// grades hides every grade after it.
				for (byte grade = 0; SingletonMonoBehaviour<GameManager>.Instance.GetFiberDataByGrade(grade) != null; grade++)
					AddItem(fiberItem).SetFiber(SingletonMonoBehaviour<GameManager>.Instance.GetFiberDataByGrade(grade).fiberID);
				break;
			case Tab.SHOP_FLOUR:
				// Flour ids start at 1 and stop at the first id without data.
				for (uint fid = 1; SingletonMonoBehaviour<GameManager>.Instance.GetFlourData(fid) != null; fid++)
					AddItem(flourItem).SetFlour(fid);
				break;
			case Tab.SHOP_SPECIAL:
				foreach (SpecialShopData data in Shop.specialShopInfo.data)
					AddItem(specialItem).SetSpecialData(data);
				break;
		}

		// The grid is laid out only after all items exist, and the scroll view then returns to its
		// start.
		grid.Reposition();
		scrollview.ResetPosition();
	}

	private void AddGoods(Shop.Tab tab)
	{
		List<GoodsInfo> goods = Shop.storeInfo.data.FindAll(t => t.tabNum == (int)tab);
		goods.Sort((a, b) => a.ordering.CompareTo(b.ordering));
		// Each item gets its tab and its ordering value rather than the GoodsInfo itself.
		for (int i = 0; i < goods.Count; i++)
			AddItem(goodsItem).Init(tab, goods[i].ordering);
	}

	private T AddItem<T>(T template) where T : Component
	{
		GameObject go = NGUITools.AddChild(grid.gameObject, template.gameObject);
		go.SetActive(true);
		// The new copy is the last child, so childCount - 1 is its index: the third item added
		// gets 2.
		go.name = GameObjectUtil.GetDecimalStringThree(grid.transform.childCount - 1);
		return go.GetComponent<T>();
	}

	public void OnInfoBtn()
	{
		// On the special tab this passes SortID 0.
		EquipInfoPopup.CreateEquip(TabSortID(currentTab));
	}

	private static SortID TabSortID(Tab tab)
	{
		switch (tab)
		{
			case Tab.SHOP_JEWEL: return SortID.JEWEL;
			case Tab.SHOP_GOLD: return SortID.GOLD;
			case Tab.SHOP_ENERGY: return SortID.ENERGY;
			case Tab.SHOP_ROD: return SortID.ROD;
			case Tab.SHOP_LINE: return SortID.LINE;
			case Tab.SHOP_FIBER: return SortID.FIBER;
			case Tab.SHOP_FLOUR: return SortID.FLOUR;
			// Every tab not listed, INVEN_* tabs included, also maps to 0.
			default: return (SortID)0;	// 스페셜 상점
		}
	}
}
