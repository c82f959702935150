// In-battle tutorials (BaseTutorial.tutorialID); done ones are kept as PlayerPrefs "tutorial_<id>".
public enum TutorialIDs
{
	CASTING,
	SPOTAREA,
	FISHSTATE,
	FEVER,
	CRAZY,
	JUMP,
	CHAM,
}
