/*
 * Fever gauge for tutorials, with fever gain doubled. CheckFeverGauge adds feverAreaPlusValue on
 * entering the charge range, then once for each oneReel of time spent in it while no real fever
 * runs. The gauge fill is updated only after the plus effect finishes.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class TutorialFeverGauge : FeverGauge {
	public	void		InitTutorial() {
		feverAreaPlusValue	= SingletonMonoBehaviour<Battle>.Instance.feverAreaPlusValue * 2;
		CurrentFever		= 0;
		gauge.fillAmount	= FEVER_GAGE_MIN;
	}

	public	void		CheckFeverGauge(float ctension) {
		if(ctension > feverChargeRange) {
			if(alreadyFeverArea) {
				if (!SingletonMonoBehaviour<Battle>.Instance.fd.isFever) {
					feverAreaTime += Time.deltaTime;
					if(feverAreaTime >= oneReel) {
						feverAreaTime -= oneReel;
						CurrentFever += feverAreaPlusValue;
						PlayPlusFeverEffect();
					}
				}
			} else {
				alreadyFeverArea = true;
				feverAreaTime = 0f;
				CurrentFever += feverAreaPlusValue;
				PlayPlusFeverEffect();
			}
		} else {
			alreadyFeverArea = false;
			feverAreaTime = 0f;
		}
	}

	public	void		OnFinishedPlusEffect1() {
		// Example: with CurrentFever 50 the fill is FEVER_GAGE_MIN plus 0.265.
		gauge.fillAmount	= FEVER_GAGE_MIN + 0.53000003f * CurrentFever * 0.01f;
	}

	public	void		InitFever() {
		CurrentFever		= 0;
		gauge.fillAmount	= FEVER_GAGE_MIN;
	}
}
