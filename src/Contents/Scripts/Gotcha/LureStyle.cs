/// 옵션 별 모양 (InvenRodListItem.starbg 인덱스)
public enum LureStyle
{
	NORMAL = 0,
	SPECIAL = 1,
}
