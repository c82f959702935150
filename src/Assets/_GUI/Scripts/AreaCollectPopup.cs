/*
 * Collection popup for one area. It shows the area number and license badge colors, the localized
 * area name, a collected/total count, and one CollectListItem per fish in the area. Both creation
 * paths load the same prefab under the UI manager and differ only in depth. One uses a fixed
 * depth; the other sets depth relative to a target panel through Open(target_panel, depth_diff).
 * The static Instance points at the live popup between Awake and OnDestroy, which lets other code
 * call RefreshItems on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AreaCollectPopup : DisappearPopupUI
{
    public FixedUILabel collectCount;
    public UILabel areaName;
    public UILabel licenseLb;
    public UISprite license;
        
    public UIGrid grid;
    public GameObject listinfo;
    public CollectDetailPopup detailPopup;

    private uint _areanum;

    /// <summary>
    /// Filled by Init, so RefreshItems can redraw every row later without rebuilding them.
    /// </summary>
    private List<CollectListItem> lists = new List<CollectListItem>();

    private static AreaCollectPopup instance;
    public static AreaCollectPopup Instance
    {
        get
        {
            return instance;
        }
    }

    public static void Create(int depth, byte areanum, int cnt)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(depth, areanum, cnt));
    }

    private static IEnumerator Load(int depth, byte areanum, int cnt)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "AreaCollectPopup");
        yield return ar;

        var prefab = ar.asset as GameObject;
        var go = NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.cachedGameObject, prefab);
        go.GetComponent<AreaCollectPopup>().Init(depth, areanum, cnt);
    }

    public static void CreateWithDepthTargetPanel(UIPanel target_panel, int depth_diff, byte area_num, int count)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(target_panel, depth_diff, area_num, count));
    }

    private static IEnumerator Load(UIPanel target_panel, int depth_diff, byte area_num, int count)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "AreaCollectPopup");
        yield return ar;

        var prefab = ar.asset as GameObject;
        var go = NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.cachedGameObject, prefab);
        go.GetComponent<AreaCollectPopup>().Init(target_panel, depth_diff, area_num, count);
    }

    void Awake()
    {
        instance = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        instance = null;
    }

    public void RefreshItems()
    {
        for (int i = 0; i < lists.Count; ++i)
        {
            lists[i].RefreshItem();
        }
    }

    void Init(int depth, byte areanum, int count)
    {
        _areanum = areanum;
        licenseLb.text = areanum.ToString();
        // The color tables are indexed from zero while area numbers start at 1, so area 3 uses
        // index 2. areanum must be at least 1 and within the tables.
        license.gradientTop = UIManager.Instance.licenseTopColors[areanum - 1];
        license.gradientBottom = UIManager.Instance.licenseBtColors[areanum - 1];
        // The key is "area" followed by the area number times 100, for example "area300" for area
        // 3.
        areaName.text = Localization.Get("area" + (areanum * 100));
        
        List<ServerFishData> fishsList = SingletonMonoBehaviour<GameManager>.Instance.GetAreaFishs(areanum);

        // The caller supplies the collected count, which is shown against the number of fish
        // GameManager lists for the area.
        collectCount.SetText(count, fishsList.Count);

        for (int i = 0; i < fishsList.Count; ++i)
        {
            var go = NGUITools.AddChild(grid.gameObject, listinfo);

            var p = go.GetComponent<CollectListItem>();

            // Each object is named from its index with GetDecimalStringThree.
            go.name = i.GetDecimalStringThree();

            p.SetFish(fishsList[i], areanum);
            p.onClick.AddListener(OnListItem);
            lists.Add(p);
        }

        // Set once after all children are added, so the grid lays them out together.
        grid.repositionNow = true;

        Open(depth);
    }

    /// <summary>
    /// Same steps as the other Init except the final Open call, so changes to list building need
    /// making in both.
    /// </summary>
    void Init(UIPanel target_panel, int depth_diff, byte area_num, int count)
    {
        _areanum = area_num;
        licenseLb.text = area_num.ToString();
        license.gradientTop = UIManager.Instance.licenseTopColors[area_num - 1];
        license.gradientBottom = UIManager.Instance.licenseBtColors[area_num - 1];
        areaName.text = Localization.Get("area" + (area_num * 100));

        List<ServerFishData> fishsList = SingletonMonoBehaviour<GameManager>.Instance.GetAreaFishs(area_num);

        collectCount.SetText(count, fishsList.Count);

        for (int i = 0; i < fishsList.Count; ++i)
        {
            var go = NGUITools.AddChild(grid.gameObject, listinfo);

            var p = go.GetComponent<CollectListItem>();

            go.name = i.GetDecimalStringThree();

            p.SetFish(fishsList[i], area_num);
            p.onClick.AddListener(OnListItem);
            lists.Add(p);
        }

        grid.repositionNow = true;

        Open(target_panel, depth_diff);
    }

    void OnListItem()
    {
    }
}
