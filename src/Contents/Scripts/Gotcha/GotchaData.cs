/*
 * A gacha product: its id, kind, license, price and the items it can give. The item list starts
 * empty.
 */
using System;
using System.Collections.Generic;

/// 가챠 상품 (1710 data)
[Serializable]
public class GotchaData
{
	[Serializable]
	public class ItemData
	{
		public byte getSortID;
		public uint getItemID;
		/// <summary>
		/// Each item gives an amount between minAmount and maxAmount, with appearRate as its
		/// weight.
		/// </summary>
		public uint minAmount;
		public uint maxAmount;
		public float appearRate;
	}

	public uint gachaID;
	public byte gachaType;	// GotchaType
	public byte licenseID;
	public byte paySortID;
	public uint payAmount;
	public List<ItemData> items = new List<ItemData>();
}
