/*
 * Loads the main-quest popup prefab asynchronously and parents it under the popup manager. It
 * fills a grid with the current and later main quests of the highest reached sub area, then opens
 * at the given depth. List items call RefreshMainQuests(mq) to remove themselves, and an emptied
 * list is rebuilt from quest data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainQuestPopup : DisappearPopupUI {

	private static MainQuestPopup instance;
	public static MainQuestPopup Instance { get { return instance; } }

	/// <summary>
	/// Rows now in the grid, kept in step with their objects so removals can destroy them.
	/// </summary>
	List<MainQuestListItem> mainQuests = new List<MainQuestListItem>();

	public GameObject nextOpenSubAreaInfo;
	public UILabel nextOpenSubAreaName;

	public UIGrid grid;	
	public GameObject prefab;

	public static void Create(int dp)
	{
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(dp));
	}

	private static IEnumerator Load(int dp)
	{
		var ar = AssetManager.LoadPrefabAsync("uiprefab", "MainQuestPopup");

		yield return ar;

		GameObject prefab = ar.asset as GameObject;

		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		go.GetComponent<MainQuestPopup>().Init(dp);

		yield break;
	}

	private void Awake()
	{
		instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		instance = null;
		mainQuests.Clear();
	}

	private void Init(int depth)
	{
		RefreshMainQuests ();
		Open(depth);
	}

	/// <summary>
	/// Removes and destroys mq if listed. When nothing is left, the list is rebuilt from quest data
	/// for the current MaxSubAreaID; otherwise each remaining row refreshes and the grid
	/// repositions.
	/// </summary>
	public void RefreshMainQuests(MainQuestListItem mq)
	{
		if (mainQuests.Contains (mq)) {
			mainQuests.Remove (mq);
			NGUITools.Destroy (mq.gameObject);
		}

		if (mainQuests.Count == 0) {
			RefreshMainQuests ();
			return;
		} else {
			for (int i = 0; i < mainQuests.Count; ++i)
				mainQuests [i].Refresh ();

			grid.repositionNow = true;
		}
	}

	private void RefreshMainQuests()
	{
		List<QuestData> quests = SingletonMonoBehaviour<GameManager>.Instance.GetMainQuestDataOnSubArea(Singleton<Quest>.Instance.MaxSubAreaID);

		if (quests != null && quests.Count > 0) {
			for (int i = 0; i < quests.Count; ++i) {
				QuestData qd = quests [i];

				// Only quests with an ID at or above currentMainQuestID get a row.
				if (qd.questID >= Singleton<Quest>.Instance.currentMainQuestID) {
					GameObject go = NGUITools.AddChild (grid.gameObject, prefab);
					MainQuestListItem mq = go.GetComponent<MainQuestListItem> ();
					mq.SetQuest (quests [i], true);
					// Named from i, the position in the full quest list, so names follow data
					// order even when earlier quests are skipped.
					go.name = GameObjectUtil.GetDecimalStringTwo (i);

					mainQuests.Add (mq);
				}
			}

			grid.repositionNow = true;

			string subAreaNext = QuestData.GetNextSubAreaName(Singleton<Quest>.Instance.MaxSubAreaID);
			if (string.IsNullOrEmpty(subAreaNext))
			{
				nextOpenSubAreaInfo.SetActive(false);
			}
			else
			{
				nextOpenSubAreaInfo.SetActive(true);
				nextOpenSubAreaName.text = subAreaNext;
			}
		} else {
			nextOpenSubAreaInfo.SetActive(false);
		}
	}

	public void OnClickNextBtn()
	{
		SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("questwarn"));
	}
}
