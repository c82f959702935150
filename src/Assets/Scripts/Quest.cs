/*
 * Tracks the player's tutorial, main, daily and hidden quest progress, held by the Quest singleton
 * in a QuestInfo record read from server JSON. SetQuestInfo replaces the whole record, and Init
 * then re-runs the id setters so that MaxSubAreaID follows the main quest, and refreshes the lobby
 * daily-quest dot. A hidden quest is three (code, count, over/under) triples stored in one flat
 * array. These triples are checked against live battle counters and turned into localized text.
 * Daily progress compares each dailyQuest entry with the DailyQuestCondition threshold at the same
 * index.
 */
using UnityEngine;
using System;

[Serializable]
public class QuestInfo
{
    public uint tutorialQuestID;
    public byte tutorialQuestState;
    public uint mainQuestID;
    public byte mainQuestCount;
    public byte mainQuestState;
    /// <summary>
    /// Progress counters indexed in parallel with Quest.DailyQuestCondition. An entry past that
    /// array's 15 thresholds makes DailyQuestDoneCount and CheckDailyQuest throw.
    /// </summary>
    public sbyte[] dailyQuest;
    public byte dailyQuestStep;
    public uint dailyRewardEnergy1;
    public uint dailyRewardEnergy2;
    public byte hiddenQuestID;
    /// <summary>
    /// Three flat triples of code, count and over/under. HiddenSuccess reads indices 0 to 8, so the
    /// array needs at least nine entries.
    /// </summary>
    public uint[] hiddenQuest;
    public byte hiddenQuestState;
    public byte attendCount;

    /// <summary>
    /// The code chooses the counter: 0 is the last hook result, 1 crazy breaks, 2 stuns, 3 fevers,
    /// 4 crazy count, 5 battle time. For codes 1 to 5, ou 1 means the counter is at least count and
    /// ou 2 means it is below count. For code 0, ou 3 needs Perfect and ou 4 needs Nice, and count
    /// is ignored. Any other pairing returns false. For example, (2, 3, 1) passes once stunCount
    /// reaches 3.
    /// </summary>
    bool CheckHidden(uint code, uint count, uint ou)
    {
        if (code == 0)
        {
            if (ou == 3)
                return HookController.lastResult == HookController.Result.Perfect;
            else if (ou == 4)
                return HookController.lastResult == HookController.Result.Nice;
        }
        else if (code == 1)
        {
            if (ou == 1)
                return CrazyIndicator.CrazyBreakCount >= count;
            else if (ou == 2)
                return CrazyIndicator.CrazyBreakCount < count;
        }
        else if (code == 2)
        {
            if (ou == 1)
                return Battle.Instance.fd.stunCount >= count;
            else if (ou == 2)
                return Battle.Instance.fd.stunCount < count;
        }
        else if (code == 3)
        {
            if (ou == 1)
                return Battle.Instance.fd.feverCount >= count;
            else if (ou == 2)
                return Battle.Instance.fd.feverCount < count;
        }
        else if (code == 4)
        {
            if (ou == 1)
                return CrazyIndicator.CrazyCount >= count;
            else if (ou == 2)
                return CrazyIndicator.CrazyCount < count;
        }
        else if (code == 5)
        {
            if (ou == 1)
                return BattleUI.Instance.battleTime >= count;
            else if (ou == 2)
                return BattleUI.Instance.battleTime < count;
        }

        return false;
    }

    /// <summary>
    /// Succeeds only when all three triples pass.
    /// </summary>
    public bool HiddenSuccess
    {
        get
        {
            // State 2 is set by HiddenQuestDone once the quest is finished, so a completed quest
            // never reports success again.
            if (hiddenQuestState == 2)
                return false;

            //check1
            if (!CheckHidden(hiddenQuest[0], hiddenQuest[1], hiddenQuest[2]))
                return false;

            //check2
            if (!CheckHidden(hiddenQuest[3], hiddenQuest[4], hiddenQuest[5]))
                return false;

            //check3
            if (!CheckHidden(hiddenQuest[6], hiddenQuest[7], hiddenQuest[8]))
                return false;

            return true;
        }
    }

    /// <summary>
    /// Counts the entries that reach their threshold. For example, progress {3,0,1} against
    /// conditions {3,1,1} counts indices 0 and 2, giving 2.
    /// </summary>
    public int DailyQuestDoneCount
    {
        get
        {
            int totalSuccess = 0;

            for (int i = 0; i < dailyQuest.Length; i++)
            {
                totalSuccess = dailyQuest[i] >= Quest.DailyQuestCondition[i] ? totalSuccess + 1 : totalSuccess;
            }

            return totalSuccess;
        }
    }

    /// <summary>
    /// A reward is available while completions exceed dailyQuestStep. For example, 2 done with step
    /// 1 gives true, and 2 done with step 2 gives false.
    /// </summary>
    public bool CanRcvDailyQuestReward
    {
        get
        {
            return DailyQuestDoneCount > dailyQuestStep;
        }
    }
}

public class Quest : Singleton<Quest> {
    public QuestInfo questInfo;

    /// <summary>
    /// Per-index completion thresholds for questInfo.dailyQuest, 15 entries long.
    /// </summary>
    public static int[] DailyQuestCondition = { 3, 1, 1, 1, 1, 1, 3, 1, 1, 1, 3, 1, 1, 1, 3 };

    /// <summary>
    /// The areaID of the current main quest's data, or 0 when GameManager has no data for that id.
    /// It is only recomputed in the currentMainQuestID setter.
    /// </summary>
    public uint MaxSubAreaID { get; private set; }

    public uint currentMainQuestID
    {
        get { return questInfo.mainQuestID; }
        // Writing questInfo.mainQuestID directly would skip this lookup and leave MaxSubAreaID
        // stale.
        set
        {
            questInfo.mainQuestID = value;
            QuestData? data = GameManager.Instance.GetMainQuestData(questInfo.mainQuestID);
            MaxSubAreaID = data == null ? 0 : data.Value.areaID;
        }
    }

    public byte currentMainQuestCount
    {
        get { return questInfo.mainQuestCount; }
        set { questInfo.mainQuestCount = value; }
    }

    public byte currentMainQuestState
    {
        get { return questInfo.mainQuestState; }
        set { questInfo.mainQuestState = value; }
    }

    public uint currentTutorialQuestID
    {
        get { return questInfo.tutorialQuestID; }
        set
        {
            questInfo.tutorialQuestID = value;
            QuestData? data = GameManager.Instance.GetTutorialQuestData(questInfo.tutorialQuestID);
        }
    }

    public byte currentTutorialQuestState
    {
        get { return questInfo.tutorialQuestState; }
        set { questInfo.tutorialQuestState = value; }
    }

    /// <summary>
    /// JsonUtility fills the fields without running the property setters, so assigning the ids to
    /// themselves triggers the setters' lookups.
    /// </summary>
    private void Init()
    {
        currentMainQuestID = questInfo.mainQuestID;
        currentTutorialQuestID = questInfo.tutorialQuestID;

        CheckDailyQuest();
    }

    public void SetQuestInfo(string json, int ret)
    {
        if (ret == 1)
        {
            questInfo = JsonUtility.FromJson<QuestInfo>(json);
            Init();
        }
    }

    /// <summary>
    /// qid indexes the array directly, so a value past its length throws.
    /// </summary>
    public sbyte DailyQuestState(uint qid)
    {
        return questInfo.dailyQuest[qid];
    }

    /// <summary>
    /// Returns 0 when the hundreds part exceeds LicenseID or said is above MaxSubAreaID, and 2 when
    /// said is below it. When said equals MaxSubAreaID, it returns 3 if said is the opened sub-area
    /// and 1 otherwise. For example, with LicenseID 2 and MaxSubAreaID 205, 203 gives 2, 301 gives
    /// 0, and 205 gives 1 or 3.
    /// </summary>
    public int CanPlaySubArea(uint said)
    {
        // Integer division drops the last two digits, so 203 / 100 is 2.
        if(said / 100 > (byte)UserData.Instance.LicenseID)
            return 0;

        if (said > MaxSubAreaID)
            return 0;
        else if (said < MaxSubAreaID)
            return 2;
        else
        {
            if (said == UserData.Instance.openSubAreaID)
                return 3;
            else
                return 1;
        }
    }

    /// <summary>
    /// idx 0 to 2 selects the triple starting at idx * 3; for example, idx 1 reads entries 3, 4 and
    /// 5.
    /// </summary>
    public string HiddenDesc(int idx, bool detail)
    {
        return HiddenDesc(questInfo.hiddenQuest[idx * 3], questInfo.hiddenQuest[idx * 3 + 1], questInfo.hiddenQuest[idx * 3 + 2], detail);
    }

    /// <summary>
    /// Without detail, the count is replaced by "???" and code 0 gives one generic text. Code 0
    /// with detail but ou other than 3 or 4, and any unmatched code or ou, returns an empty string.
    /// </summary>
    string HiddenDesc(uint hcode, uint count, uint overunder, bool detail)
    {
        if (hcode == 0)
        {
            if (detail)
            {
                if (overunder == 3)
                    return Localization.Get("hiddenquest1");
                else if (overunder == 4)
                    return Localization.Get("hiddenquest2");
            }
            else
                return Localization.Get("hiddenquest0");
        }
        else if (hcode == 1)
        {
            if (overunder == 1)
                return string.Format(Localization.Get("hiddenquest3"), (!detail ? "???" : count.ToString()));
            else if(overunder == 2)
                return string.Format(Localization.Get("hiddenquest4"), (!detail ? "???" : count.ToString()));
        }
        else if (hcode == 2)
        {
            if (overunder == 1)
                return string.Format(Localization.Get("hiddenquest5"), (!detail ? "???" : count.ToString()));
            else if (overunder == 2)
                return string.Format(Localization.Get("hiddenquest6"), (!detail ? "???" : count.ToString()));
        }
        else if (hcode == 3)
        {
            if (overunder == 1)
                return string.Format(Localization.Get("hiddenquest7"), (!detail ? "???" : count.ToString()));
            else if (overunder == 2)
                return string.Format(Localization.Get("hiddenquest8"), (!detail ? "???" : count.ToString()));
        }
        else if (hcode == 4)
        {
            if (overunder == 1)
                return string.Format(Localization.Get("hiddenquest9"), (!detail ? "???" : count.ToString()));
            else if (overunder == 2)
                return string.Format(Localization.Get("hiddenquest10"), (!detail ? "???" : count.ToString()));
        }
        else if (hcode == 5)
        {
            if (overunder == 1)
                return string.Format(Localization.Get("hiddenquest11"), (!detail ? "???" : count.ToString()));
            else if (overunder == 2)
                return string.Format(Localization.Get("hiddenquest12"), (!detail ? "???" : count.ToString()));
        }

        return string.Empty;
    }

    /// <summary>
    /// Copies only dailyQuest from the reply and keeps the rest of questInfo, then recomputes the
    /// lobby dot.
    /// </summary>
    public void DailyQuestDone(string json, int ret)
    {
        if(ret == 1)
        {
            var qinfo = JsonUtility.FromJson<QuestInfo>(json);
            questInfo.dailyQuest = qinfo.dailyQuest;

            CheckDailyQuest();
        }
    }

    /// <summary>
    /// The dot is cleared first so it turns off when no entry meets its threshold, and the loop
    /// stops at the first entry that does.
    /// </summary>
    public void CheckDailyQuest()
    {
        LobbyUI.OnDailyQuestDot = false;

        for(int i = 0; i < questInfo.dailyQuest.Length; i++)
        {
            if(questInfo.dailyQuest[i] >= DailyQuestCondition[i])
            {
                LobbyUI.OnDailyQuestDot = true;
                break;
            }
        }
    }

    public bool SuccessHidden
    {
        get
        {
            return questInfo.HiddenSuccess;
        }
    }
    
    /// <summary>
    /// Codes 1 and 3 both set state 2, which makes HiddenSuccess false, but only code 1 opens the
    /// popup. Code 2 leaves the state unchanged.
    /// </summary>
    public void HiddenQuestDone(string json, int ret)
    {
        if (ret == 1) //complete and get reward
        {
            questInfo.hiddenQuestState = 2;
            HiddenCompletePopup.Create();
        }
        else if(ret == 2) //fail
        {
        }
        else if(ret == 3) //already complete
        {
            questInfo.hiddenQuestState = 2;
        }
    }

    /// <summary>
    /// True only with at least 5 daily quests done and the stored "specialfreefresh" value
    /// differing from UtcTime.serverDay.
    /// </summary>
    public bool IsFreeSpecialRefresh
    {
        get
        {
            if (questInfo.DailyQuestDoneCount >= 5)
            {
                if (EncryptedPlayerPrefs.GetString("specialfreefresh").Equals(UtcTime.serverDay))
                    return false;
                else
                    return true;
            }
            else
                return false;
        }
    }
}
