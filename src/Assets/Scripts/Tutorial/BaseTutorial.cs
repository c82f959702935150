/*
 * Base for tutorial popups. Creating one registers it as the single current instance and pauses
 * the game; Back resumes time and fades the body out, and the end of the fade-out destroys it.
 * Static helpers decide whether a tutorial is finished from quest progress and PlayerPrefs flags,
 * and load tutorial prefabs under the popup root.
 */
using UnityEngine;
using System.Collections;

public class BaseTutorial : CachedMonoBehaviour
{
	public TutorialIDs tutorialID;

	public GameObject body;

	protected TweenAlpha alphaPlayer;

	private static BaseTutorial instance;
	
	public static T GetInstance<T>() where T : BaseTutorial {
		return instance == null ? null : instance as T;
	}

    /// <summary>
    /// A quest counts as done when it is the current one in state 2, or when the current quest id
    /// is past it. For example, current 3 makes 2 done, but current 2 in state 1 does not.
    /// </summary>
    public static bool EndBaseTutorial(int quest_id)
    {
        if ( Quest.Instance.currentTutorialQuestID ==  quest_id)
        {
            if (Quest.Instance.currentTutorialQuestState == 2)
            {
                return true;
            }
            return false;
        }
        if ( Quest.Instance.currentTutorialQuestID >=  quest_id)
        {
            return true;
        }
        return false;
    }
	
	public static bool EndTutorial(TutorialIDs ids) {

        // Until quest 2 is done, SPOTAREA and FISHSTATE report finished without reading their
        // stored flag.
        if (!EndBaseTutorial(2))
        {
            if (ids == TutorialIDs.SPOTAREA || ids == TutorialIDs.FISHSTATE)
            {
                return true;
            }
        }
		
		return PlayerPrefs.GetInt("tutorial_" + (int)ids, 0) == 1;
	}
	
	public static void CompleteTutorail(TutorialIDs ids) {
		PlayerPrefs.SetInt("tutorial_" + (int)ids, 1);
	}
	
	public static bool OnTutorial() {
		return instance != null;
	}
	
	public static bool OnTutorial(TutorialIDs ids) {
		return instance != null && instance.tutorialID == ids;
	}
	
	protected virtual void Awake() {
		instance = this;
		
		alphaPlayer = body.GetComponent<TweenAlpha>();
		
		Time.timeScale = 0f;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy ();
		alphaPlayer = null;
	}
	
	/// <summary>
	/// Outside tutorial game mode, enabling the popup already marks its flag as completed.
	/// </summary>
	void OnEnable() {
		if ( GameManager.gameMode != GameMode.TUTORIAL )
			PlayerPrefs.SetInt("tutorial_" + (int)tutorialID, 1);
	}
	
	public virtual void Back() {
		Time.timeScale = 1f;
		
		if ( alphaPlayer == null )
			NGUITools.Destroy(cachedGameObject);
		else
			alphaPlayer.PlayReverse();
	}
	
	public void OnAlphaTweenEnd() {
		// A factor of 0 means the reverse fade ran to its end.
		if ( UITweener.current.tweenFactor == 0 ) {
			NGUITools.Destroy (cachedGameObject);
			
			if ( FeverGauge.OnFeverPractice && tutorialID == TutorialIDs.FEVER ) {
				CreateFirstFeverTutorial();
			}
		}
	}
	
	public static void CreateFeverTutorial() {
		CoroutineManager.Instance.SetCoroutine(Load("FeverTutorial"));
	}
	
	public static void CreateFirstFeverTutorial() {
		CoroutineManager.Instance.SetCoroutine(Load("FirstFeverTutorial"));
	}
	
	static IEnumerator Load(string pname) {
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", pname);

		yield return ar;

		GameObject prefab = ar.asset as GameObject;

		NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);
	}
}
