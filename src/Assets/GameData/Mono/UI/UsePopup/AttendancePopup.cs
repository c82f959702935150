/*
 * Shows the attendance reward popup. Create and CreateWithDepthTargetPanel start a coroutine that
 * loads the prefab asynchronously, adds it under the popup manager's object and then calls the
 * matching Init. Init sets the reward labels from the user's level, numbers the day items, sets
 * each item's Enable from the quest's attendCount, anchors the cursor to the last attended day and
 * opens the popup. The targeted Load and Init pair also passes the panel and depth difference on
 * to Open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttendancePopup : DisappearPopupUI
{
    public UISprite cursor;
    public AttendanceListItem[] items;
    public UILabel day1Gold;
    public UILabel day5Fiber;
    public UILabel day6Gold;

    /// <summary>
    /// Base reward amounts, multiplied by the user's level; for example, level 12 shows 1200 gold
    /// for days 1 and 6 and 36 fiber for day 5.
    /// </summary>
    private int dayGoldAmount = 100;
    private int day5FiberAmount = 3;

    // 팝업을 생성한다.
    public static void Create()
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
    }

    // 원하는 UIPanel을 타겟으로 팝업을 생성한다.
    public static void CreateWithDepthTargetPanel(UIPanel target_panel, int depth_diff)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(target_panel, depth_diff));
    }

    // 팝업 로드
    static IEnumerator Load()
    {
        AssetBundleRequest rr = AssetManager.LoadPrefabAsync("uiprefab", "AttendancePopup");
        yield return rr;
        GameObject prefab = rr.asset as GameObject;
        GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
        go.GetComponent<AttendancePopup>().Init();
    }

    // 타겟 패널에 팝업 로드
    static IEnumerator Load(UIPanel target_panel, int depth_diff)
    {
        AssetBundleRequest rr = AssetManager.LoadPrefabAsync("uiprefab", "AttendancePopup");
        yield return rr;
        GameObject prefab = rr.asset as GameObject;
        GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
        go.GetComponent<AttendancePopup>().Init(target_panel, depth_diff);
    }

    // 팝업을 초기화한다.
    void Init()
    {
        int attendCount = Singleton<Quest>.Instance.questInfo.attendCount;
        day1Gold.text = (dayGoldAmount * Singleton<UserData>.Instance.Level).ToString();
        day5Fiber.text = (day5FiberAmount * Singleton<UserData>.Instance.Level).ToString();
        day6Gold.text = (dayGoldAmount * Singleton<UserData>.Instance.Level).ToString();

        // Items are numbered from 1, so items[0] is day 1.
        for (int i = 0; i < items.Length; i++) items[i].SetDay(i+1);
        // With no attendance the cursor is hidden, and no item's Enable is set here.
        if (attendCount == 0)
            cursor.cachedGameObject.SetActive(false);
        else
        {
            for (int i = 0; i < items.Length; i++)
            {
                items[i].SetDay(i + 1);
                // Enable is false for the first attendCount items and true for the rest; for
                // example, attendCount 3 gives false for days 1–3 and true from day 4 on.
                items[i].Enable = i > attendCount - 1;
            }
            cursor.cachedGameObject.SetActive(true);
            // attendCount must not exceed items.Length, or this index falls outside the array.
            cursor.SetAnchor(items[attendCount - 1].gameObject, 0, 0, 0, 0);
        }
        Open();
    }


    /// <summary>
    /// Same steps as Init(), but without the second SetDay pass, and the popup opens relative to
    /// target_panel at depth_diff.
    /// </summary>
    void Init(UIPanel target_panel, int depth_diff)
    {
        int attendCount = Singleton<Quest>.Instance.questInfo.attendCount;
        day1Gold.text = (dayGoldAmount * Singleton<UserData>.Instance.Level).ToString();
        day5Fiber.text = (day5FiberAmount * Singleton<UserData>.Instance.Level).ToString();
        day6Gold.text = (dayGoldAmount * Singleton<UserData>.Instance.Level).ToString();

        for (int i = 0; i < items.Length; i++) items[i].SetDay(i + 1);
        if (attendCount == 0)
            cursor.cachedGameObject.SetActive(false);
        else
        {
            for (int i = 0; i < items.Length; i++)
            {
                items[i].Enable = i > attendCount - 1;
            }
            cursor.cachedGameObject.SetActive(true);
            cursor.SetAnchor(items[attendCount - 1].gameObject, 0, 0, 0, 0);
        }
        Open(target_panel, depth_diff);
    }
}
