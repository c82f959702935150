/*
 * One shop product from the 1700 data; tabNum holds a Shop.Tab value and ordering sets its place
 * within that tab in ShopUI.
 */
using System;

/// 상점 상품 (1700 data)
[Serializable]
public class GoodsInfo
{
	public int goodsID;
	public string goodsName;
	public int tabNum;		// Shop.Tab
	public int ordering;
	public int iconID;
	public byte eventTag;
	public byte hotTag;
	public int getSortID;
	public int getID;
	public int getAmount;	// 보너스 포함
	public int bonusRate;
	public int bonusAmount;
	public int paySortID;	// 99: 현금결제
	public int payAmount;
	public string productID;
}
