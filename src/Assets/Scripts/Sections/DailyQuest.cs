using UnityEngine;

// The daily quest list (QuestUI's today tab, DailyQuestPopup)
public class DailyQuest : MonoBehaviour
{
	// Daily quest ID of putting a caught fish in the aquarium (PvEResult)
	public const uint Store = 3;

	public DailyQuestListItem[] quests;

	public void Init()
	{
		for (int i = 0; i < quests.Length; i++)
		{
			quests[i].SetQuest(this);
		}

		Singleton<Quest>.Instance.CheckDailyQuest();
	}
}
