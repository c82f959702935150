/*
 * Drives the lobby's main menu: a carousel of single, multi and guild pages, plus guild buff
 * timers, contest status, reddots, server notices and shortcut buttons. A page change is requested
 * by writing the static nextPage. Update sees that it differs from currentPage and asks
 * centerOnChild to center that page. OnCenter then commits currentPage and plays the page tweens,
 * and OnFinishedSpring opens any one-shot directUI target once the spring settles. In this class
 * Open is reached only through the contest-list reply requested in Init, while OnTop and OnBottom
 * refresh state when the menu is uncovered or covered.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainMenuUI : StackableUI {

	/// <summary>
	/// Values double as indexes into menus and pageCursor (SINGLE 0, MULTI 1, GUILD 2); NONE only
	/// marks that no page has been committed yet.
	/// </summary>
	public enum Page { NONE = -1, SINGLE, MULTI, GUILD }
	/// <summary>
	/// Targets for the one-shot jumps held in directUI and goUI; each is consumed once and reset to
	/// NONE.
	/// </summary>
	public enum Tab {NONE, MAP_SELECT, GUILD_MANAGE, GUILD_FISHERY, GUILD_BUFF, GUILD_SEARCH, BOSS, SHOP, INVEN}

	public UICenterOnChild centerOnChild;
	public Transform[] menus;
	public Color[] menusbgColor;
	public UIToggle[] pageCursor;

	public GameObject contestOpenEffect;
	public GameObject contestCloseEffect;
	public MTimer contestTimer;

	public Color remainColor;
	public Color useColor;

	public GameObject goldBuff;
	public GameObject xpBuff;

	public MTimer goldBuffRemainTimer;
	public MTimer xpBuffRemainTimer;

	public WidgetColor[] goldBuffEnabler;
	public WidgetColor[] xpBuffEnabler;

	public AudioClip bgm;
	public AudioClip pageSnd;

	public UILabel broadLb;

	public TutorialProcess pvppageTutorial;
	public TutorialProcess guildpageTutorial;

	public GameObject mapSelectEffect;

	public UIScrollView eventScrollView; // the running events, listed on the single page

	private byte vipMeritPage;
	private byte preguildEmblem = 125;

	private UIPlayTween mPlaytween;

	/// <summary>
	/// Stays NONE until OnCenter commits a requested page; Awake resets it, so a new instance
	/// re-centers on whatever nextPage holds.
	/// </summary>
	private Page currentPage = Page.NONE;
	/// <summary>
	/// End time, on the UtcTime.NowMillis scale, of the earliest-starting contest; OnContestOpen
	/// counts down to it.
	/// </summary>
	private long contestEndTime;

	/// <summary>
	/// Static, so a request outlives any one instance; its default is SINGLE, the enum's zero
	/// value.
	/// </summary>
	public static Page nextPage;
	/// <summary>
	/// Opened by OnFinishedSpring once the carousel rests on the requested page, then reset to
	/// NONE.
	/// </summary>
	public static Tab directUI = Tab.NONE;
	/// <summary>
	/// True while OnContestClose finds a contest whose start has passed and whose end has not.
	/// </summary>
	public static bool openContest = false;
	/// <summary>
	/// Consumed in OnTop; only MAP_SELECT and INVEN act, and any other value is just cleared.
	/// </summary>
	public static Tab goUI = Tab.NONE;
	/// <summary>
	/// Set on every enable so that OnCenter swallows the first centering callback that follows.
	/// </summary>
	private bool binit = false;

	/// <summary>
	/// True from the frame Update requests a center until OnCenter handles it; it separates a
	/// requested page change from a user drag.
	/// </summary>
	private bool buttonOrDrag = false;

	/// <summary>
	/// Guild membership as of OnBottom or Awake; OnTop compares it with the live value to detect
	/// joining or leaving while covered.
	/// </summary>
	private bool preguildstate;

	private static MainMenuUI instance;
	public static MainMenuUI Instance { get { return instance; } }

	/// <summary>
	/// Hooks the centering callbacks and the guild chat feed; OnDestroy removes the chat
	/// subscription only if Chat still exists.
	/// </summary>
	private void Awake()
	{
		instance = this;
		currentPage = Page.NONE;
		openContest = false;

		preguildstate = Singleton<UserData>.Instance.OnGuild;

		centerOnChild.onCenter = OnCenter;
		centerOnChild.onFinished = OnFinishedSpring;

		SingletonMonoBehaviour<Chat>.Instance.onGuildMsg += OnGuildMsg;

		playMenuPopup = menuPopup.GetComponent<UIPlayTween> ();
	}

	private void OnEnable()
	{
		binit = true;
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBg(bgm);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		instance = null;

		if (SingletonMonoBehaviour<Chat>.Instance != null)
			SingletonMonoBehaviour<Chat>.Instance.onGuildMsg -= OnGuildMsg;
	}

	/// <summary>
	/// While nextPage differs from currentPage, this flags buttonOrDrag, shows that page's tutorial
	/// popup, centers menus[(int)nextPage] and plays pageSnd. It repeats every frame until OnCenter
	/// sets currentPage, so nextPage must not be NONE here, or the index would be -1.
	/// </summary>
	private void Update()
	{
		if( nextPage != currentPage )
		{
			buttonOrDrag = true;
			if( nextPage == Page.MULTI )
			{
				TutorialPopup.Create(3);
			}
			else if(nextPage == Page.GUILD)
			{
				TutorialPopup.Create(7);
			}
			centerOnChild.CenterOn(menus[(int)nextPage]);
			SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(pageSnd);
		}
	}

	/// <summary>
	/// Open is called only from OnContestList, so the menu appears once the server answers with ret
	/// 1 or 2.
	/// </summary>
	public void Init()
	{
		SingletonMonoBehaviour<TopUserInfo>.Instance.SetPanelDepth(2);
		// Multicast order matters: Contest.SetContestList is added first, so it stores the list
		// before OnContestClose reads currentList.
		Action<string, int> onContestList = Singleton<Contest>.Instance.SetContestList;
		onContestList += OnContestList;
		SingletonMonoBehaviour<NetworkManager>.Instance.SendContestList(1, onContestList);

		// A null list also clears GameManager.ShowNotice, which keeps ShowNotice from reading
		// _noticeList.
		_noticeList = SingletonMonoBehaviour<GameManager>.Instance.GetServerNotice ();
		if (_noticeList == null)
			GameManager.ShowNotice = false;

		_noticeCount = 0;

		Singleton<GameEvent>.Instance.CreateEvents(eventScrollView.gameObject, centerOnChild.GetComponentInParent<UIScrollView>(), eventScrollView);
	}

	/// <summary>
	/// On the root menu, Back asks whether to quit, passing MUtil.QuitGame as the popup callback.
	/// </summary>
	public override void Back ()
	{
		SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("gameexit"), PopupType.YES_NO, SortID.GOLD, 0u, MUtil.QuitGame);
	}

	/// <summary>
	/// Runs when another UI covers this one; it snapshots guild membership, and the emblem when in
	/// a guild, so OnTop can tell whether membership changed meanwhile.
	/// </summary>
	public override void OnBottom (bool fullscreen)
	{
		base.OnBottom (fullscreen);

		preguildstate = Singleton<UserData>.Instance.OnGuild;

		if (preguildstate)
		{
			preguildEmblem = Singleton<Guild>.Instance.EmblemID;
		}
	}

	/// <summary>
	/// Runs when the menu is uncovered. It refreshes the lobby reddots, asks the server for new
	/// mail (answered in OnCheckNew), and updates energy, buff icons and the broadcast line. It
	/// then consumes goUI and shows at most one pending server notice.
	/// </summary>
	public override void OnTop ()
	{
		base.OnTop ();

		bool b = (Singleton<Quest>.Instance.currentMainQuestState == 1 || LobbyUI.OnDailyQuestDot);
		SingletonMonoBehaviour<LobbyUI>.Instance.questReddot.SetActive(b);
		SingletonMonoBehaviour<LobbyUI>.Instance.aquaReddot.SetActive(Aquarium.serverAqua.Reddot);
		SingletonMonoBehaviour<LobbyUI>.Instance.invenReddot.SetActive(Singleton<Inventory>.Instance.isNew);
		SingletonMonoBehaviour<LobbyUI>.Instance.gotchaReddot.SetActive(Singleton<Gotcha>.Instance.OnFreeGotcha);
		SingletonMonoBehaviour<LobbyUI>.Instance.shopReddot.SetActive(Singleton<Quest>.Instance.IsFreeSpecialRefresh);
		// Shows when a sub area opening time is set and already past; a value of 0 keeps it off.
		SingletonMonoBehaviour<LobbyUI>.Instance.mapSelectReddot.SetActive(Singleton<UserData>.Instance.openSubAreaTime != 0 && Singleton<UserData>.Instance.openSubAreaTime < UtcTime.NowMillis);
		SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 11006, 1604, OnCheckNew);
		SingletonMonoBehaviour<LobbyUI>.Instance.dailyQuestReddot.SetActive(LobbyUI.OnDailyQuestDot);
        
		SingletonMonoBehaviour<TopUserInfo>.Instance.SetEnergyInfo();
		SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(true);

		// Membership changed while covered, so the tween on menus[4] is replayed.
		if (preguildstate != Singleton<UserData>.Instance.OnGuild) 
		{
			menus [4].GetComponent<UIPlayTween>().Play (true);
		}

		SetBuffIcon();

		broadLb.text = SingletonMonoBehaviour<Chat>.Instance.LastChat;

		TutorialPopup.Create(0);

		if(goUI != Tab.NONE)
		{
			switch(goUI)
			{
				case Tab.MAP_SELECT:
					OnMapSelectBtn();
					break;
				case Tab.INVEN:
					SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI("Inven", ShopUI.Tab.INVEN_ROD.ToString());
					break;
			}

			// Cleared after one use, so later returns to the top do not reopen the target.
			goUI = Tab.NONE;
		}

		ShowNotice ();
	}

	List<ServerNoticeData> _noticeList;
	int _noticeCount;
	/// <summary>
	/// Shows at most one notice per call, resuming at _noticeCount: entries already seen today are
	/// skipped, and the first unseen one is shown and stepped past. Example: with three notices and
	/// index 0 seen today, the first call skips 0, shows 1 and leaves _noticeCount at 2; the next
	/// OnTop checks 2. When the count reaches the end, GameManager.ShowNotice is cleared.
	/// </summary>
	public void ShowNotice()
	{			
		if (GameManager.ShowNotice) 
		{				
			while(_noticeCount < _noticeList.Count)
			{
				if (checkNoticeShow (_noticeList [_noticeCount].nIndex))
				{
					ServerNoticePopup.Create (_noticeList [_noticeCount]);
					_noticeCount++;
					break;
				}
				_noticeCount++;
			}

			if (_noticeCount == _noticeList.Count)
				GameManager.ShowNotice = false;			
		}
	}

	/// <summary>
	/// Returns false only when the stored NoticeDay equals today's date string and notice_index
	/// appears in the '/'-separated value stored under today's key; for example "3/7" hides notices
	/// 3 and 7. On another day it deletes the previous day's key, and it writes neither key itself.
	/// </summary>
	bool checkNoticeShow(int notice_index)
	{		
		// DateTime.Today.ToString() follows the device culture, so stored keys match only under
		// the same culture setting.
		string today = DateTime.Today.ToString ();
		string beforeToday = PlayerPrefs.GetString ("NoticeDay", string.Empty);

		if (beforeToday.Equals (today)) {
			string strIndexs;
			if (!string.IsNullOrEmpty (strIndexs = PlayerPrefs.GetString (today, string.Empty))) 
			{
				string[] indexs = strIndexs.Split (new char[]{ '/' });
				foreach (string index in indexs) 
				{
					if (notice_index.ToString ().Equals (index)) {
						return false;
					}
				}
			}
		} else {
			if(!string.IsNullOrEmpty(beforeToday))
				PlayerPrefs.DeleteKey (beforeToday);
		}

		return true;
	}

	/// <summary>
	/// Acts only on ret 1; the mail reddot shows when the reply's checkNew byte is 1.
	/// </summary>
	public void OnCheckNew(string json, int ret)
	{
		if (ret == 1)
		{
			Dictionary<string, object> jsonData = MUtil.GetDictionaryByJson(json);
			SingletonMonoBehaviour<LobbyUI>.Instance.mailReddot.SetActive(MUtil.SafeGetValue<byte>(jsonData, "checkNew") == 1);
		}
	}

	/// <summary>
	/// Both icons hide outside a guild. For each buff (buff3 for gold, buff4 for xp), a future end
	/// time wins: the enablers light up and the timer counts down to it. Otherwise the enablers
	/// dim, and the timer either counts down the wait time if that is still ahead or hides.
	/// </summary>
	private void SetBuffIcon()
	{
		if(!Singleton<UserData>.Instance.OnGuild)
		{
			goldBuff.SetActive(false);
			xpBuff.SetActive(false);
			return;
		}

		goldBuff.SetActive(true);

		if (Singleton<Guild>.Instance.myGuildInfo.buff3EndTime > UtcTime.NowMillis)
		{
			for (int i = 0; i < goldBuffEnabler.Length; ++i)
				goldBuffEnabler[i].SetEnable(true);

			goldBuffRemainTimer.cachedGameObject.SetActive(true);
			goldBuffRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff3EndTime, OnGoldBuffExpire, Timer_Display_Type.HOUR_MIN_SEC);
		}
		else
		{
			for(int i = 0; i < goldBuffEnabler.Length; ++i)
				goldBuffEnabler[i].SetEnable(false);

			if(Singleton<Guild>.Instance.myGuildInfo.buff3WaitTime > UtcTime.NowMillis)
			{
				goldBuffRemainTimer.cachedGameObject.SetActive(true);
				goldBuffRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff3WaitTime, OnGoldBuffCoolExpire, Timer_Display_Type.HOUR_MIN_SEC);
			}
			else
			{
				goldBuffRemainTimer.cachedGameObject.SetActive(false);
			}
		}

		xpBuff.SetActive(true);

		if (Singleton<Guild>.Instance.myGuildInfo.buff4EndTime > UtcTime.NowMillis)
		{			
			for (int i = 0; i < xpBuffEnabler.Length; ++i)
				xpBuffEnabler[i].SetEnable(true);

			xpBuffRemainTimer.cachedGameObject.SetActive(true);
			xpBuffRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff4EndTime, OnXpBuffExpire, Timer_Display_Type.HOUR_MIN_SEC);
		}
		else
		{
			for (int i = 0; i < xpBuffEnabler.Length; ++i)
				xpBuffEnabler[i].SetEnable(false);

			if(Singleton<Guild>.Instance.myGuildInfo.buff4WaitTime > UtcTime.NowMillis)
			{
				xpBuffRemainTimer.cachedGameObject.SetActive(true);
				xpBuffRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff4WaitTime, OnXpBuffCoolExpire, Timer_Display_Type.HOUR_MIN_SEC);
			}
			else
			{
				xpBuffRemainTimer.cachedGameObject.SetActive(false);
			}
		}
	}

	

	/// <summary>
	/// Timer callback at buff3EndTime: it moves the gold icon into its wait phase as SetBuffIcon's
	/// else branch does, chaining to OnGoldBuffCoolExpire.
	/// </summary>
	private void OnGoldBuffExpire()
	{
		for (int i = 0; i < goldBuffEnabler.Length; ++i)
			goldBuffEnabler[i].SetEnable(false);

		if(Singleton<Guild>.Instance.myGuildInfo.buff3WaitTime > UtcTime.NowMillis)
		{
			goldBuffRemainTimer.cachedGameObject.SetActive(true);
			goldBuffRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff3WaitTime, OnGoldBuffCoolExpire, Timer_Display_Type.HOUR_MIN_SEC);
		}
		else
		{
			goldBuffRemainTimer.cachedGameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only the timer hides; the dimmed enablers stay as they are until the next SetBuffIcon.
	/// </summary>
	private void OnGoldBuffCoolExpire()
	{
		goldBuffRemainTimer.cachedGameObject.SetActive(false);
	}

	/// <summary>
	/// Same as OnGoldBuffExpire, for buff4 and the xp icon.
	/// </summary>
	private void OnXpBuffExpire()
	{
		for (int i = 0; i < xpBuffEnabler.Length; ++i)
			xpBuffEnabler[i].SetEnable(false);

		if(Singleton<Guild>.Instance.myGuildInfo.buff4WaitTime > UtcTime.NowMillis)
		{
			xpBuffRemainTimer.cachedGameObject.SetActive(true);
			xpBuffRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff4WaitTime, OnXpBuffCoolExpire, Timer_Display_Type.HOUR_MIN_SEC);
		}
		else
		{
			xpBuffRemainTimer.cachedGameObject.SetActive(false);
		}
	}

	private void OnXpBuffCoolExpire()
	{
		xpBuffRemainTimer.cachedGameObject.SetActive(false);
	}

	/// <summary>
	/// Keeps the broadcast label on the latest guild chat line between OnTop refreshes.
	/// </summary>
	private void OnGuildMsg(ChatMsg cm)
	{
		broadLb.text = cm.message;
	}

	/// <summary>
	/// Reply to the request made in Init; for any ret other than 1 or 2, this handler does not call
	/// Open.
	/// </summary>
	private void OnContestList(string json, int ret)
	{
		if( ret == 1 ) // 성공
		{
			OnContestClose();
			Open();
		}
		else if( ret == 2 ) // 데이터 없음
		{
			contestOpenEffect.SetActive(false);
			contestCloseEffect.SetActive(true);
			Open();
		}
	}

	/// <summary>
	/// Timer callback at the earliest start time: it shows the open effect and counts down to
	/// contestEndTime, after which OnContestClose re-evaluates the list.
	/// </summary>
	private void OnContestOpen()
	{
		contestOpenEffect.SetActive(true);
		contestCloseEffect.SetActive(false);
		contestTimer.StartTimer(contestEndTime, OnContestClose, Timer_Display_Type.HOUR_MIN_SEC);
	}

	/// <summary>
	/// Scans currentList for the earliest stTime and keeps that contest's endTime in
	/// contestEndTime. It stops at the first contest already running, switching to the open effect
	/// and setting openContest. If none is running and the earliest start is ahead, it schedules
	/// OnContestOpen and a client push for that time. Example: now 30, A(50..80), B(100..200) gives
	/// minTime 50 and contestEndTime 80, a timer to 50, then a countdown to 80.
	/// </summary>
	private void OnContestClose()
	{
		Contest contest = Singleton<Contest>.Instance;
		Contest.TournamentList contestList = contest.currentList;

		if( contestList.Count == 0 )
		{
			contestOpenEffect.SetActive(false);
			contestCloseEffect.SetActive(true);
			openContest = false;
		}
		else
		{
			openContest = false;
			contestOpenEffect.SetActive(false);
			contestCloseEffect.SetActive(true);
			long minTime = contest.currentList [0].stTime;
			contestEndTime = contest.currentList [0].endTime;
			for ( int i = 0; i < contest.currentList.Count; i ++ )
			{
				if( minTime > contest.currentList [i].stTime )
				{
					minTime = contest.currentList [i].stTime;
					contestEndTime = contest.currentList [i].endTime;
				}
				if( contest.currentList [i].stTime < UtcTime.NowMillis )
				{
					if( UtcTime.NowMillis < contest.currentList [i].endTime )
					{
						contestOpenEffect.SetActive(true);
						contestCloseEffect.SetActive(false);
						openContest = true;
						break;
					}
				}
			}
			// activeSelf reflects the loop: the open effect is on only if a running contest was
			// found.
			if( !contestOpenEffect.activeSelf && minTime > UtcTime.NowMillis )
			{
				contestTimer.StartTimer(minTime, OnContestOpen, Timer_Display_Type.HOUR_MIN_SEC);
				SingletonMonoBehaviour<AdbrixManager>.Instance.SetClientPush(minTime, Localization.Get("contestisstarted"), ClientPushEventIDs.CONTEST_START);
			}
		}        
	}

	/// <summary>
	/// Toggle callback that acts only for the toggle turned on, mapping its object name to
	/// nextPage. Other names leave nextPage unchanged, and Update does the centering.
	/// </summary>
	public void OnPageChanged()
	{
		if( UIToggle.current.value )
		{
			if( UIToggle.current.name.Equals("single") )
				nextPage = Page.SINGLE;
			else if( UIToggle.current.name.Equals("multi") )
				nextPage = Page.MULTI;
			else if( UIToggle.current.name.Equals("guild") )
				nextPage = Page.GUILD;
		}
	}

	/// <summary>
	/// Called by centerOnChild when a page is centered. A requested change commits currentPage,
	/// reverses the old page's tween and plays the new one, moves the cursor, hides mapSelectEffect
	/// and starts the page tutorial if not done (the guild one only for members). Otherwise the
	/// user dragged, so only the cursor follows the centered object's name, and an unknown name
	/// falls back to page 0.
	/// </summary>
	private void OnCenter(GameObject go)
	{
		if( binit )
		{
			binit = false;
			return;
		}

		if( buttonOrDrag )
		{
			buttonOrDrag = false;

			if( currentPage == nextPage )
				return;

			currentPage = nextPage;
			SetBuffIcon();

			if( mPlaytween != null )
				mPlaytween.Play(false);
			mPlaytween = go.GetComponent<UIPlayTween>();
			mPlaytween.Play(true);

			pageCursor[(int)nextPage].value = true;
			mapSelectEffect.SetActive(false);

			if( currentPage == Page.MULTI )
			{
				if( !Singleton<Tutorial>.Instance.DoneTutorial(Tutorial.TutoList.PvPTuto) )
				{
					pvppageTutorial.StartTutorial();				
				}
			}else if( currentPage == Page.GUILD && Singleton<UserData>.Instance.OnGuild )
			{
				if( !Singleton<Tutorial>.Instance.DoneTutorial( Tutorial.TutoList.GuildTuto ) )
				{
					guildpageTutorial.StartTutorial();
				}					
			}
		}
		else
		{
			int page = 0;
			if( go.name.Equals("single") )
				page = 0;
			else if( go.name.Equals("multi") )
				page = 1;
			else if( go.name.Equals("guild") )
				page = 2;
			pageCursor[page].value = true;
		}
	}

	/// <summary>
	/// Runs when the spring stops and acts only once the carousel is on the requested page, so a
	/// directUI set together with a new nextPage waits for the move. It opens the target's
	/// stackable UI and resets directUI. With NONE on the single page and base tutorial step 2 not
	/// done, it blocks touch and starts the fishing tutorial one second later.
	/// </summary>
	private void OnFinishedSpring()
	{
		if( nextPage == currentPage )
		{
			switch( directUI )
			{
                case Tab.NONE:
                    if (currentPage == Page.SINGLE && !BaseTutorial.EndBaseTutorial(2))
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.touchBlock = true;
                        // Invoke looks the method up by its name string, so renaming startTutorial
                        // breaks this call.
                        Invoke("startTutorial", 1f);
                    }
                    break;
				case Tab.GUILD_MANAGE:
					SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI("guildmanagerui", GuildManagerUI.Tab.CONFIG.ToString());
				break;
				
				case Tab.GUILD_FISHERY:
					SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI("guildmapselectui", "0");
				break;
				
				case Tab.GUILD_BUFF:
					SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI("guildupgradeui", GuildUpgradeUI.Tab.USE.ToString());
				break;

				case Tab.GUILD_SEARCH:
                        SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI("guildsearchui");
				break;

				case Tab.MAP_SELECT:
					SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI("mapselectui", "0");
				break;

				case Tab.BOSS:
					SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI("bossui", BossUI.Tab.Appear.ToString());
				break;

				case Tab.SHOP:
					SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI("Shop", ShopUI.Tab.SHOP_JEWEL.ToString());
				break;

				case Tab.INVEN:
					SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI("Inven", ShopUI.Tab.INVEN_ROD.ToString());
				break;
			}

			directUI = Tab.NONE;
		}
	}

	/// <summary>
	/// Lifts the touch block set before the delay, then opens the tutorial.
	/// </summary>
	private void startTutorial()
	{
        SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
        GoFishingTutorial.Create();
    }

    /// <summary>
    /// Shows the map-select effect only if the single page is still current when the tween ends.
    /// </summary>
    public void OnEndMapSelectTween()
	{
		if( currentPage == Page.SINGLE )
			mapSelectEffect.SetActive(true);
	}

	public void OnPvPInfoBtn()
	{
		PvPUserInfoPopup.Create(GameManager.NickName);		
	}

	public void OnPvPRankBtn()
	{
		PvpRankPopup.Create(3);		
	}

	/// <summary>
	/// Matching requires SetPvPTank; otherwise a toast is shown and nothing opens.
	/// </summary>
	public void OnPvPMatchBtn()
	{
		if( !Singleton<PvP>.Instance.SetPvPTank )
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("pvptankerror"));
			return;
		}

		PvPMatchUI.Create();
	}

    /// <summary>
    /// mode must be a GameMode name; Enum.Parse throws ArgumentException for any other string.
    /// </summary>
    public void OnFisheryinfoBtn(string mode)
	{
		FisheryInfoPopup.Create ((GameMode)System.Enum.Parse(typeof(GameMode), mode));
	}

	/// <summary>
	/// Opens map select on the page before the license number: LicenseID 3 gives openPage 2.
	/// </summary>
	public void OnMapSelectBtn()
	{
		MapSelectUI.openPage = (byte)(Singleton<UserData>.Instance.LicenseID - 1);
		SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI("mapselectui");
	}

	public void OnChatBtn()
	{
		ChatPopup.Create();
	}

	#region Menu Popup
	public GameObject menuPopup;
	UIPlayTween playMenuPopup;

	/// <summary>
	/// Hides mapSelectEffect while the popup is up, and OnFinishedMenuClose restores it; tween
	/// group 0 is played here and group 3 in OnMenuCloseBtn.
	/// </summary>
	public void OnMenuOpenBtn()
	{
        Instance.mapSelectEffect.SetActive(false);
		menuPopup.SetActive (true);
		playMenuPopup.tweenGroup = 0;
		playMenuPopup.Play (true);
	}

	public void OnMenuCloseBtn()
	{
		playMenuPopup.tweenGroup = 3;
		playMenuPopup.Play (true);
	}
	#endregion

	public void OnDailyQuestOpenBtn()
	{
		DailyQuestPopup.Create();
	}

	public void OnFinishedMenuClose()
	{		
		menuPopup.SetActive (false);
        Instance.mapSelectEffect.SetActive(true);
	}

	public void OnPvpAquaBtn()
	{
		// Fetches the server aquarium; SetServerAqua stores it and opens the popup only on ret 1.
		SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 11004, 1400, SetServerAqua, true, true);
	}

	public void SetServerAqua(string json, int ret)
	{
		if( ret == 1)
		{
			Aquarium.SetServerAqua(json, ret);
			PvPAquariumPopup.Create(3, 5, false);
		}
	}

	/// <summary>
	/// Members go to the buff screen and others to guild search. On the guild page no centering
	/// will happen, so OnFinishedSpring is called directly. Elsewhere, setting nextPage lets Update
	/// center the guild page, and OnFinishedSpring opens the target when the spring stops.
	/// </summary>
	public void OnBuffBtn()
	{
		if ( Singleton<UserData>.Instance.OnGuild )
		{
			if(currentPage == Page.GUILD)
			{
				directUI = Tab.GUILD_BUFF;
				OnFinishedSpring();
			}
			else
			{
				nextPage = Page.GUILD;
				directUI = Tab.GUILD_BUFF;	
			}
		}
		else
		{
			if(currentPage == Page.GUILD)
			{
				directUI = Tab.GUILD_SEARCH;
				OnFinishedSpring();
			}
			else
			{
				nextPage = Page.GUILD;
				directUI = Tab.GUILD_SEARCH;	
			}
		}
	}

	public void OnPartTutoBtn()
	{
		PartTutorialPopup.Create();
	}

	public void OnEventBtn()
	{
		SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("noevent"));
	}

	public void OnLevelupPackBtn()
	{
	}

	public void OnDailyPackBtn()
	{
	}

	/// <summary>
	/// Grade 0 opens the buy popup; any other grade opens the info popup.
	/// </summary>
	public void OnMembershipBtn()
	{
        if (Singleton<UserData>.Instance.MemberGrade == 0)
        {
            MembershipBuyPopup.Create();
        }
        else
        {
            MembershipInfoPopup.Create();
        }
	}

    /// <summary>
    /// Achievements open only for an authenticated Social.localUser; otherwise the tap does
    /// nothing.
    /// </summary>
    public void OnPlaygameBtn()
    {
        if (Social.localUser.authenticated == true)
        {
            Social.ShowAchievementsUI();
        }
    }
}
