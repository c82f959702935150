/*
 * Shows the fish state tutorial popup during battle. Create starts a coroutine that loads the
 * prefab, adds it under the popup root and calls Init. Init stops the reel clip and shows a girl
 * text. When the text ends, the reel clip resumes and the tutorial body appears. Back also
 * unpauses the crazy indicator.
 */
using System.Collections;
using UnityEngine;

public class FishStateTutorial : BaseTutorial {
	public	static	void			Create() {
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
	}

	private	static	IEnumerator		Load() {
		AssetBundleRequest			ar = AssetManager.LoadPrefabAsync("uiprefab", "FishStateTutorial");
		yield return ar;

		GameObject					prefab	= ar.asset as GameObject;
		GameObject					go		= NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		FishStateTutorial			instance	= go.GetComponent<FishStateTutorial>();
		instance.Init();
	}

	protected override void	Awake() {
		base.Awake();
		// The body stays hidden until the girl text finishes, and OnTextEnd then shows it.
		body.SetActive(false);
	}

	private	void			Init() {
		SingletonMonoBehaviour<BattleUI>.Instance.reelController.StopReelClip();
		GirlTextPopup.Create("fishstatetutorial1girltext", false, OnTextEnd);
	}

	private	void			OnTextEnd() {
		SingletonMonoBehaviour<BattleUI>.Instance.reelController.ResumeReelClip();
		body.SetActive(true);
	}

	public	override	void	Back() {
		base.Back();
		SingletonMonoBehaviour<BattleUI>.Instance.crazyIndicator.Pause = false;
	}
}
