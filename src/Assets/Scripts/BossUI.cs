/*
 * Drives a two-tab boss screen: one tab lists bosses that are currently appearing, the other lists
 * finished bosses whose rewards can be claimed. Awake registers the component as the static
 * Instance, and OnDestroy clears it. Tab toggles swap the subtitle and move a focus marker. The
 * refresh buttons send header-only requests whose callbacks parse JSON into the static
 * appearBossList or endBossList and tell the AppearBoss or CatchBoss child to redraw. Claiming all
 * rewards queues one request per finished boss, applies each reply to the guild coin total, and
 * refreshes the finished list once the queue completes.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossUI : StackableUI {
    public UIToggle[] toggles;
    public GameObject[] appearPrefabs;
    public GameObject endPrefab;
    public Transform tabFocus;

    /// <summary>
    /// Tab values index both toggles and subTitlekey, so their order must match both arrays.
    /// </summary>
    public enum Tab : int{
        Appear,
        End
    }

    public UILabel subTitleLb;
    /// <summary>
    /// Localization keys for the subtitle, indexed by Tab: Appear uses the first entry and End the
    /// second.
    /// </summary>
    static string[] subTitlekey = new string[] {
        "appearboss",
        "catchboss"
    };
    public AppearBoss appearBoss;
    public CatchBoss catchBoss;

    /// <summary>
    /// Static, so these lists outlive any one instance of the screen.
    /// </summary>
    public static BossBattleInfoList appearBossList;
    public static BossBattleInfoList endBossList;
    public static Dictionary<long, BossResultList> endBossResults = new Dictionary<long, BossResultList>();

    private static BossUI instance;

    public static BossUI Instance
    {
        get
        {
            return instance;
        }
    }

    // Use this for initialization
    void Awake () {
        // The most recent Awake wins, and OnDestroy resets the field so Instance returns null once
        // this screen is gone.
        instance = this;
	}

    protected override void OnDestroy() {
        base.OnDestroy();
        instance = null;
    }

    public override void OnTop()
    {
        base.OnTop();
        SingletonMonoBehaviour<TopUserInfo>.Instance.SetGuildInfo();
    }

    /// <summary>
    /// Marks the toggle for the requested tab as the starting one, then opens the screen; the Tab
    /// value indexes toggles directly.
    /// </summary>
    public void Init (Tab inittab) {
        toggles[(int)inittab].startsActive = true;
        Open();
    }

    public void OnTabChanged() {
        // UIToggle.current is the toggle raising the event, and acting only when its value is true
        // skips the toggle being switched off. The switch matches on GameObject name, so a toggle
        // named anything other than "appear" or "end" changes nothing.
        if (UIToggle.current.value) {
            switch (UIToggle.current.name) {
                case "appear":
                    subTitleLb.text = Localization.Get(subTitlekey[(int)Tab.Appear]);
                    // Reparenting the focus marker under the active toggle and zeroing its local
                    // position places it on that tab. MarkParentAsChanged lets the NGUI widgets
                    // beneath find their new parent panel.
                    tabFocus.parent = toggles[(int)Tab.Appear].transform;
                    tabFocus.localPosition = Vector3.zero;
                    NGUITools.MarkParentAsChanged(toggles[(int)Tab.Appear].gameObject);
                    break;
                case "end":
                    subTitleLb.text = Localization.Get(subTitlekey[(int)Tab.End]);
                    tabFocus.parent = toggles[(int)Tab.End].transform;
                    tabFocus.localPosition = Vector3.zero;
                    NGUITools.MarkParentAsChanged(toggles[(int)Tab.End].gameObject);
                    break;
            }
        }
    }

    /// <summary>
    /// Public static reward amounts; nothing in this class reads them.
    /// </summary>
    public static uint FinderReward = 5;
    public static uint TryerReward = 5;
    public static uint MaxDealerReward = 10;
    public void OnAppearRefreshBtn() {
        // The reply arrives in OnAppearList as the JSON body plus a return code.
        SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 9200, 9226, OnAppearList, true, true, PopupType.YES_NO);
    }
    void OnAppearList(string json, int ret) {
        // Code 1 replaces the list with freshly parsed data and plays the tween. Code 2 empties
        // the existing list and redraws without a tween. Any other code leaves the list untouched.
        if (ret == 1) {
            appearBossList = JsonUtility.FromJson<BossBattleInfoList>(json);
            appearBoss.RefreshAppearList();
            appearBoss.SetTween();
        } else if(ret == 2){
            if(appearBossList.boss_list != null)
                appearBossList.boss_list.Clear();
            appearBoss.RefreshAppearList();
        }
    }

    public void OnEndRefreshBtn() {
        SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 9200, 9227, OnEndList, true, true, PopupType.YES_NO);
    }
    /// <summary>
    /// Same handling as OnAppearList, but for endBossList and the catchBoss view.
    /// </summary>
    void OnEndList(string json, int ret) {
        if (ret == 1) {
            endBossList = JsonUtility.FromJson<BossBattleInfoList>(json);
            catchBoss.RefreshEndList();
            catchBoss.SetTween();
        } else if (ret == 2) {
            if(endBossList.boss_list != null)
                endBossList.boss_list.Clear();
            catchBoss.RefreshEndList();
        }
    }

    public void OnEndAllGetBtn() {
        // With no finished bosses, shows a "noreward" OK popup and sends nothing.
        if (endBossList.Count == 0) {
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("noreward"), 
                PopupType.OK, SortID.GOLD, 0, null);
            return;
        }
        // OnAllGet is registered as the queue's completion callback before anything is enqueued.
        // Each bossIDX gets its own request routed to OnReward, and SendQueue runs only after
        // every request is queued.
        SingletonMonoBehaviour<NetworkManager>.Instance.InitQueue(OnAllGet);
        for (int i = 0; i < endBossList.Count; i++) {
            SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(GameManager.GameIP, 9200, 9228, OnReward, 
                new Dictionary<string, object>()
                    {
                        {"bossIDX",endBossList[i].bossIDX }
                    }, true, false, 1, 2);
        }
        SingletonMonoBehaviour<NetworkManager>.Instance.SendQueue();
    }

    void OnReward(string json, int ret) {
        if (ret == 1) {
            var root = MUtil.GetDictionaryByJson(json);
            // sum_amount replaces the stored guild coin total rather than adding to it; amount is
            // used only for the toast.
            Singleton<UserData>.Instance.GuildCoin = MUtil.SafeGetValue<uint>(root, "sum_amount");
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(SortID.GUILD_COIN, 0, 
                MUtil.SafeGetValue<uint>(root, "amount"));                        
        }
    }

    void OnAllGet() {
        // Refetching the finished list after all claims lets the view show what the server now
        // holds.
        OnEndRefreshBtn();
    }
}
