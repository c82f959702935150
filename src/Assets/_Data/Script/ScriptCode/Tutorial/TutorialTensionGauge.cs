/*
 * Practice tension gauge driven by PushReel each frame. Tension rises while pulling, scaled by the
 * in-spot rate inside an entered spot, and falls twice as fast when released.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class TutorialTensionGauge : TensionGauge {
	public	void		InitTutorial() {
		lineTension		= Singleton<UserData>.Instance.LineTension;
		oneTick			= SingletonMonoBehaviour<Battle>.Instance.oneTick;
	}

	public	void		PushReel(bool isPull) {
		// Example: with oneTick 0.1 and a frame of 0.05 unscaled seconds, a pull adds 3 and a
		// release takes away 6.
		float			onePlusTension	= 6f * (Time.unscaledDeltaTime / oneTick);
		if(isPull) {
			if(SingletonMonoBehaviour<BattleUI>.Instance.spotGenerator.SpotOn
				&& SingletonMonoBehaviour<BattleUI>.Instance.spotGenerator.SpotAreaEnter) {
				CurrentTension	+= onePlusTension * SingletonMonoBehaviour<GameManager>.Instance.FormulaData.inSpotSpeedRate;
			}
			else {
				CurrentTension	+= onePlusTension;
			}
		}
		else {
			CurrentTension	-= (onePlusTension * 2);
		}

		SetGauge(CurrentTension / (float)lineTension);
	}
}
