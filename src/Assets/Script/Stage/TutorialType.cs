// The practice chosen in PartTutorialPopup (StageManager.tutorialType, from the button's number).
public enum TutorialType
{
	Jump,
	Crazy,
	Fever,
	Spot,
	Hook,
}
