/*
 * Runs the jump tutorial in two text steps. The first text plays with the reel clip stopped, and
 * then the body appears. Back fades the body out, and at the end of the fade a second text shows.
 * After that text, presses on the overlay go to the jump indicator and swiping starts. If jump
 * practice is already flagged, the tutorial ends instead.
 */
using System.Collections;
using UnityEngine;

public class JumpTutorial : BaseTutorial {
	public	TouchEventPass				touchBody;

	private	bool						touchOn;

	public	static	void				Create() {
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
	}

	private	static	IEnumerator			Load() {
		AssetBundleRequest				ar = AssetManager.LoadPrefabAsync("uiprefab", "JumpTutorial");
		yield return ar;

		GameObject						prefab		= ar.asset as GameObject;
		GameObject						go			= NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		JumpTutorial					instance	= go.GetComponent<JumpTutorial>();
		instance.Init();
	}

	protected override void			Awake() {
		base.Awake();
		body.SetActive(false);
		touchOn	= false;
		touchBody.cachedGameObject.SetActive(false);
	}

	private	void					Init() {
		SingletonMonoBehaviour<BattleUI>.Instance.reelController.StopReelClip();
		GirlTextPopup.Create("jumptutorial1girltext", false, OnTutorialTextEnd_1);
	}

	public	void					EndTutorial() {
		Time.timeScale	= 1;
		NGUITools.Destroy(cachedGameObject);
	}

	public	override	void		Back() {
		// touchOn is set only when the second text ends, so until then Back can start the reverse
		// fade again.
		if(touchOn) return;
		alphaPlayer.PlayReverse();
	}

	public	void					OnAppearEnd() {
		// A factor of 0 marks the end of the reverse fade that Back started.
		if(UITweener.current.tweenFactor == 0) {
			body.SetActive(false);
			GirlTextPopup.Create("jumptutorial2girltext", false, OnTutorialTextEnd_2);
		}
	}

	private	void					OnTutorialTextEnd_1() {
		SingletonMonoBehaviour<BattleUI>.Instance.reelController.ResumeReelClip();
		body.SetActive(true);
	}

	private	void					OnTutorialTextEnd_2() {
		touchOn	= true;
		touchBody.target	= SingletonMonoBehaviour<BattleUI>.Instance.jumpIndicator.gameObject;
		touchBody.cachedGameObject.SetActive(true);
		if(JumpIndicator.OnJumpPractice) {
			EndTutorial();
			return;
		}
		SingletonMonoBehaviour<BattleUI>.Instance.jumpIndicator.StartSwipe();
	}
}
