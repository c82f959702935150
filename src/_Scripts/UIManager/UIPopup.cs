/*
 * Persistent singleton that copies uiRoot's local scale onto itself on Awake and on each enable.
 */
using UnityEngine;

public class UIPopup : SingletonMonoBehaviour<UIPopup> {

	public Transform uiRoot;

	protected override void Awake () {
		base.Awake ();
		DontDestroyOnLoad (gameObject);
		Init ();
	}

	void OnEnable () {
		Init ();
	}

	public void Init () {
		gameObject.transform.localScale = uiRoot.localScale;
	}
}
