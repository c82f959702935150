/*
 * Collection screen with one entry per area: fish-book count over area fish count, plus a red dot
 * when any of that area's quests has a claimable reward. `Init` computes the counts, sets the
 * dots, plays `bg` and opens. Area buttons open popups two depth steps above this panel.
 * `areaCollectCount`, `reddots` and `collectcount` are indexed by area number minus one.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectUI : StackableUI {

	private static CollectUI instance;
	public static CollectUI Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	public FixedUILabel[] areaCollectCount;
	public GameObject[] reddots;

	public AudioClip bg;

	protected override void OnDestroy() { 
		base.OnDestroy();
		instance = null;
		collect = null;
	}

	/// <summary>
	/// Filled by `Init` and read by `OnAreaBtn`, so `Init` must run before any area button.
	/// </summary>
	private int[] collectcount;
	private Collect collect;

	public void SetReddot() {
		for (int i=0; i < areaCollectCount.Length; i++)
		{
			// Quest ids are 100-based per area: i of 0 asks for 100.
			List<CollectQuestData> quests = SingletonMonoBehaviour<GameManager>.Instance.GetCollectQuestDataOnArea((uint)((i + 1) * 100));
			bool isReward = false;
			for (int j=0; j < quests.Count; j++)
			{
				// Stops at the first claimable quest; one is enough to light the dot.
				if(Singleton<Collect>.Instance.collectlist.CanReward(quests[j].questID)) {
					isReward = true;
					break;
				}
			}
			// `reddots` must be at least as long as `areaCollectCount`.
			reddots[i].SetActive(isReward);
		}
	}

	public void Init() {
		collect	= Singleton<Collect>.Instance;

		collectcount	= new int[areaCollectCount.Length];
		// each area's fish in the fish book, of its fish
		for (int i=0; i < collectcount.Length; i++)
		{
			// Fish lists take the plain area number (i + 1), unlike the 100-based quest lookup.
			List<ServerFishData> fishs = SingletonMonoBehaviour<GameManager>.Instance.GetAreaFishs((uint)(i + 1));
			collectcount[i] = fishs.FindAll(t => collect.fishbooklist.Exist(t.fishID)).Count;
			areaCollectCount[i].SetText(collectcount[i], fishs.Count);
		}

		SetReddot();

		SingletonMonoBehaviour<SoundManager>.Instance.PlayBg(bg);

		Open();
	}

	// an area's fish book
	public void OnAreaBtn(int areanum) {
		// `areanum` is 1-based, so area 1 passes `collectcount[0]`.
		AreaCollectPopup.CreateWithDepthTargetPanel(GetComponent<UIPanel>(), 2, (byte)areanum, collectcount[areanum - 1]);
	}

	public void OnDetailBtn(int areanum) {
		CollectQuestPopup.CreateWithDepthTargetPanel(GetComponent<UIPanel>(), 2, (byte)areanum);	
	}
}
