/*
 * Popup listing one area's collection quests with a caught-of-total counter. Two `Create` entry
 * points load the same prefab in a coroutine and call matching `Init` overloads. These differ only
 * in opening: at a fixed depth, or relative to a target panel. `Init` builds one list item per
 * quest under the grid and sums each item's `TotalFish` and `CatchedFish` into the counter.
 * `RefreshItems` re-runs each item's refresh, and `OnDestroy` has `CollectUI` recompute its red
 * dots before clearing `instance`.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectQuestPopup : DisappearPopupUI {

	public FixedUILabel collectCount;
	public UILabel areaName;
	public UILabel licenseLb;
	public UISprite licenseCircle;

	public UIGrid grid;
	public GameObject listInfo;

	public CollectDetailPopup collectDetailPopup;
	public RewardDetailPopup rewardDetailPopup;

	/// <summary>
	/// Items kept in quest order so `RefreshItems` can reach every row.
	/// </summary>
	private List<CollectQuestListItem> collectQuestListItem = new List<CollectQuestListItem>();

	private static CollectQuestPopup instance;
	public static CollectQuestPopup Instance {
		get {
			return instance;
		}
	}

	private uint _areaIndex;

	public static void Create(int depth, byte areanum) {
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(depth, areanum));
	}

	private static IEnumerator Load(int depth, byte areanum) {
		var ar = AssetManager.LoadPrefabAsync("uiprefab", "CollectQuestPopup");
		yield return ar;
		var prefab = ar.asset as GameObject;

		var go = NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.cachedGameObject, prefab);
		go.GetComponent<CollectQuestPopup>().Init(depth, areanum);
	}

	public static void CreateWithDepthTargetPanel(UIPanel target_panel, int depth_diff, byte area_idx) {
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(target_panel, depth_diff, area_idx));
	}

	private static IEnumerator Load(UIPanel target_panel, int depth_diff, byte area_idx) {
		var ar = AssetManager.LoadPrefabAsync("uiprefab", "CollectQuestPopup");
		yield return ar;

		var prefab = ar.asset as GameObject;

		var go = NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.cachedGameObject, prefab);
		go.GetComponent<CollectQuestPopup>().Init(target_panel, depth_diff, area_idx);
	}

	void Awake() {
		instance = this;
	}

	protected override void OnDestroy() {
		// The collection screen's red dots are recomputed when this popup goes away, if that
		// screen still exists.
		if(CollectUI.Instance != null) {
			CollectUI.Instance.SetReddot();
		}
		base.OnDestroy();
		instance = null;
	}

	public void RefreshItems() {
		for (int i=0; i < collectQuestListItem.Count; i++)
		{
			collectQuestListItem[i].RefreshItem();
		}
	}

	private void Init(int depth, byte area_idx) {

		int totalAmount	= 0;
		int totalCatchedCount	= 0;

		_areaIndex				= area_idx;

		licenseLb.text			= area_idx.ToString();
		// `area_idx` is 1-based, so a value of 0 would index -1.
		licenseCircle.gradientTop	= SingletonMonoBehaviour<UIManager>.Instance.licenseTopColors[area_idx - 1];
		licenseCircle.gradientBottom = SingletonMonoBehaviour<UIManager>.Instance.licenseBtColors[area_idx - 1];
		// The localization key uses the area times 100: area 3 gives "area300".
		areaName.text			= Localization.Get("area" + area_idx * 100);

		// A `byte` times `100u` gives a `uint` id; area 3 asks for quests of 300, the same ids
		// `CollectUI.SetReddot` uses.
		List<CollectQuestData> quest = SingletonMonoBehaviour<GameManager>.Instance.GetCollectQuestDataOnArea(area_idx * 100u);
		for (int i = 0; i < quest.Count; i++) {

			GameObject list		= NGUITools.AddChild(grid.gameObject, listInfo);
			CollectQuestListItem item = list.GetComponent<CollectQuestListItem>();
			// Rows are named from their index in quest order.
			list.name			= GameObjectUtil.GetDecimalStringThree (i);
			item.SetQuest(quest[i]);
			collectQuestListItem.Add(item);

			totalAmount			+= item.TotalFish;
			totalCatchedCount	+= item.CatchedFish;
		}

		// The counter totals every quest's fish, for example 4 of 9 across all rows.
		collectCount.SetText(totalCatchedCount, totalAmount);

		// Lays the new rows out on the next update.
		grid.repositionNow		= true;

		Open(depth);
	}

	private void Init(UIPanel target_panel, int depth_diff, byte area_idx) {

		int totalAmount	= 0;
		int totalCatchedCount	= 0;

		_areaIndex				= area_idx;

		licenseLb.text			= area_idx.ToString();
		licenseCircle.gradientTop	= SingletonMonoBehaviour<UIManager>.Instance.licenseTopColors[area_idx - 1];
		licenseCircle.gradientBottom = SingletonMonoBehaviour<UIManager>.Instance.licenseBtColors[area_idx - 1];
		areaName.text			= Localization.Get("area" + area_idx * 100);

		// Same build as the other `Init`; only the open call at the end differs.
		List<CollectQuestData> quest = SingletonMonoBehaviour<GameManager>.Instance.GetCollectQuestDataOnArea(area_idx * 100u);
		for (int i = 0; i < quest.Count; i++) {

			GameObject list		= NGUITools.AddChild(grid.gameObject, listInfo);
			CollectQuestListItem item = list.GetComponent<CollectQuestListItem>();
			list.name			= GameObjectUtil.GetDecimalStringThree (i);
			item.SetQuest(quest[i]);
			collectQuestListItem.Add(item);

			totalAmount			+= item.TotalFish;
			totalCatchedCount	+= item.CatchedFish;
		}

		collectCount.SetText(totalCatchedCount, totalAmount);

		grid.repositionNow		= true;

		// Opens at `depth_diff` relative to `target_panel` instead of a fixed depth.
		Open(target_panel, depth_diff);
	}

	private void OnListItem() {		
		
	}
}
