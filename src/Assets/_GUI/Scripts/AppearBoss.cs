/*
 * Builds and animates the list of appearing bosses read from BossUI.appearBossList.
 * RefreshAppearList destroys the old items and creates one item per boss from one of
 * BossUI.Instance.appearPrefabs. When there are no bosses it shows appearEmpty instead; Awake runs
 * it once. When the object is enabled and bosses exist, SetTween resets the item tweens and
 * repositions the grid. It then waits two frames before playing staggered item tweens and the grid
 * slide. OnDisable resets the tweens so the next enable starts from the beginning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AppearBoss : MonoBehaviour
{
    public UIGrid appearGrid;
    public UIScrollView appearSv;
    public GameObject appearEmpty;

    private TweenPosition gridTween;
    private int delayFrame;

    private List<BossListItem> appearListItem = new List<BossListItem>();

    void Awake()
    {
        gridTween = appearGrid.GetComponent<TweenPosition>();
        RefreshAppearList();
    }

    void OnEnable()
    {
        if (BossUI.appearBossList.Count != 0)
        {
            SetTween();
        }
    }

    public void SetTween()
    {
        for (int i = 0; i < appearListItem.Count; ++i)
        {
            appearListItem[i].TweenReset();
        }

        appearGrid.repositionNow = true;
        appearSv.ResetPosition();

        // The two-frame wait lets the grid reposition before tweens start from the new positions.
        // PlayTween checks each frame for an exact match with this frame count.
        delayFrame = Time.frameCount + 2;
        StartCoroutine(PlayTween());
    }

    IEnumerator PlayTween()
    {
        while (Time.frameCount != delayFrame)
        {
            yield return null;
        }

        for (int i = 0; i < appearListItem.Count; ++i)
        {
            // The delay grows by 0.1 per item, so the fourth item (i = 3) starts with 0.3.
            appearListItem[i].PlayTween(i * 0.1f);
        }

        gridTween.ResetToBeginning();
        gridTween.PlayForward();
    }

    void OnDisable()
    {
        for (int i = 0; i < appearListItem.Count; ++i)
        {
            appearListItem[i].TweenReset();
        }
    }

    public void RefreshAppearList()
    {
        // Destroy current list items 
        for (int i = 0; i < appearListItem.Count; ++i)
        {
            NGUITools.Destroy(appearListItem[i].cachedGameObject);
        }
        appearListItem.Clear();

        // No appear boss info
        if (BossUI.appearBossList.Count == 0)
        {
            // The old items are already destroyed at this point, so returning here leaves only the
            // empty notice visible.
            appearEmpty.SetActive(true);
            return;
        }

        for (int i = 0; i < BossUI.appearBossList.Count; ++i)
        {
            // Prefab index is 2 when the battle has ended and 1 when battleUserEnd is still in the
            // future, otherwise 0. The ended check is tested first, so an ended battle gets 2
            // whatever its time.
            var type = 0;

            if (BossUI.appearBossList[i].battleEnd == (byte)Boss.Battle.BATTLE_END)
            {
                type = 2;
            }
            else if (BossUI.appearBossList[i].battleUserEnd > UtcTime.NowMillis)
            {
                type = 1;
            }

            var prefab = BossUI.Instance.appearPrefabs[type];
            var go = NGUITools.AddChild(appearGrid.gameObject, prefab);

            var app = go.GetComponent<BossListItem>();
            app.SetBoss(BossUI.appearBossList[i]);

            go.SetActive(true);
            // Each object is named from its index with GetDecimalStringThree.
            go.name = i.GetDecimalStringThree();

            appearListItem.Add(app);
        }

        appearEmpty.SetActive(false);
        appearGrid.repositionNow = true;
        appearSv.ResetPosition();
    }
}
