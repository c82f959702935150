// Goods ids of event offers bought through IAPManager.Purchase.
public enum RefID
{
	LEVEL_UP = 101,
}
