/*
 * Loads the BetaTestPopup prefab asynchronously, parents it under the popup manager and opens it;
 * its button closes the popup and then opens an external web page.
 */
using UnityEngine;
using System.Collections;

public class BetaTestPopup : DisappearPopupUI
{
	public static void Create()
	{
		CoroutineManager.Instance.SetCoroutine(Load());
	}

	private static IEnumerator Load()
	{
		var ar = AssetManager.LoadPrefabAsync("uiprefab", "BetaTestPopup");
		yield return ar;

		var prefab = ar.asset as GameObject;

		var go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);

		var p = go.GetComponent<BetaTestPopup>();

		p.Init();
	}

	protected void Init()
	{
		Open();
	}

	public void OnGoBtn()
	{
		Back();
        Application.OpenURL("https://betatest.example/");
	}
}
