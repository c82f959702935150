using UnityEngine;

// The daily quest list (QuestUI's today tab, DailyQuestPopup); rewards come at 5, 10 and 15 quests done
public class DailyQuest : MonoBehaviour
{
	// Daily quest ID of putting a caught fish in the aquarium (PvEResult)
	public const uint Store = 3;

	public DailyQuestListItem[] quests;
	public FixedUILabel doneCountLb;
	public UIProgressBar stepBar;

	public void Init()
	{
		int cleared = 0;
		for (int i = 0; i < quests.Length; i++)
		{
			cleared += quests[i].SetQuest(this);
		}

		if (doneCountLb != null)
			doneCountLb.SetText(cleared, quests.Length);
		if (stepBar != null)
			stepBar.value = quests.Length == 0 ? 0f : (float)cleared / quests.Length;

		Singleton<Quest>.Instance.CheckDailyQuest();
	}
}
