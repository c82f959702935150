/*
 * Shows the result tutorial as pages in a centering scroll view. After the girl text the body
 * appears, the fish renderers get sorting order 1, and OnCenterPage is hooked up. Each time a page
 * is centered, the arrow and back buttons are set for that page.
 */
using System.Collections;
using UnityEngine;

public class ResultTutorial : BaseTutorial {
	public	GameObject			backbtn;
	public	GameObject			leftbtn;
	public	GameObject			rightbtn;
	public	GameObject[]		pages;
	public	UICenterOnChild		centerOnChild;
	public	Renderer			fishbody;
	public	Renderer			fishFin;

	private	int					page;

	public	static	void		Create() {
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
	}

	private	static	IEnumerator	Load() {
		AssetBundleRequest		ar = AssetManager.LoadPrefabAsync("uiprefab", "ResultTutorial");
		yield return ar;

		GameObject				prefab	= ar.asset as GameObject;
		GameObject				go		= NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		ResultTutorial			instance	= go.GetComponent<ResultTutorial>();
		instance.Init();
	}

	protected override void	Awake() {
		base.Awake();
		body.SetActive(false);
	}

	private	void			Init() {
		GirlTextPopup.Create("resulttutorialgirltext", false, OnTextEnd);
	}

	private	void			OnTextEnd() {
		body.SetActive(true);
		centerOnChild.onCenter	= OnCenterPage;
		page					= 0;
		fishbody.sortingOrder	= 1;
		fishFin.sortingOrder	= 1;
	}

	private	void			OnCenterPage(GameObject go) {
		// Finds the index of the centered object. If it is not in pages, page keeps its last
		// value. Only pages 0 and 1 change the buttons.
		for(int i=0; i<pages.Length; i++) {
			if(go.Equals(pages[i])) {
				page	= i;
				break;
			}
		}

		if(page == 0) {
			leftbtn.SetActive(false);
			rightbtn.SetActive(false);
			backbtn.SetActive(true);
		}
		else if(page == 1) {
			leftbtn.SetActive(true);
			rightbtn.SetActive(false);
			backbtn.SetActive(true);
		}
	}

	public	void			OnLeftBtn() {
		// Flips between the first two pages: from 0 it goes to 1, and from any other page it goes
		// to 0.
		page	= (page != 0) ? 0 : 1;
		centerOnChild.CenterOn(pages[page].transform);
	}

	public	void			OnRightBtn() {
		page	= (page != 0) ? 0 : 1;
		centerOnChild.CenterOn(pages[page].transform);
	}

	public	override void	Back() {
		base.Back();
	}
}
