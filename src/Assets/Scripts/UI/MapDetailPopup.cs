/*
 * Fills a fishery detail popup with the sub area's name, photo, fish book completion and main
 * quest progress, and offers entry, quest and fish list buttons. CreateWithTargetPanel loads the
 * prefab asynchronously, and Init fills every field from subarea_id before opening relative to
 * target_panel. Create(dp) opens without filling them. The entry and fish list buttons branch on
 * StageManager.inGuildMapSelect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapDetailPopup : DisappearPopupUI {
	
	public TogleObject areaLog;

	public UISprite subAreaPhoto;
	public UILabel subAreaNameLb;

	public GameObject allClear;

	public UISprite fishbookBtn;
	public GameObject fishbookClear;
	public UISprite fishbookFillgage;
	public UILabel fishbookPercent;

	public UISprite questBtn;
	public GameObject questClear;
	public UISprite questFillgage;
	public UILabel questPercent;

	private uint _subAreaID;
	public uint subAreaID{ get { return _subAreaID; } set{ _subAreaID = value; } }

	public static void Create(int dp)
	{
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(dp));
	}

	public static void CreateWithTargetPanel(UIPanel target_panel, int depth_diff, uint subarea_id)
	{
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(target_panel, depth_diff, subarea_id));
	}

	private static IEnumerator Load(int dp)
	{
		var ar = AssetManager.LoadPrefabAsync("uiprefab", "MapDetailPopup");

		yield return ar;

		GameObject prefab = ar.asset as GameObject;

		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.currentUIRoot, prefab);
		go.GetComponent<MapDetailPopup>().Init(dp);

		yield break;
	}

	private static IEnumerator Load(UIPanel target_panel, int depth_diff, uint subarea_id)
	{
		var ar = AssetManager.LoadPrefabAsync("uiprefab", "MapDetailPopup");

		yield return ar;

		GameObject prefab = ar.asset as GameObject;

		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.currentUIRoot, prefab);
		go.GetComponent<MapDetailPopup>().Init(target_panel, depth_diff, subarea_id);

		yield break;
	}

	private void OnEnable()
	{
	}

	private void Init(int depth)
	{
		Open(depth);
	}

	private void Init(UIPanel target_panel, int depth_diff, uint subarea_id)
	{
		subAreaID = subarea_id;
		
		subAreaNameLb.text =  Localization.Get("area" + subarea_id);

		subAreaPhoto.spriteName = "mini" + subarea_id;

		// The hundreds digit picks the area log entry, zero-based: sub area 203 gives 2 - 1 = 1.
		areaLog.SetTogleObject((int)subarea_id / 100 - 1);
		
		int count = Singleton<Collect>.Instance.GetCountFishbookOnArea(subarea_id);
		int total = Singleton<Collect>.Instance.GetTotalFishbookOnArea(subarea_id);

		fishbookFillgage.fillAmount = (float)count / (float)total;
		// The integer percent rounds down, so 7 of 9 gives 77, and the clear mark appears only
		// when count equals total.
		int percent = (count * 100 / total);

		if ( percent == 100 ) {
			fishbookClear.SetActive(true);
		}
		else {
			fishbookClear.SetActive(false);
			fishbookPercent.text = (percent.ToString() + "%");
		}

		if ( subarea_id == Singleton<Quest>.Instance.MaxSubAreaID ) {
			// 현재 진행중인 최대 지역과 보려는 지역이 같을때 다다를 수 있다.
			List<QuestData> quests = SingletonMonoBehaviour<GameManager>.Instance.GetMainQuestDataOnSubArea(subarea_id);
			// The current main quest's index equals the number of quests already done in this
			// area. When it is not found, the area is finished and counts as the whole list.
			// Example: 5 quests with the current one at index 2 give 40%.
			int chapterCount = quests.FindIndex(t => t.questID == Singleton<Quest>.Instance.currentMainQuestID);                                

			if ( chapterCount < 0 ) chapterCount = quests.Count;
			questFillgage.fillAmount = (float)chapterCount / (float)quests.Count;
			int cp = chapterCount * 100 / quests.Count;
			if( cp == 100 ) {
				questClear.SetActive(true);
			}
			else {
				questClear.SetActive(false);
				questPercent.text = (cp.ToString() + "%");
			}
		}
		else {
			// 최대 지역 근처에 못갔으면 끝난 것으로 패스
			questClear.SetActive(true);
		}

		Open(target_panel, depth_diff);
	}

	/// <summary>
	/// In guild map select the guild UI plays its enter effect; otherwise the sub area becomes the
	/// stage number and the lobby starts the battle.
	/// </summary>
	public void OnEnterFishery()
	{
		if(Singleton<StageManager>.Instance.inGuildMapSelect)
		{
			GuildMapSelectUI.Instance.PlayEnterEffect(_subAreaID);
		}
		else
		{
			Singleton<StageManager>.Instance.currentStageNumber = _subAreaID;
			SingletonMonoBehaviour<LobbyUI>.Instance.GoBattle();
		}
	}

	/// <summary>
	/// Depends on Init having set questClear for this sub area.
	/// </summary>
	public void OnQuestBtn()
	{
		// 미완료 퀘스트가 아직 남음
        if (!questClear.activeSelf)
        {
            MainQuestPopup.Create(2);
		}
	}

	public void OnFishbookBtn()
	{
		if(Singleton<StageManager>.Instance.inGuildMapSelect)
		{
			AppearFishListPopup.CreateGuild(_subAreaID);
		}
		else
		{
			AreaFishListPopup.Create(_subAreaID);
		}
	}
}
