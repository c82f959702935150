/*
 * Loads the PartTutorialPopup prefab asynchronously in a coroutine, adds it under the popup
 * manager and opens it. Its button sets the chosen tutorial type, stage 101 and tutorial mode,
 * then loads the lobby-to-battle scene.
 */
using UnityEngine;
using System.Collections;

public class PartTutorialPopup : DisappearPopupUI {

	public static void Create() {
		CoroutineManager.Instance.SetCoroutine(Load());
	}

	static IEnumerator Load() {

		var ar = AssetManager.LoadPrefabAsync("uiprefab", "PartTutorialPopup");
		yield return ar;

		GameObject prefab = ar.asset as GameObject;
		
		PopupManager.Instance.cachedGameObject.AddChild(prefab).GetComponent<PopupUI>().Open();
	}

	public void OnTutorialBtn(int type) {
		Singleton<StageManager>.Instance.tutorialType = (TutorialType)type;
		Singleton<StageManager>.Instance.currentStageNumber = 101;
		GameManager.gameMode = GameMode.TUTORIAL;
		UIManager.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_BATTLE, true);
	}
}
