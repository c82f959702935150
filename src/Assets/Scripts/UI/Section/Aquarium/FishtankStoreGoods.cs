using System;

/// 수족관 확장 상품 (1401 data): 지역, 레벨별 크기와 확장 가격
[Serializable]
public class FishtankStoreGoods
{
	public int fishtankAreaID;
	public byte fishtankLV;
	public int fishtankSize;
	public byte paySortID;
	public uint payAmount;
}
