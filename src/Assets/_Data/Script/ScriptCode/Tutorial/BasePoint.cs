// Tutorial quest IDs (BaseTutorial.EndBaseTutorial)
public enum BasePoint
{
	/// <summary>
	/// Values are fixed numbers: HookController passes 2 as a plain literal.
	/// </summary>
	GoFishingBtn = 1,
	MakeBaitBtn = 2,
}
