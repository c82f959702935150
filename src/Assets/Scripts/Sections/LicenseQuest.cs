/*
 * Builds and animates the list of remaining main quests for the player's highest sub-area, plus a
 * banner naming the next sub-area. The parameterless RefreshMainQuests rebuilds the items from
 * game data. Both OnEnable and the public refresh reset the grid and scroll view, then start
 * Playtween. Playtween waits two frames, staggers the item tweens, then plays the banner and grid
 * tweens. mainQuests holds the live items, and OnDisable resets their tweens so the next enable
 * replays from the start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LicenseQuest : MonoBehaviour
{
    public UIScrollView sv;
    public UIGrid grid;
    public GameObject openSubAreaInfo;
    public UILabel openSubAreaName;
    public GameObject prefab;


    private TweenPosition gridTween;
    private TweenAlpha openSubAreaTween;
    /// <summary>
    /// Frame Playtween waits for; set to the current frame plus two just before each Playtween
    /// start.
    /// </summary>
    private int delayFrame;

    List<MainQuestListItem> mainQuests = new List<MainQuestListItem>();

    void Awake()
    {
        gridTween = grid.GetComponent<TweenPosition>();
        openSubAreaTween = openSubAreaInfo.GetComponent<TweenAlpha>();

        RefreshMainQuests();
    }
    
    void OnEnable()
    {
        grid.repositionNow = true;
        sv.ResetPosition();
        delayFrame = Time.frameCount + 2;
        StartCoroutine(Playtween());
    }

    void OnDisable()
    {
        for(int i = 0; i < mainQuests.Count; i++)
        {
            mainQuests[i].TweenReset();
        }
    }

    IEnumerator Playtween()
    {
        // Compares for equality, so it relies on delayFrame being set to a future frame right
        // before the coroutine starts.
        while(Time.frameCount != delayFrame)
            yield return null;

        for(int i = 0; i < mainQuests.Count; i++)
        {
            // Staggers items by 0.1 s each: four items start at 0, 0.1, 0.2 and 0.3 s.
            mainQuests[i].PlayTween(i * 0.1f);
        }

        // Holds the banner back until after the last item: four items give 0.4 s.
        openSubAreaTween.delay = mainQuests.Count * 0.1f;
        openSubAreaTween.ResetToBeginning();
        openSubAreaTween.PlayForward();
        gridTween.StopAllCoroutines();
        gridTween.ResetToBeginning();
        gridTween.PlayForward();
    }

    void ClearMainQuests()
    {
        for (int i = 0; i < mainQuests.Count; i++)
        {
            NGUITools.Destroy(mainQuests[i].gameObject);
        }
        mainQuests.Clear();
    }

    /// <summary>
    /// Drops the given item if it is in the list. If none remain, the list is rebuilt from data and
    /// the intro animation replayed; otherwise each remaining item refreshes itself. An item not in
    /// the list skips the removal.
    /// </summary>
    public void RefreshMainQuests(MainQuestListItem mq)
    {
        if(mainQuests.Contains(mq))
        {
            mainQuests.Remove(mq);
            NGUITools.Destroy(mq.gameObject);
        }

        if (mainQuests.Count == 0)
        {
            RefreshMainQuests();
            grid.repositionNow = true;
            sv.ResetPosition();
            delayFrame = Time.frameCount + 2;
            StartCoroutine(Playtween());
        }
        else
        {
            for(int i = 0; i < mainQuests.Count; i++)
            {
                mainQuests[i].Refresh();
            }
        }
    }
    
    void RefreshMainQuests()
    {
        ClearMainQuests();

        List<QuestData> quests = GameManager.Instance.GetMainQuestDataOnSubArea(Quest.Instance.MaxSubAreaID);
        if (quests != null && quests.Count > 0)
        {
            for (int i = 0; i < quests.Count; i++)
            {
                QuestData d = quests[i];
                // Only quests at or after the current main quest get an item, so earlier ones are
                // skipped.
                if(d.questID >= Quest.Instance.currentMainQuestID)
                {
                    GameObject g = NGUITools.AddChild(grid.gameObject, prefab);
                    MainQuestListItem mq = g.GetComponent<MainQuestListItem>();
                    mq.SetQuest(quests[i], false);
                    mq.TweenReset();
                    // Named from i, the index in the full quest list, not the position in
                    // mainQuests.
                    g.name = GameObjectUtil.GetDecimalStringTwo(i);
                    mainQuests.Add(mq);
                }
            }

            string opensubarea = QuestData.GetNextSubAreaName(Quest.Instance.MaxSubAreaID);
            if (String.IsNullOrEmpty(opensubarea))
            {
                openSubAreaInfo.SetActive(false);
            }
            else
            {
                openSubAreaTween.ResetToBeginning();
                openSubAreaInfo.SetActive(true);
                openSubAreaName.text = opensubarea;
            }
        }
        else
            openSubAreaInfo.SetActive(false);
    }
    
    public void OnClickNextBtn()
    {
        ToastManager.Instance.SetToast(Localization.Get("questwarn"));
    }
}
