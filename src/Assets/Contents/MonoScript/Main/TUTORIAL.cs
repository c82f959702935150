// Step numbers of TutorialPopup ("tutorial" + step + "text")
public enum TUTORIAL
{
	/// <summary>
	/// The value is the step number used in the TutorialPopup text key.
	/// </summary>
	STEP4 = 4,
}
