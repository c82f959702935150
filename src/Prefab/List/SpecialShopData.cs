/*
 * One special-shop product row, deserialized from the 1720 data into Shop.specialShopInfo.data and
 * listed by ShopUI.
 */
using System;

/// 스페셜 상점 상품 (1720 data)
[Serializable]
public class SpecialShopData
{
	public long listIDX;
	public byte getSortID;
	public uint getItemID;
	public uint getAmount;
	public byte paySortID;
	public uint payAmount;
	public byte checkSoldOut;
}
