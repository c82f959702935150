/*
 * Loading screen that plays logo tween group 1, waits while checkLoad is true, then plays group 2
 * and destroys itself. OnFinishedPlayLogo handles the end of both groups. After group 1 it sets
 * checkLoad and starts waitingLoad, so another component must clear checkLoad to finish loading.
 * After group 2 it destroys the object and forces a garbage collection.
 */
using UnityEngine;
using System;
using System.Collections;

public class Loading : MonoBehaviour {
    public UILabel tipValue;
    public GameObject contestOpen;

    public bool checkLoad { get; set; }
    public UIPlayTween playLogo;

    public static bool IsTutorialLoading = false;
    #region func
    public void Init () {
        playLogo.tweenGroup = 1;
        playLogo.Play (true);
	}
    #endregion
	#region Unity
	void OnEnable () {
        contestOpen.SetActive(MainMenuUI.openContest);
		// The tutorial flag is consumed here, so only the next loading screen shows the tutorial
		// tip.
		if (IsTutorialLoading) {
			tipValue.text = Localization.Get ("tip29");
			IsTutorialLoading = false;
		} else {
			// Random.Range with int arguments excludes the maximum, so the keys run from tip0 to
			// tip29.
			tipValue.text = Localization.Get ("tip" + UnityEngine.Random.Range(0, 30));
		}
	}

    void OnDestroy () {
        if (UIManager.Instance == null)
            return;
        if ( UIManager.Instance.onLobby) {
            TopUserInfo.Instance.cachedGameObject.SetActive(true);
        } else if (UIManager.Instance.onBattle) {
        }        
    }
	#endregion
    #region Event
    public void OnFinishedPlayLogo () {
        if (playLogo.tweenGroup == 1) {
            checkLoad = true;
            StartCoroutine(waitingLoad ());
        } else if (playLogo.tweenGroup == 2) {
            Destroy(this.gameObject);
            System.GC.Collect();
        }
    }
    #endregion
    #region Coroutine
    IEnumerator waitingLoad () {
        while (checkLoad) yield return null;

        playLogo.tweenGroup = 2;
        playLogo.Play (true);
    }
    #endregion
}
