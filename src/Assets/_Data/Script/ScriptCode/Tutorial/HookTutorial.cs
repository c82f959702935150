/*
 * Shows the hook tutorial. After the girl text the body appears, and Back fades it out in reverse.
 * At the end of that fade, a TouchEventPass overlay starts forwarding presses to the reel
 * controller.
 */
using System.Collections;
using UnityEngine;

public class HookTutorial : BaseTutorial {
	public	TouchEventPass				hookevent;

	private	bool						touchOn;

	public	static	void				Create() {
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
	}

	private	static	IEnumerator			Load() {
		AssetBundleRequest				ar = AssetManager.LoadPrefabAsync("uiprefab", "HookTutorial");
		yield return ar;

		GameObject						prefab		= ar.asset as GameObject;
		GameObject						go			= NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		HookTutorial					instance	= go.GetComponent<HookTutorial>();
		instance.Init();
	}

	protected override void			Awake() {
		base.Awake();
		body.SetActive(false);
		touchOn	= false;
		hookevent.cachedGameObject.SetActive(false);
	}

	private	void					Init() {
		GirlTextPopup.Create("hooktutorialgirltext", false, OnTextEnd);
	}

	private	void					OnTextEnd() {
		body.SetActive(true);
	}

	public	void					EndTutorial() {
		Time.timeScale	= 1;
		NGUITools.Destroy(cachedGameObject);
	}

	public	override	void		Back() {
		// touchOn lets Back start the reverse fade only once.
		if(touchOn) return;
		touchOn		= true;
		alphaPlayer.PlayReverse();
	}

	public	void					OnAppearEnd() {
		// Only a tween factor of 0, which the reverse play from Back reaches, switches from the
		// explanation to live touch.
		if(UITweener.current.tweenFactor == 0) {
			Time.timeScale	= 1;
			body.SetActive(false);
			hookevent.cachedGameObject.SetActive(true);
			hookevent.target	= SingletonMonoBehaviour<BattleUI>.Instance.reelController.cachedGameObject;
			// If hook practice is already flagged, the tutorial closes right after the overlay is
			// set up.
			if(HookController.OnHookPractice) {
				EndTutorial();
				return;
			}
		}
	}
}
