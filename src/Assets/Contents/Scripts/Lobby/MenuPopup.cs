/*
 * Main menu popup parented under the current UI root rather than the popup root. While it exists,
 * MainMenuUI's map select effect is hidden, since Awake turns it off and OnDestroy turns it back
 * on, and the static Instance points to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuPopup : DisappearPopupUI {
	
	public static void Create() {
		CoroutineManager.Instance.SetCoroutine(Load());
	}
	
	static IEnumerator Load ()
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","MenuPopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild (UIManager.Instance.currentUIRoot, prefab);
		go.GetComponent<MenuPopup>().Init();
  	}
	
	void Init() {
		Open ();
	}
	
	static MenuPopup instance;
	public static MenuPopup Instance {
		get { return instance; }
	}
	
	void Awake () {
		instance = this;
		MainMenuUI.Instance.mapSelectEffect.SetActive(false);
	}
	
	protected override void OnDestroy () {
		base.OnDestroy();
		MainMenuUI.Instance.mapSelectEffect.SetActive(true);
		instance = null;
	}
	
	public void OnPartTutoBtn() {
		PartTutorialPopup.Create();
	}
}
