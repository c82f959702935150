using System;

/// 기능 상점 상품 (1702 data): 즉시완료, 가방확장 등의 가격
[Serializable]
public class FuncStoreGoods
{
	public enum ID
	{
		INVEN_EXPAND = 2,
		MAKEBAIT = 3,		// 미끼 제작 즉시완료
	}

	public int goodsID;
	public byte paySortID;
	public uint payAmount;
}
