/*
 * Celebration popup shown after an upgrade. AddEffect loads the prefab asynchronously under the
 * PopupManager and opens it. Each enable plays a sound and blocks Back for dtime seconds, then
 * advances any running tutorial.
 */
using UnityEngine;
using System.Collections;

public class UpgradeEffectPopup : PopupUI {

	public float dtime;
	public AudioClip congClip;

	bool enableBack;

	void OnEnable() {

		SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(congClip);

		StartCoroutine(WaitEffect());
	}
	
	IEnumerator WaitEffect() {

		// Reset on every enable, so reopening the popup locks Back again.
		enableBack = false;

		yield return new WaitForSeconds(dtime);

		enableBack = true;

		// 튜토리얼 처리
		if(TutorialProcess.Instance != null) {
			TutorialProcess.Instance.OnNext();
		}
	}

	public override void Back ()
	{
		if(!enableBack)
		{
			return;
		}

		base.Back ();
	}

	public static void AddEffect() {
		
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
	}
	
	static IEnumerator Load() {
		
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "UpgradeEffectPopup");
		
		yield return ar;
		
		GameObject prefab = ar.asset as GameObject;
		
		GameObject go = NGUITools.AddChild( SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject , prefab);
		
		go.GetComponent<PopupUI>().Open();
		
		
		yield break;
	}

}
