// Names of answer fields read with MUtil.SafeGetValue.
public static class keys
{
	public const string totalWeight = "totalWeight";
	public const string userJewel = "userJewel";
	public const string getBonus = "getBonus";
	public const string lockState = "lockState";
}
