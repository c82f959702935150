/*
 * Fly shows the lure's wing effect. Land hides it and starts a coroutine that shows the battle
 * splash, plays the hook clip, sets the animator's OnLand flag and tells the battle UI to wait for
 * a hook, then hides the splash after 0.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class LureController : MonoBehaviour {
	public GameObject wingEffect;
	public Transform lineAnchor;
	Animator animator;

	void Awake() {
		animator = GetComponent<Animator>();
	}

	public void Fly() {
		wingEffect.SetActive(true);
	}

	public void Land() {
		wingEffect.SetActive(false);
		StartCoroutine(Landing());
	}

	IEnumerator Landing() {
		Vector3 orin = transform.localPosition;
		float zRot = transform.localRotation.eulerAngles.z;

		Battle.Instance.lureSplash.SetActive(true);
		SoundManager.Instance.PlayEffect(BattleUI.Instance.hook.hookClip);
		animator.SetBool("OnLand", true);

		transform.localPosition = orin;
		BattleUI.Instance.OnWaitHook();

		// The hook tutorial is created only when EndBaseTutorial(1) returns false.
		if (!BaseTutorial.EndBaseTutorial(1)) {
			HookTutorial.Create ();
		}

		yield return new WaitForSeconds(0.5f);

		Battle.Instance.lureSplash.SetActive(false);
	}

}
