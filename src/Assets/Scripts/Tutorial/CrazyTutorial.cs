/*
 * Crazy-mode tutorial popup shown on load with the game paused. The first Back fades the body out,
 * and later presses are ignored. When the fade ends, practice mode ends the tutorial at once;
 * otherwise the gauge starts filling and swipes pass to the reel controller, while time stays at 0
 * until EndTutorial.
 */
using UnityEngine;
using System.Collections;

public class CrazyTutorial : BaseTutorial {

	public TouchEventPass		swipe;

	private bool touchOn;

	public static void Create() {
		CoroutineManager.Instance.SetCoroutine(Load());
	}
	
	static IEnumerator Load() {
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "CrazyTutorial");
        yield return ar;

		GameObject prefab = ar.asset as GameObject;
		
		NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);
	}

	protected override void Awake ()
	{
		base.Awake ();
		
		touchOn = false;

		body.SetActive(true);

		swipe.cachedGameObject.SetActive(false);
	}

	public void EndTutorial() {
		Time.timeScale = 1f;

		NGUITools.Destroy(cachedGameObject);
	}

	public override void Back() {
		if ( touchOn ) return;

		alphaPlayer.PlayReverse ();

		touchOn = true;
	}
	
	public void OnAppearEnd() {
		if ( UITweener.current.tweenFactor == 0 ) {
			if ( CrazyIndicator.OnCrazyPractice ) {
				EndTutorial();
			} else {
				SingletonMonoBehaviour<BattleUI>.Instance.crazyIndicator.StartFillGauge();

				body.SetActive(false);

				swipe.target = SingletonMonoBehaviour<BattleUI>.Instance.reelController.cachedGameObject;
				swipe.cachedGameObject.SetActive(true);
			}
		}
	}
}
