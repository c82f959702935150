// "ret" of a request: 1 is success.
public enum ErrorCode
{
	ERROR_NONE = 1,
}
