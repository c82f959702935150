/*
 * Shows a girl text that points the player to the screen where a quest reward is used, then closes
 * and opens that screen. Create stores ui and tab in static fields before the prefab loads. Init
 * and OnTextEnd read those fields, and OnDestroy clears them. A second Create before the first
 * popup is done overwrites the values the first one reads.
 */
using System.Collections;
using UnityEngine;

public class QuestRewardTutorial : CachedMonoBehaviour {
	private	static	string 				_ui;
	private	static	string 				_tab;

	public	static	void				Create(string ui, string tab) {
		_ui		= ui;
		_tab	= tab;
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
	}

	private	static	IEnumerator			Load() {
		AssetBundleRequest				ar = AssetManager.LoadPrefabAsync("uiprefab", "QuestRewardTutorial");
		yield return ar;

		GameObject						prefab		= ar.asset as GameObject;
		GameObject						go			= NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		QuestRewardTutorial				instance	= go.GetComponent<QuestRewardTutorial>();
		instance.Init();
	}

	private	void						Awake() {
	}

	protected	override	void		OnDestroy() {
		base.OnDestroy();
		_ui		= null;
		_tab	= null;
	}

	private	void						Init() {
		// Inven picks its text by tab name, while Bait and Recipe each have one text. Any other ui
		// or tab shows no text, so OnTextEnd never runs and the popup stays.
		if(_ui.Equals("Inven")) {
			if(_tab.Equals(ShopUI.Tab.INVEN_ROD.ToString())) {
				GirlTextPopup.Create("goequiprod", false, OnTextEnd);
			}
			else if(_tab.Equals(ShopUI.Tab.INVEN_LINE.ToString())) {
				GirlTextPopup.Create("goequipline", false, OnTextEnd);
			}
			else if(_tab.Equals(ShopUI.Tab.INVEN_LURE.ToString())) {
				GirlTextPopup.Create("goequiplure", false, OnTextEnd);
			}
		}
		else if(_ui.Equals("Bait")) {
			GirlTextPopup.Create("gousebait", false, OnTextEnd);
		}
		else if(_ui.Equals("Recipe")) {
			GirlTextPopup.Create("gouserecipe", false, OnTextEnd);
		}
	}

	private	void						OnTextEnd() {
		NGUITools.Destroy(cachedGameObject);
		if(_ui.Equals("Inven")) {
			SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI(_ui, _tab, null);
		}
		else if(_ui.Equals("Bait")) {
			SingletonMonoBehaviour<BattleUI>.Instance.castingReady.OnBaitListBtn();
		}
		else if(_ui.Equals("Recipe")) {
			SingletonMonoBehaviour<BattleUI>.Instance.castingReady.OnBaitListBtn();
		}
	}
}
