/*
 * Teaches reeling with a practice tension gauge. After the girl text the body appears and
 * Page1Gauge runs every frame. Each frame it feeds a simulated button state to the gauge, which
 * rises while pressed and falls while released. It flips that state at set gauge ratios, and the
 * button and tension hint tweens follow.
 */
using System.Collections;
using UnityEngine;

public class ReelTutorial : BaseTutorial {
	private	bool					bPushReelButton;

	public	TutorialTensionGauge	tensionGauge;
	public	UIPlayTween				playPage1TabPoint;
	public	UIPlayTween				playPage1ReelBtn;
	public	GameObject				effectPage1ReelBtn;
	public	UIPlayTween				playPage1TensionReel;
	public	GameObject				tensionWarning;

	public	static	void			Create() {
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
	}

	private	static	IEnumerator		Load() {
		AssetBundleRequest			ar = AssetManager.LoadPrefabAsync("uiprefab", "ReelTutorial");
		yield return ar;

		GameObject					prefab	= ar.asset as GameObject;
		GameObject					go		= NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		ReelTutorial				instance	= go.GetComponent<ReelTutorial>();
		instance.Init();
	}

	protected override void	Awake() {
		base.Awake();
		body.SetActive(false);
	}

	private	void			Init() {
		GirlTextPopup.Create("reeltutorialgirltext", false, OnTextEnd);
	}

	private	void			OnTextEnd() {
		body.SetActive(true);

		bPushReelButton				= false;
		effectPage1ReelBtn.SetActive(false);
		tensionGauge.InitTutorial();

		StartCoroutine(Page1Gauge());
	}

	/// <summary>
	/// While pressed, the warning shows from a ratio of 0.75 and the button is released at 0.83.
	/// While released, the button is pressed again only when the ratio equals 0.17 exactly.
	/// </summary>
	private	IEnumerator		Page1Gauge() {
		while(true) {
			if(bPushReelButton) {
				if(tensionGauge.GaugeRatio >= 0.75f) {
				tensionWarning.SetActive(true);
			}
				if(tensionGauge.GaugeRatio >= 0.83f) {
					offReelButton();
				}
			}
			else {
				if(tensionGauge.GaugeRatio == 0.17f) {
					onReelButton();
				}
			}

			tensionGauge.PushReel(bPushReelButton);
			yield return null;
		}
	}

	/// <summary>
	/// The bPushReelButton guard makes the tweens restart only on a real change. The tension hint
	/// plays tween group 10 on press and 11 on release.
	/// </summary>
	private	void			onReelButton() {
		if(bPushReelButton) return;
		playPage1ReelBtn.Play(true);
		effectPage1ReelBtn.SetActive(true);
		playPage1TabPoint.Play(true);

		playPage1TensionReel.Stop();
		playPage1TensionReel.tweenGroup	= 10;
		playPage1TensionReel.Play(true);

		bPushReelButton	= true;
	}

	private	void			offReelButton() {
		if(!bPushReelButton) return;
		playPage1ReelBtn.Stop();
		effectPage1ReelBtn.SetActive(false);
		playPage1TabPoint.Play(false);

		playPage1TensionReel.Stop();
		playPage1TensionReel.tweenGroup	= 11;
		playPage1TensionReel.Play(true);

		bPushReelButton	= false;
	}

	public	override void	Back() {
		base.Back();
	}
}
