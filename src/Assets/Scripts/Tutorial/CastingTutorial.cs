/*
 * Casting tutorial popup chosen by quest progress. Before quest 1 is done it shows a girl text,
 * then the body guide, and Back fades the guide out. Before quest 2 is done it shows a different
 * text and skips the guide. Both paths end in setCastingReady, which routes touches to the bow
 * controller; a second Back then destroys the popup and unblocks keys.
 */
using UnityEngine;
using System.Collections;

public class CastingTutorial : BaseTutorial {

	public TouchEventPass		touchBody;

	private bool touchOn;

	public static void Create() {
		CoroutineManager.Instance.SetCoroutine(Load());
	}

	static IEnumerator Load() {
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "CastingTutorial");

		yield return ar;

		GameObject prefab = ar.asset as GameObject;

		GameObject go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);

		// Init runs after Awake has hidden the body and touch layer. If both quests are done, it
		// shows no text.
		go.GetComponent<CastingTutorial>().Init();
	}

	protected override void Awake ()
	{
		base.Awake ();

		body.SetActive(false);

		touchOn = false;

		touchBody.cachedGameObject.SetActive(false);
	}

	void Init() {
        if (!BaseTutorial.EndBaseTutorial(1))
        {
            GirlTextPopup.Create("castingtutorialgirltext", false, OnTextEnd);
        }
        else if (!BaseTutorial.EndBaseTutorial(2))
        {
            GirlTextPopup.Create("fevertutorial1girltext", false, OnTextEnd);
        }
	}
	
	void OnTextEnd() {
        if (!BaseTutorial.EndBaseTutorial(1))
        {
            body.SetActive(true);
        }
        else if (!BaseTutorial.EndBaseTutorial(2))
        {
            // This path never shows the body, so time is resumed here instead of in Back.
            Time.timeScale = 1f;

            setCastingReady();
        }
	}
	
	public override void Back() {
		if ( touchOn ) {
			NGUITools.Destroy(cachedGameObject);

            SingletonMonoBehaviour<UIManager>.Instance.keyBlock = false;
        } else {
			Time.timeScale = 1f;

            SingletonMonoBehaviour<UIManager>.Instance.keyBlock = true;

            alphaPlayer.PlayReverse();
		}
	}
	
	public void OnAppearEnd() {
		if ( UITweener.current.tweenFactor == 0 ) {
			body.SetActive(false);

			setCastingReady();
		}
	}

	void setCastingReady() {
		touchOn = true;
		
		touchBody.target = SingletonMonoBehaviour<BowController>.Instance.cachedGameObject;
		touchBody.cachedGameObject.SetActive(true);

		SingletonMonoBehaviour<BattleUI>.Instance.SetCastingGuide();
	}
}
