// "ret" of the aquarium requests: 1 done, 2 already done, 3 not enough currency.
public enum TransactionResult
{
	TR_SUCCESS = 1,
	TR_ALREADY_DONE = 2,
	TR_FAIL_RESOURCE_SHORTAGE = 3,
}
