/*
 * Lists the player's baits for one area at a time, with one toggle tab per area and a bait-making
 * item for the chosen area. Awake stores the live object in a static field, which OnDestroy clears
 * after destroying the list items. OnEnable picks the starting tab from the current world. Each
 * tab handler sets the area and rebuilds the list. RefreshBaitList destroys the old item objects,
 * clones one item per inventory bait whose bait data uses the selected area, and then re-lays out
 * the grid and resets the scroll view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaitListUI : PopupUI
{
    // 미끼 리스트 항목을 출력하는 데에 필요한 컴포넌트
    public UIToggle[] tabs;
    public UIGrid grid;
    public UIScrollView scrollview;
    public AssetLoadInfo iteminfo;
    public BaitMakeListItem baitMakeItem;

    // 효과음
    public AudioClip makingEffectClip;

    // 미끼 리스트 항목 리스트
    List<BaitListItem> baitListItems;

    TweenPosition gridTween;

    /// <summary>
    /// _selectedTabArea is the tab number 1–5, and _areaID is 100 times it in the tab handlers.
    /// </summary>
    private uint _selectedTabArea;
    private uint _areaID;

    

    public static BaitListUI instance;

    public static BaitListUI Instance { get { return instance; } }
    void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            // All startsActive flags are cleared first, so only the tab chosen below starts on.
            tabs[i].startsActive = false;
        }
        // Integer division maps the world to a tab; for example, world 305 gives 3, so tabs[2]
        // starts active. The world must be at least 100 for the index below to be in range.
        _selectedTabArea = (uint)Singleton<StageManager>.Instance.currentWorld / 100;
        _areaID = 100;
        tabs[_selectedTabArea - 1].startsActive = true;
    }

    void Start()
    {

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        ClearBaitList();

        instance = null;
    }

    // UI를 생성한다
    public static void Create()
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
    }

    // 리소스 Load
    static IEnumerator Load()
    {
        AssetBundleRequest rr = AssetManager.LoadPrefabAsync("uiprefab", "BaitListUI");
        yield return rr;
        GameObject prefab = rr.asset as GameObject;
        GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.currentUIRoot, prefab);
        go.GetComponent<BaitListUI>().Init();
    }

    // 초기화
    void Init()
    {
        gridTween = grid.GetComponent<TweenPosition>();
        Open();
    }

    // 권역별 탭을 건드렸을 때 실행된다.
    public void OnChangedTab1()
    {
        // UIToggle fires on both switching on and switching off, so only the tab being turned on
        // rebuilds the list.
        if (UIToggle.current.value)
        {
            _selectedTabArea = 1;
            _areaID = 100;

            RefreshBaitList();
        }
    }
    public void OnChangedTab2()
    {
        if (UIToggle.current.value)
        {
            _selectedTabArea = 2;
            _areaID = 200;

            RefreshBaitList();
        }
    }

    public void OnChangedTab3()
    {
        if (UIToggle.current.value)
        {
            _selectedTabArea = 3;
            _areaID = 300;

            RefreshBaitList();
        }
    }

    public void OnChangedTab4()
    {
        if (UIToggle.current.value)
        {
            _selectedTabArea = 4;
            _areaID = 400;

            RefreshBaitList();
        }
    }

    public void OnChangedTab5()
    {
        if (UIToggle.current.value)
        {
            _selectedTabArea = 5;
            _areaID = 500;

            RefreshBaitList();
        }
    }

    // 미끼 리스트 항목들을 정리한다.
    void ClearBaitList()
    {
        // Does nothing when no list has been built yet; otherwise it destroys every item's object
        // and drops the list.
        if (baitListItems != null)
        {
            for (int i = 0; i < baitListItems.Count; i++)
            {
                NGUITools.Destroy(baitListItems[i].cachedGameObject);
            }
            baitListItems.Clear();
            baitListItems = null;
        }
    }

    public void StartMakingBait()
    {
        // Starts making bait for the area of the currently selected tab.
        baitMakeItem.StartMakingBaitItem(_areaID);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(makingEffectClip);
    }


    // 미끼 리스트를 갱신한다.
    public void RefreshBaitList()
    {
        // The making item is refreshed for the area before the list is rebuilt.
        baitMakeItem.SetBaitMakeItem(_areaID);

        ClearBaitList();

        baitListItems = new List<BaitListItem>();

        List<EncInvenItem> baits = Singleton<Inventory>.Instance.Baits;

        if (baits.Count > 0)
        {
            // The item prefab is loaded once per refresh and cloned for each matching bait.
            GameObject selectedRod = iteminfo.LoadPrefab();
            for (int i = 0; i < baits.Count; ++i)
            {
                ServerBaitData databait = SingletonMonoBehaviour<GameManager>.Instance.GetBaitDataByID(baits[i].ID);

                // Baits whose data names a different use area are skipped, so the list holds only
                // the selected area's baits.
                if (databait.useAreaID == _areaID)
                {
                    GameObject obj = NGUITools.AddChild(grid.gameObject, selectedRod);

                    // Each clone is named from its bait ID.
                    obj.name = GameObjectUtil.GetDecimalStringThree(databait.baitID);

                    BaitListItem selectedBaitItem = obj.GetComponent<BaitListItem>();

                    baitListItems.Add(selectedBaitItem);

                    selectedBaitItem.SetBait(baits[i], 10, 5);
                }
            }
            selectedRod = null;
        }
        // Runs even when nothing matched, so an emptied grid is still laid out again and scrolled
        // back to the start.
        grid.repositionNow = true;
        scrollview.ResetPosition();
    }
}
