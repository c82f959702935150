/*
 * Quest screen with today, license and hidden tabs, whose static instance is valid from Awake
 * until OnDestroy. Init picks the starting toggle and opens the screen. Each toggle callback
 * records currentTab, sets the subtitle and refreshes that tab's content. The hidden tab runs a
 * countdown to the daily reset. When it expires, a queued login and quest-info request are sent,
 * and OnQuestInfoDone refreshes whichever tab is current.
 */
using UnityEngine;
using System.Collections.Generic;
public class QuestUI : StackableUI
{
    public UIToggle todayToggle;
    public UIToggle licenseToggle;
    public UIToggle hiddenToggle;
    public MTimer hiddenRemainTimer;

    public LicenseQuest licenseQuest;
    public DailyQuest dailyQuest;
    public HiddenQuestListItem[] hiddenQuests;
    public UILabel subtitle;

    public enum Tabs
    {
        TODAY,
        LICENSE,
        HIDDEN
    }
    /// <summary>
    /// Starts as TODAY, the enum's zero value, until a toggle fires. OnQuestInfoDone and OnInfoBtn
    /// both read it.
    /// </summary>
    private Tabs currentTab;
    public AudioClip bg;

    private static QuestUI instance;
    public static QuestUI Instance
    {
        get
        {
            return instance;
        }
    }
    void Awake()
    {
        instance = this;

        // Inside battle, the top user info is refreshed and shown over the quest screen.
        if (UIManager.Instance.onBattle)
        {
            TopUserInfo.Instance.SetEnergyInfo();
            TopUserInfo.Instance.cachedGameObject.SetActive(true);
        }

        SoundManager.Instance.PlayBg(bg);
        
    }

    public override void Back()
    {
        // The daily quest check runs on every back press unless the main quest state is START. It
        // runs before base.Back.
        if (Quest.Instance.currentMainQuestState != QuestState.START)
            Quest.Instance.CheckDailyQuest();

        base.Back();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Cleared so that Instance returns null once this screen is gone.
        instance = null;
    }
    public void Init(Tabs tab)
    {
        // startsActive is set before Open so that the chosen tab's toggle starts on. An unlisted
        // value leaves every toggle as the prefab set it.
        switch (tab)
        {
            case Tabs.TODAY:
                todayToggle.startsActive = true; break;
            case Tabs.LICENSE:
                licenseToggle.startsActive = true; break;
            case Tabs.HIDDEN:
                hiddenToggle.startsActive = true; break;
            default: break;
        }
        Open();
    }

    //UI 클릭으로 호출됨
    public void OnChangeTab()
    {
        // UIToggle.current is the toggle raising the event. Only its switch to on is handled, and
        // the tab is chosen by the GameObject name, so a renamed toggle falls into default and
        // changes nothing. The license tab only updates the subtitle.
        if (UIToggle.current.value)
        {
            switch (UIToggle.current.gameObject.name)
            {
                case "today":
                    currentTab = Tabs.TODAY;
                    subtitle.text = Localization.Get("dailyquest");
                    dailyQuest.Init();
                    break;
                case "license":
                    currentTab = Tabs.LICENSE;
                    subtitle.text = Localization.Get("licensequest");
                    break;
                case "hidden":
                    currentTab = Tabs.HIDDEN;
                    subtitle.text = Localization.Get("hiddenquest");
                    InitHiddenQ();
                    break;
                default:
                    break;
            }
        }
    }

    void InitHiddenQ()
    {
        // Counts down to GameManager.dayInitTime and calls OnExpireDay when it reaches it.
        hiddenRemainTimer.StartTimer(GameManager.dayInitTime, OnExpireDay, Timer_Display_Type.HOUR_MIN_SEC, null, 1000f);

        for (int i = 0; i < hiddenQuests.Length; i++)
        {
            hiddenQuests[i].Init();
        }
    }
    public void OnExpireDay()
    {
        // InitHiddenQ is handed to InitQueue. The login request is queued before the quest-info
        // request. Its reply rewrites GameManager.dayInitTime, which InitHiddenQ reads when it
        // restarts the timer.
        NetworkManager.Instance.InitQueue(InitHiddenQ);
        NetworkManager.Instance.Enqueue(GameManager.GameIP, 11001, 1105, OnLogin, null, true, false);
        NetworkManager.Instance.Enqueue(GameManager.GameIP, 11005, 1501, Quest.Instance.SetQuestInfo, null, true, false);
        NetworkManager.Instance.SendQueue();
    }

    void OnLogin(string json, int ret)
    {
        // Only code 1 updates the server time and the next reset time; any other code leaves the
        // old values.
        if (ret == 1)
        {
            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
            UtcTime.ServerTime = MUtil.SafeGetValue<long>(dic, "serverTime");
            GameManager.dayInitTime = MUtil.SafeGetValue<long>(dic, "dayInitTime");
        }
    }

    public void OnQuestInfoDone()
    {
        switch (currentTab)
        {
            case Tabs.TODAY:
                dailyQuest.Init();
                break;
            // The license tab has nothing to refresh after quest info arrives.
            case Tabs.LICENSE:
                break;
            case Tabs.HIDDEN:
                InitHiddenQ();
                break;
            default:
                break;
        }
    }

    public void OnInfoBtn()
    {
        EquipInfoPopup.CreateQuest(currentTab);
    }
}
