/// GotchaData.gachaType
public enum GotchaType
{
	/// <summary>
	/// These values match the byte in GotchaData.gachaType.
	/// </summary>
	NORMAL = 0,
	PREMIUM = 1,
	AD = 2,
}
