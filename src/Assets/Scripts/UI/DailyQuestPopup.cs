/*
 * Opens the lobby's daily quests. Create asks for the quest info first (11005, 1501), and only a
 * ret of 1 loads the prefab and calls Init. A static instance is set in Awake and cleared in
 * OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;

// The daily quests opened from the lobby (MainMenuUI)
public class DailyQuestPopup : DisappearPopupUI
{
	public DailyQuest dailyQuest;

	private static DailyQuestPopup instance;
	public static DailyQuestPopup Instance { get { return instance; } }

	public static void Create()
	{
		// The combined delegate calls SetQuestInfo first and then OnQuestInfo, so the quest data
		// is stored before the popup is built.
		Action<string, int> callback = Singleton<Quest>.Instance.SetQuestInfo;
		callback += OnQuestInfo;
		SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 11005, 1501, callback);
	}

	private static void OnQuestInfo(string json, int ret)
	{
		if (ret == 1)
			SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
	}

	private static IEnumerator Load()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "DailyQuestPopup");
		yield return ar;

		GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		go.GetComponent<DailyQuestPopup>().Init();
	}

	void Awake()
	{
		instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// base.OnDestroy runs first, then Instance returns null until another popup wakes.
		instance = null;
	}

	private void Init()
	{
		dailyQuest.Init();
		Open();
	}

	public void OnInfoBtn()
	{
		EquipInfoPopup.CreateDailyQuest();
	}
}
