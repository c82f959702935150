/*
 * Keeps one persistent UI controller that owns the current scene's UI root, rebuilds that root on
 * each scene transition, tracks a static stack of IStackable screens, runs a full-screen fade, and
 * opens named screens on request. Awake marks the object DontDestroyOnLoad and starts the entry
 * transition; LoadScene clears the stack and old root, then the ChangeScene coroutine records
 * sceneState and builds the new root. OpenStackableUI maps a name to a case; many cases first send
 * network requests whose callbacks call SetFadeForLoad with a coroutine that adds the prefab while
 * the screen is black. stackuivalue1 carries the caller's argument from the request to that later
 * coroutine, so a newer call overwrites it. Update sends Escape to an exit popup, a tutorial or
 * the top of the stack, and ignores it during fades.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;
using JsonFx.Json;
using System.Linq;

/**
 *  UI와 관련된 전역적인 처리를 하는 클래스
 *  주요 기능
 *  1. UIRoot 를 담고 있다
 *  2. UI 전체 라이프 사이클 관리
 *  3. UI 전환 (push / pop)
 *  4. Stack UI 관리
 *  5. 씬로딩
 *  6. 화면 밝기 전환
 *  7. 전역 값들
 **/
public class UIManager : SingletonMonoBehaviour <UIManager>
{
	/// <summary>
	/// Root of the current scene's UI. ChangeScene sets it, and the next LoadScene destroys it,
	/// taking every screen parented under it along.
	/// </summary>
	[System.NonSerialized]
	public GameObject currentUIRoot = null;
	/// <summary>
	/// Spinner shown while simpleLoadCount is above zero; OpenLoad and EndLoad toggle it.
	/// </summary>
	public GameObject simpleLoad;
	public GameObject loadImg;
	/// <summary>
	/// Full-screen widget whose alpha the fade coroutines ramp from 0 to 1 and back; it is inactive
	/// outside a fade.
	/// </summary>
	public UIWidget fader;
	/// <summary>
	/// Seconds for each half of a fade. SetFadeForLoad always uses it, and SetFade uses it when its
	/// time argument is 0.
	/// </summary>
	public float fadeTime;	
	
	/// <summary>
	/// Loading-screen instance while a transition with showloading runs. Update ignores Escape
	/// while it is set, and ChangeScene clears it at the end.
	/// </summary>
	private GameObject loading;
	/// <summary>
	/// Holds value1 from the last OpenStackableUI call; later coroutines parse it as a tab name or
	/// an int. OnAttInfo replaces it with server JSON before OpenGuildAttUI reads it.
	/// </summary>
	private string stackuivalue1 = null;

	//소켓
	public SocketIO.SocketIOComponent chatsocket;
	//전역 색상 값
	public Color rareColor;
	public Color bigColor;
	public Color normalColor;
	public Color disableColor;
	public Color blockColor;

	/// <summary>
	/// Values are Unity layer indices; 3, 6 and 7 have no member here.
	/// </summary>
	public enum MyLayer
	{
		Default,//default
		TransparentFX,
		IgnoreRaycast,//ignore raycast
		Water = 4,
		UI=5,
		FishingResult = 8,
		UI1 = 9,
		UI2 = 10,
		FishTank = 11,
		Popup = 12,
		FishDetail = 13,
		UI3=14
	};

	/// <summary>
	/// Each value names a transition, not a scene; ChangeScene switches on it, and onEntry, onLobby
	/// and onBattle group the values by destination.
	/// </summary>
	public enum SceneState
	{
		TO_ENTRY,
		ENTRY_TO_LOBBY,
		LOBBY_TO_BATTLE,
		BATTLE_TO_LOBBY,		
		LOBBY_TO_ENTRY,
		BATTLE_TO_BATTLE,
		BATTLE_TO_ENTRY
	};


	/// <summary>
	/// True for every transition that ends at entry; Update uses it to show the exit prompt instead
	/// of a back action.
	/// </summary>
	public bool onEntry
	{
		get
		{
			return sceneState == SceneState.TO_ENTRY || sceneState == SceneState.LOBBY_TO_ENTRY || sceneState == SceneState.BATTLE_TO_ENTRY;
		}
	}

	public bool onLobby
	{
		get
		{
			return sceneState == SceneState.BATTLE_TO_LOBBY || sceneState == SceneState.ENTRY_TO_LOBBY;
		}
	}

	public bool onBattle
	{
		get
		{
			return sceneState == SceneState.LOBBY_TO_BATTLE || sceneState == SceneState.BATTLE_TO_BATTLE;
		}
	}

	/// <summary>
	/// Palettes for the game's screens to read.
	/// </summary>
	public Color[] licenseTopColors;
	public Color[] licenseBtColors;
	public Color[] licenseColor;
	public Color rodNormalBg;
	public Color rodEquipBg;
	public Color rodMaxBg;
	public Color optionCountColor;
	public Color optionundoColor;
	/// <summary>
	/// Static stack shared by every caller; its top receives Escape through Back. PushStackable and
	/// PopStackable call OnBottom and OnTop so a screen learns when it is covered or shown again.
	/// </summary>
	private static Stack<IStackable> stacks = new Stack<IStackable>();

	/// <summary>
	/// Set at the start of ChangeScene before any waiting, so the on* properties already report the
	/// destination while the new scene loads.
	/// </summary>
	private SceneState sceneState{ get; set; }

	/// <summary>
	/// Readable only here; the fade coroutines set it for the length of a fade, and Update returns
	/// early while it is true.
	/// </summary>
	public bool keyBlock { private get; set; }
	public GameObject touchBlocker;

	/// <summary>
	/// Count of open OpenLoad calls not yet matched by EndLoad.
	/// </summary>
	private static int simpleLoadCount = 0;

	/// <summary>
	/// Has no field of its own: it reads and writes touchBlocker's active state, and while true it
	/// also blocks Escape in Update.
	/// </summary>
	public bool touchBlock
	{
		get
		{
			return touchBlocker.activeSelf;
		}
		set
		{
			touchBlocker.SetActive(value);
		}
	}

	public static int StackCount
	{
		get
		{
			return stacks.Count;
		}
	}

	/// <summary>
	/// Stack.Peek throws InvalidOperationException when the stack is empty.
	/// </summary>
	public static IStackable PeekStackable()
	{
		return stacks.Peek();
	}

	/// <summary>
	/// The old top is told it is covered, with the fullscreen flag, before the new entry is pushed
	/// and told it is on top.
	/// </summary>
	public static void PushStackable(IStackable stack, bool fullscreen=true)
	{
		if (stacks.Count>0)
		{
			stacks.Peek().OnBottom(fullscreen);
		}

		stacks.Push(stack);
		stack.OnTop();
	}

	/// <summary>
	/// Stores the target and unwinds the stack at the fully black point of a fade; onFadeEnd runs
	/// after the fade-out. If a fade is already running, StartFadeIn exits at once and neither step
	/// runs.
	/// </summary>
	public static void PopStackableTo(IStackable target, Action onFadeEnd=null)
	{
		popTarget = target;
		SingletonMonoBehaviour<UIManager>.Instance.SetFade(PopStackableTo, onFadeEnd);
	}

	/// <summary>
	/// Static handoff from the public overload to the fade callback; a second call before the
	/// screen goes black replaces the target.
	/// </summary>
	private static IStackable popTarget;

	/// <summary>
	/// Does nothing if the target is not in the stack. Otherwise it closes the top entry until the
	/// target is on top, and the target itself stays. The loop never pops, so each close call has
	/// to remove the top entry for the loop to advance.
	/// </summary>
	private static void PopStackableTo()
	{
		if (stacks.Contains(popTarget))
		{
			while (!stacks.Peek().Equals(popTarget))
			{
				IStackable target = stacks.Peek();
				// StackableUI is checked first, then DisappearPopupUI; any other entry gets a
				// plain Back.
				if (target is StackableUI)
				{
					(target as StackableUI).BackCauseOpen();
				}
				else if (target is DisappearPopupUI)
				{
					(target as DisappearPopupUI).OnDisappearEnd();	
				}
				else
				{
					target.Back();
				}

				// Stops before Peek would throw on an empty stack.
				if (stacks.Count == 0)
					break;
			}
		}
	}

	/// <summary>
	/// Removes the top without calling anything on it, then tells the entry now on top that it is
	/// shown. Pop throws on an empty stack.
	/// </summary>
	public static void PopStackable()
	{
		stacks.Pop();
		if (stacks.Count>0)
		{
			stacks.Peek().OnTop();
		}
	}

	/// <summary>
	/// Shared by both fade coroutines so only one fade runs at a time.
	/// </summary>
	bool fading;


	protected override void Awake()
	{		
		base.Awake();

		Application.targetFrameRate = 60;

		// Lobby and battle roots are added under this object, so they survive the Battle scene
		// load together with the manager.
		DontDestroyOnLoad(gameObject);
		// NeverSleep keeps the display on when the ConfigUI.ScreenLock option is set; otherwise
		// the system timeout applies.
		Screen.sleepTimeout = ConfigUI.ScreenLock ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
		//여기에서 entry 씬 로딩
		LoadScene(SceneState.TO_ENTRY,false);
	}

	/// <summary>
	/// Tears down synchronously, then builds the next scene in a coroutine, so the new root does
	/// not exist yet when this returns.
	/// </summary>
	public void LoadScene(SceneState where,bool showloading = true)
	{ 
		if(currentUIRoot) Destroy(currentUIRoot);
		//팝업 및 스택 UI들을 모두 비우기
		if(stacks.Count>1)
		{
			IEnumerator<IStackable> iterator = stacks.GetEnumerator();			
			while (iterator.MoveNext()) {
				if(iterator.Current is StackableUI)
					NGUITools.Destroy((iterator.Current as StackableUI).cachedGameObject);
				else if(iterator.Current is PopupUI)
					NGUITools.Destroy((iterator.Current as PopupUI).cachedGameObject);
			}			
		}

		// Both typed stacks and the shared stack are emptied so the next scene starts with no
		// screens recorded.
		Stackable<StackableUI>.ClearStack();
		Stackable<PopupUI>.ClearStack();
		stacks.Clear();

		StartCoroutine(ChangeScene(where,showloading));
	}

	/// <summary>
	/// Fetches the Loading prefab from the uiprefab bundle, adds it under PopupManager's object,
	/// and initialises it.
	/// </summary>
	IEnumerator LoadLoading()
	{	
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","Loading");
		yield return ar;
		GameObject prefab = ar.asset as GameObject;
		loading =  NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		loading.GetComponent<Loading>().Init();
	}
	/// <summary>
	/// Records the destination, optionally shows the loading screen and waits until it reports
	/// ready, builds the new root for the transition, hides the loading screen, then frees memory.
	/// </summary>
	IEnumerator ChangeScene(SceneState where,bool showloading)
	{
		sceneState = where;
		if(showloading)
		{
			yield return StartCoroutine(LoadLoading());
			// Polls once per frame until Loading sets checkLoad; nothing is built before that.
			while(!loading.GetComponent<Loading>().checkLoad)
			{
				yield return null;
			}
		}
		GameObject prefab=null;

		switch(where)
		{
		case SceneState.TO_ENTRY:			
			// First entry after Awake; this path skips the chat disconnect and TopUserInfo
			// teardown that the other entry transitions do.
			currentUIRoot = Main.Create(true);
			
			break;
		case SceneState.LOBBY_TO_ENTRY:
			SingletonMonoBehaviour<Chat>.Instance.Disconnect();
			NGUITools.Destroy(SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject);
			currentUIRoot = Main.Create(false, false);

			break;

		case SceneState.ENTRY_TO_LOBBY:
			// Adds TopUserInfo inactive, then the lobby root. MainMenuUI becomes
			// StackableUI.mainUI, and IAP starts only after the lobby exists.
			MainMenuUI.nextPage = MainMenuUI.Page.SINGLE;
			SingletonMonoBehaviour<Chat>.Instance.SetURL();
			AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","TopUserInfo");
			yield return ar;
			prefab = ar.asset as GameObject;
			GameObject go1 = NGUITools.AddChild(cachedGameObject, prefab);
			go1.SetActive(false);

			ar = AssetManager.LoadPrefabAsync("uiprefab","LobbyUI");
			yield return ar;
			prefab = ar.asset as GameObject;
			currentUIRoot =  NGUITools.AddChild(cachedGameObject, prefab);
			// Passing true makes the search include inactive children.
			MainMenuUI mm = currentUIRoot.GetComponentInChildren<MainMenuUI>(true);
			mm.Init();
			StackableUI.mainUI = mm;

			SingletonMonoBehaviour<IAPManager>.Instance.Init();

			break;
		case SceneState.LOBBY_TO_BATTLE:
			// A single-mode scene load replaces the loaded scenes; this object survives through
			// DontDestroyOnLoad. isDone is polled once per frame.
			AsyncOperation ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Battle");
			while (true)
			{	
				if (ao.isDone) break;
				
				yield return null;
			}
			AssetBundleRequest a = AssetManager.LoadPrefabAsync("uiprefab","BattleUI");
			yield return a;
			GameObject gameObj = a.asset as GameObject;
			currentUIRoot = NGUITools.AddChild(cachedGameObject, gameObj);
			// CastingReadyUI becomes the main screen of the battle and is opened at once.
			StackableUI.mainUI = currentUIRoot.GetComponentInChildren<CastingReadyUI>(true);
			StackableUI.mainUI.Open();
			break;
		case SceneState.BATTLE_TO_LOBBY:
			// Returns to the lobby without loading a scene: the lobby root is built first, and the
			// battle map object is destroyed only afterwards.
			SingletonMonoBehaviour<BattleMap>.Instance.mapSetter.StopAllEnv();

			{
				// The inner block keeps these locals apart from the names the other cases declare.
				GameObject tmpPrefab = null;

				AssetBundleRequest _a = AssetManager.LoadPrefabAsync("uiprefab", "LobbyUI");
				yield return _a;
				tmpPrefab = _a.asset as GameObject;

				currentUIRoot = NGUITools.AddChild(cachedGameObject, tmpPrefab);
			}			

			MainMenuUI _mm = currentUIRoot.GetComponentInChildren<MainMenuUI>(true);
			_mm.Init();
			StackableUI.mainUI = _mm;
			Destroy(SingletonMonoBehaviour<BattleMap>.Instance.cachedGameObject);

			break;

		case SceneState.BATTLE_TO_BATTLE:
			// Reuses ao, a and gameObj declared in the LOBBY_TO_BATTLE section, since switch
			// sections share one scope. The old map is destroyed before the scene reloads.
			SingletonMonoBehaviour<BattleMap>.Instance.mapSetter.StopAllEnv();
			Destroy(SingletonMonoBehaviour<BattleMap>.Instance.cachedGameObject);
			ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Battle");
			while (true)
			{	
				if (ao.isDone) break;
				
				yield return null;
			}
			a = AssetManager.LoadPrefabAsync("uiprefab","BattleUI");
			yield return a;
			gameObj = a.asset as GameObject;
			currentUIRoot = NGUITools.AddChild(cachedGameObject, gameObj);
			StackableUI.mainUI = currentUIRoot.GetComponentInChildren<CastingReadyUI>(true);
			StackableUI.mainUI.Open();

			break;
			
		case SceneState.BATTLE_TO_ENTRY:
			// Clears the battle map and the top bar before Main.Create builds the entry root.
			SingletonMonoBehaviour<BattleMap>.Instance.mapSetter.StopAllEnv();
			Destroy(SingletonMonoBehaviour<BattleMap>.Instance.cachedGameObject);
			NGUITools.Destroy(SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject);
			currentUIRoot = Main.Create(false, false);

			break;

		}

		// 씬로딩과 로딩창 없애기(페이드아웃)는 타이밍이 맞아야 하기 때문에 
		if (showloading)
		{
			// Resets the flag after the new root is built, and nulling loading lets Update handle
			// Escape again.
			loading.GetComponent<Loading>().checkLoad = false;
			loading = null;
		}

		
		// 메모리 정리
		UIDrawCall.ReleaseInactive();
		// Runs after the old root is gone so its assets can be released; GC.Collect then forces a
		// managed collection.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Calls nest: two OpenLoad calls need two EndLoad calls, giving count 2, then 1 with the
	/// spinner still shown, then 0 with it hidden.
	/// </summary>
	public void OpenLoad()
	{
		++simpleLoadCount;
		simpleLoad.SetActive(true);
	}

	public void EndLoad()
	{
		// An EndLoad with no matching OpenLoad is ignored, so the count never goes below zero.
		if (simpleLoadCount == 0)
			return;
		
		--simpleLoadCount;
		if (simpleLoadCount <= 0)
		{
			simpleLoadCount = 0;
			simpleLoad.SetActive(false);
		}
	}

	public void OpenStackableUI(StackableUIParam param)
	{
		OpenStackableUI(param.uiName, param.value1, param.value2);
	}

	/// <summary>
	/// The spinner covers only the bundle fetch; the popup goes under PopupManager's object rather
	/// than currentUIRoot.
	/// </summary>
	private IEnumerator OpenOptionInfoPopup()
	{
		OpenLoad();
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","OptionChangeInfoPopup");
		yield return ar;
		GameObject prefab = ar.asset as GameObject;
		EndLoad();
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		go.GetComponent<DisappearPopupUI>().Open();
	}

	/// <summary>
	/// Static name-to-case map, built on first use. Keys are case-sensitive and mixed ("Inven"
	/// beside "questui"), so callers must match exactly; an unknown name does nothing.
	/// </summary>
	private	static Dictionary<string, int> stackuiIndex = null;
	public void OpenStackableUI(string uiName, string value1 = null, string value2 = null)
	{
		// Stored before the null check, so even a call with a null name replaces the previous
		// value.
		stackuivalue1 = value1;

		if (uiName == null)
			return;

		if (stackuiIndex == null)
		{
			stackuiIndex = new Dictionary<string, int>(23);
			stackuiIndex.Add("optioninfopopup", 0);
			stackuiIndex.Add("Inven", 1);
			stackuiIndex.Add("Shop", 2);
			stackuiIndex.Add("Aquarium", 3);
			stackuiIndex.Add("Contest", 4);
			stackuiIndex.Add("UserInfo", 5);
			stackuiIndex.Add("Mailbox", 6);
			stackuiIndex.Add("GotchaUI", 7);
			stackuiIndex.Add("questui", 8);
			stackuiIndex.Add("collectui", 9);
			stackuiIndex.Add("configui", 10);
			stackuiIndex.Add("mapselectui", 11);
			stackuiIndex.Add("guildsearchui", 12);
			stackuiIndex.Add("guildmakeui", 13);
			stackuiIndex.Add("guildmanagerui", 14);
			stackuiIndex.Add("guildinviteboxui", 15);
			stackuiIndex.Add("guildconfirmui", 16);
			stackuiIndex.Add("guildupgradeui", 17);
			stackuiIndex.Add("guildmapselectui", 18);
			stackuiIndex.Add("bossui", 19);
			stackuiIndex.Add("guildattui", 20);
			stackuiIndex.Add("guildgotchaui", 21);
			stackuiIndex.Add("guildbattle", 22);

		}

		int value;
		if (stackuiIndex.TryGetValue(uiName, out value))
		{
			switch(value)
			{
				//option 변경
				case 0: 
					StartCoroutine(OpenOptionInfoPopup());
					break;
				case 1:	//인벤토리
					// value1 must be a ShopUI.Tab member name; Enum.Parse throws on null or an
					// unknown name. On the loading path the parse happens inside OpenInvenAsync.
					if (InventoryUI.Instance)
					{
						ShopUI.Tab tab = (ShopUI.Tab)System.Enum.Parse(typeof(ShopUI.Tab), stackuivalue1);
						InventoryUI.Instance.Open(tab);
						InventoryUI.Instance.tabs[tab.InvenIndex()].value = true;
					}
					else
						SetFadeForLoad(OpenInvenAsync());
					break;
				case 2:	//샵
				{
					// Unlike the inventory case, the parse runs before the instance check, so a
					// bad value1 throws on both paths.
					ShopUI.Tab tab = (ShopUI.Tab)System.Enum.Parse(typeof(ShopUI.Tab), stackuivalue1);
					if (SingletonMonoBehaviour<ShopUI>.Instance)
					{
						SingletonMonoBehaviour<ShopUI>.Instance.Open(tab);
						SingletonMonoBehaviour<ShopUI>.Instance.tabs[tab.ShopIndex()].value = true;
					}
					else
						SetFadeForLoad(OpenShopAsync());
				}
					break;
				case 3: //수족관
				{
					// Multicast delegate: Aquarium.SetServerAqua runs first and OnAquaInfo second,
					// so the data is stored before the screen opens.
					System.Action<string, int> callback = Aquarium.SetServerAqua;
					callback += OnAquaInfo;
					NetworkManager.Instance.SendOnlyHeader(GameManager.GameIP,11004, 1400, callback);
				}
					break;
				case 4: //콘테스트
				{
					// Queues three requests whose completion runs OnContestInfoEnd; value1 is
					// later parsed as an int for ContestUI.
					NetworkManager.Instance.InitQueue(OnContestInfoEnd);
					var data = new Dictionary<string, object>();
					data.Add("type", 1);

					NetworkManager.Instance.Enqueue(GameManager.GameIP, 9300, 9300, Singleton<Contest>.Instance.SetContestList, data, true, false, new int[] {1, 2});
					data = new Dictionary<string, object>();
					data.Add("type", 2);
					NetworkManager.Instance.Enqueue(GameManager.GameIP, 9300, 9300, Singleton<Contest>.Instance.SetResultList, data, true, false, new int[] {1, 2});
					NetworkManager.Instance.Enqueue(GameManager.GameIP, 9300, 9303, Singleton<Contest>.Instance.SetRewardList, null, true, false, null);
					NetworkManager.Instance.SendQueue();
					break;
				}
				case 5: //유저 인포
					// The user info screen opens with no request first.
					SetFadeForLoad(OpenUserInfoAsync());
					break;
				case 6:	//메일
				{
					System.Action<string, int> callback = MailUI.OnMailList;
					callback += OnMailList;
					NetworkManager.Instance.SendOnlyHeader(GameManager.GameIP, 11006,1600, callback);
				}
					break;
				case 7:	//가챠
				{
					System.Action<string, int> callback = Shop.OnGotchaShopSync;
					callback += OnGotchaShopInfo;
					NetworkManager.Instance.SendOnlyHeader(GameManager.GameIP, 11007, 1710, callback);
				}
					break;
				case 8:	//퀘스트
				{
					System.Action<string, int> callback = Singleton<Quest>.Instance.SetQuestInfo;
					callback += OnQuestInfo;
					NetworkManager.Instance.SendOnlyHeader(GameManager.GameIP, 11005, 1501, callback);
				}
					break;
				case 9:	//도감
				{
					System.Action<string, int> callback = Singleton<Collect>.Instance.SetFishBookList;
					callback += OnCollect;
					NetworkManager.Instance.SendOnlyHeader(GameManager.GameIP, 11003, 1320, callback);
				}
					break;
				case 10:	
					SetFadeForLoad(OpenConfigAsyn());
					break;
				case 11:	//지역선택
					SetFadeForLoad(OpenMapSelectAsync());
					break;
				case 12:	//길드검색
					// detailType is set before the request so the search screen's detail popups
					// open in registration mode.
					GuildDetailPopup.detailType = GuildDetailPopup.GuildDetailPopupType.REGIST;
					NetworkManager.Instance.SendRecommendGuild("0", OnRecommend);
					break;
				case 13:	//길드만들기
					// Below the required level, a popup shows the level and the method returns
					// without fading.
					if (Singleton<UserData>.Instance.Level < Guild.GuildContentOpenLv)
					{
						SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, string.Format(Localization.Get("guildopenlvwarn"), Guild.GuildContentOpenLv), PopupType.OK, SortID.GOLD, 0u, null, null);
						return;
					}
					SetFadeForLoad(OpenGuildMakeAsync());
					break;
				case 14: // 길드관리

					{
				    	// Queues setup info, member list and confirm list; the first two send the
				    	// user's guild name. OnGuildInfoEnd then opens the manager on the tab
				    	// named by value1.
				    	NetworkManager.Instance.InitQueue(OnGuildInfoEnd);

				    	var data1 = new Dictionary<string, object>();
				    	data1.Add("guildName", Singleton<UserData>.Instance.GuildName);
				    	var data11 = data1;

				    	NetworkManager.Instance.Enqueue(GameManager.GameIP, 9200, 9202, OnGuildSetupInfo, data11, true);
				        
				    	data1 = new Dictionary<string, object>();
				    	data1.Add("guildName", Singleton<UserData>.Instance.GuildName);
				    	var data111 = data1;
				        NetworkManager.Instance.Enqueue(GameManager.GameIP, 9200, 9203, GuildMemberConfig.OnGuildMember, data111, true);
				        NetworkManager.Instance.Enqueue(GameManager.GameIP, 9200, 9216, OnGuildConfirmList, null,	true, false, new []{1, 2});
				        
				    	NetworkManager.Instance.SendQueue();
				    }
				    
					break;
				case 15:	//초대함
					GuildDetailPopup.detailType = GuildDetailPopup.GuildDetailPopupType.INVITE;
					NetworkManager.Instance.SendOnlyHeader(GameManager.GameIP, 9200, 9206, OnInviteBox);
					break;
				case 16:	//결재함
					NetworkManager.Instance.SendOnlyHeader(GameManager.GameIP, 9200, 9204, OnGuildConfirmInfo);
					break;
				case 17:	//길드업그레이드
					{
					    // Only the setup info is fetched; OnGuildUpgradeInfo opens the screen on
					    // the tab named by value1.
					    NetworkManager.Instance.InitQueue(OnGuildUpgradeInfo);
					    
					    var data1 = new Dictionary<string, object>();
					    data1.Add("guildName", Singleton<UserData>.Instance.GuildName);
					    var data11 = data1;

						NetworkManager.Instance.Enqueue(GameManager.GameIP, 9200, 9202, OnGuildSetupInfo, data11, true);
						NetworkManager.Instance.SendQueue();
					}
					break;
				case 18:	//길드 알
					{
						// Same setup request as the upgrade case; OpenGuildMapSelectAsync parses
						// value1 as an int.
						NetworkManager.Instance.InitQueue(OnGuildMapInfo);

						var data1 = new Dictionary<string, object>();
						data1.Add("guildName", Singleton<UserData>.Instance.GuildName);
						var data11 = data1;

						NetworkManager.Instance.Enqueue(GameManager.GameIP, 9200, 9202, OnGuildSetupInfo, data11, true);
						NetworkManager.Instance.SendQueue();
					}
					break;
				case 19: //보스
					// Both boss lists are stored on BossUI before OnEndBossInfo opens it on the
					// tab named by value1.
					NetworkManager.Instance.InitQueue(OnEndBossInfo);
					NetworkManager.Instance.Enqueue(GameManager.GameIP, 9200, 9226, OnAppearBossList, null, true, false, new []{1, 2});
					NetworkManager.Instance.Enqueue(GameManager.GameIP, 9200, 9227, OnEndBossList, null, true, false, new []{1, 2});
					NetworkManager.Instance.SendQueue();
					break;
				case 20: //길드 전쟁
					// OnAttInfo replaces stackuivalue1 with the reply JSON, so GuildAttUI receives
					// server data; on a reply of 2 the caller's value1 stays.
					NetworkManager.Instance.InitQueue(OnEndAttInfo);
					NetworkManager.Instance.Enqueue(GameManager.GameIP, 11001, 1106, Singleton<UserData>.Instance.OnEnergySync, null);
					NetworkManager.Instance.Enqueue(GameManager.GameIP, 9200, 9231, OnAttInfo, null, true);
					NetworkManager.Instance.SendQueue();
					break;
				case 21:	//길드 가챠
					NetworkManager.Instance.SendOnlyHeader(GameManager.GameIP, 9200, 9236, OnGuildGotchaInfo);
					break;
				case 22: //길드 배틀
					// This entry opens nothing and shows a toast only.
					SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("serviceready"));
					break;
			}
		}
		
	}

	/// <summary>
	/// Only a result of 1 opens the screen; any other value leaves it closed without a message.
	/// </summary>
	void OnGotchaShopInfo(string json, int ret)
	{
		if (ret == 1)
		{
			SetFadeForLoad(OpenGotchaAsync());
		}
	}

	void OnQuestInfo(string json, int ret)
	{
		if (ret == 1)
		{
			SetFadeForLoad(OpenQuestAsync());
		}
	}

	/// <summary>
	/// 1 opens the screen with the reply JSON, 2 shows a warning popup, and other values do
	/// nothing.
	/// </summary>
	void OnGuildGotchaInfo(string json, int ret)
	{
		if (ret == 1)
		{
		    SetFadeForLoad(OpenGuildGotchaAsync(json));
		}
		else if (ret == 2)
		{
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("guildgotchawarn3"), PopupType.OK, SortID.GOLD, 0u, null, null);
		}
	}
	
	IEnumerator OpenGuildGotchaAsync(string json)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","GuildGotchaUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		var go = NGUITools.AddChild(currentUIRoot, prefab);
		go.GetComponent<GuildGotchaUI>().Init(json);
	}

	/// <summary>
	/// Queue completion callback; it runs after every queued reply has been handled.
	/// </summary>
	void OnEndAttInfo()
	{
		SetFadeForLoad(OpenGuildAttUI());
	}

	IEnumerator OpenGuildAttUI()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","GuildAttUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		var go = NGUITools.AddChild(currentUIRoot, prefab);
		go.GetComponent<GuildAttUI>().Init(stackuivalue1);
	}

	//길드 전쟁 정보
	void OnAttInfo(string json, int ret)
	{
	    if (ret == 1)
	    {
	    	stackuivalue1 = json;
	    }
	    else if (ret == 2)
	    {
		}
	}

	void OnEndBossInfo()
	{
		SetFadeForLoad(OpenBossUIAsync());
	}

	/// <summary>
	/// The tab is parsed before the bundle fetch, so a bad value1 throws before anything loads.
	/// </summary>
	IEnumerator OpenBossUIAsync()
	{
		BossUI.Tab tab = (BossUI.Tab)System.Enum.Parse(typeof(BossUI.Tab), stackuivalue1);
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","BossUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		var go = NGUITools.AddChild(currentUIRoot, prefab);
		go.GetComponent<BossUI>().Init(tab);
	}

	// 배틀중인 보스 리스트 (상관 없이)
	void OnAppearBossList(string json, int ret)
	{
	    // On 2 the existing list object is kept and only its boss_list is cleared.
	    if (ret == 1)
	    {
	    	BossUI.appearBossList = JsonUtility.FromJson<BossBattleInfoList>(json);
	    }
	    else if (ret == 2)
	    {
	    	BossUI.appearBossList.boss_list = null;
		}
	}

	// 배틀중인 보스 리스트 (길드 일지)
	void OnEndBossList(string json, int ret)
	{
	    if (ret == 1)
	    {
	    	BossUI.endBossList = JsonUtility.FromJson<BossBattleInfoList>(json);
	    }
	    else if (ret == 2)
	    {
	    	BossUI.endBossList.boss_list = null;
		}
	}

	//길드 시설 정도
	void OnGuildMapInfo()
	{
		SetFadeForLoad(OpenGuildMapSelectAsync());
	}

	IEnumerator OpenGuildMapSelectAsync()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","GuildMapSelectUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		var go = NGUITools.AddChild(currentUIRoot, prefab);
		// value1 must parse as an int here; int.Parse throws otherwise.
		go.GetComponent<GuildMapSelectUI>().Init(int.Parse(stackuivalue1));
	}

	//길드 업그레이드 정보 & 내정보
	void OnGuildUpgradeInfo()
	{
		SetFadeForLoad(OpenGuildUpgradeAsync());
	}

	IEnumerator OpenGuildUpgradeAsync()
	{
		GuildUpgradeUI.Tab tab = (GuildUpgradeUI.Tab)System.Enum.Parse(typeof(GuildUpgradeUI.Tab), stackuivalue1);
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","GuildUpgradeUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		var go = NGUITools.AddChild(currentUIRoot, prefab);
		go.GetComponent<GuildUpgradeUI>().Init(tab);
	}

	//결재함 정보
	void OnGuildConfirmInfo(string json, int ret)
	{
		// Both 1 and 2 open the screen; ret is passed to Init so the screen handles each case.
		if (ret == 1 || ret == 2)
		{
			SetFadeForLoad(OpenGuildConfirmAsyn(json, ret));
		}
	}

	IEnumerator OpenGuildConfirmAsyn(string json, int ret)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","GuildConfirmUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		var go = NGUITools.AddChild(currentUIRoot, prefab);
		go.GetComponent<GuildConfirmUI>().Init(json, ret);
	}

	//초대
	void OnInviteBox(string json, int ret)
	{
		// On 2 the invite box still opens, with null JSON.
		if (ret == 1)
		{
			SetFadeForLoad(OpenInviteBoxAsync(json));
		}
		else if (ret == 2)
		{
			SetFadeForLoad(OpenInviteBoxAsync(null));
		}
	}

	IEnumerator OpenInviteBoxAsync(string json)
	{
			AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","GuildInviteBoxUI");
			yield return ar;
			var prefab = ar.asset as GameObject;
			var go = NGUITools.AddChild(currentUIRoot, prefab);
			go.GetComponent<GuildInviteBoxUI>().Init(json);
	}

	//결재함 리스트
	void OnGuildConfirmList(string json, int ret)
	{
      // Stored only on 1; on other results the previous list stays.
      if (ret == 1)
        GuildConfirm.confirmList = JsonUtility.FromJson<GuildConfirmList>(json);
	}

	//길드 관리
	void OnGuildInfoEnd()
	{
		SetFadeForLoad(OpenGuildManagerAsync());
	}

	/// <summary>
	/// Stored only on 1; the manager, upgrade and map cases queue this before opening their
	/// screens.
	/// </summary>
	void OnGuildSetupInfo(string json, int ret)
	{
	    if (ret == 1)
	    {
		    Singleton<Guild>.Instance.myGuildSetupInfo = JsonUtility.FromJson<GuildSetupInfoList>(json);
	    }
	}

	IEnumerator OpenGuildManagerAsync()
	{
		GuildManagerUI.Tab tab = (GuildManagerUI.Tab)System.Enum.Parse(typeof(GuildManagerUI.Tab), stackuivalue1);
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","GuildManagerUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		var go = NGUITools.AddChild(currentUIRoot, prefab);
		go.GetComponent<GuildManagerUI>().Init(null, tab);
	}

	IEnumerator OpenGuildMakeAsync()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","GuildMakeUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		var go = NGUITools.AddChild(currentUIRoot, prefab);
		go.GetComponent<GuildMakeUI>().Init();
	}

	//길드검색
	void OnRecommend(string json, int ret)
	{
		if (ret == 1 || ret == 2)
		{
			SetFadeForLoad(OpenGuildSearchAsync(json, ret));
		}
	}

	IEnumerator OpenGuildSearchAsync(string json, int ret)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","GuildSearchUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		var go = NGUITools.AddChild(currentUIRoot, prefab);
		go.GetComponent<GuildSearchUI>().Init(json, ret);
	}

	IEnumerator OpenMapSelectAsync()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","MapSelectUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		var go = NGUITools.AddChild(currentUIRoot, prefab);
		go.GetComponent<MapSelectUI>().Init();
	}

	IEnumerator OpenConfigAsyn()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","ConfigUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		// Parented under this object rather than currentUIRoot, so destroying the scene root does
		// not remove it; the collect, quest and gotcha screens follow the same pattern.
		var go = NGUITools.AddChild(cachedGameObject, prefab);
		go.GetComponent<ConfigUI>().Init();
		
	}

	void OnCollect(string json, int ret)
	{
		if (ret == 1)
		{
			SetFadeForLoad(OpenCollectAsync());
		}
	}

	IEnumerator OpenCollectAsync()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","CollectUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		var go = NGUITools.AddChild(cachedGameObject, prefab);
		go.GetComponent<CollectUI>().Init();
		
	}

	IEnumerator OpenQuestAsync()
	{
		QuestUI.Tabs tab = (QuestUI.Tabs)Enum.Parse(typeof(QuestUI.Tabs), stackuivalue1);
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","QuestUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		var go = NGUITools.AddChild(cachedGameObject, prefab);
		go.GetComponent<QuestUI>().Init(tab);
	}

	IEnumerator OpenGotchaAsync()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","GotchaUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		var go = NGUITools.AddChild(cachedGameObject, prefab);
		go.GetComponent<GotchaUI>().Init();
		
	}

	IEnumerator OpenUserInfoAsync()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","UserInfo");
		yield return ar;
		var prefab = ar.asset as GameObject;
		NGUITools.AddChild(currentUIRoot, prefab).GetComponent<UserInfo>().Open();
	}

	//콘테스트 정보
	void OnContestInfoEnd()
	{
		SetFadeForLoad(OpenContestAsync());
	}

	IEnumerator OpenContestAsync()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","ContestUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		// value1 is parsed as an int and passed to ContestUI.
		NGUITools.AddChild(currentUIRoot, prefab).GetComponent<ContestUI>().OpenContestUI(int.Parse(stackuivalue1));
	}
	
	void OnMailList(string json, int ret)
	{
		if (ret == 1)
		{
			SetFadeForLoad(OpenMailAsync());
		}
	}
	
	IEnumerator OpenMailAsync()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","MailUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		NGUITools.AddChild(currentUIRoot, prefab).GetComponent<MailUI>().Init(false);
	}

	IEnumerator OpenShopAsync()
	{
		// The tab is parsed before the fetch, so a bad value1 throws before the prefab loads.
		ShopUI.Tab tab = (ShopUI.Tab)Enum.Parse(typeof(ShopUI.Tab), stackuivalue1);
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","ShopUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		var shop = NGUITools.AddChild(currentUIRoot, prefab).GetComponent<ShopUI>();
		shop.Open(tab);
	}

	IEnumerator OpenInvenAsync()
	{
		ShopUI.Tab tab = (ShopUI.Tab)Enum.Parse(typeof(ShopUI.Tab), stackuivalue1);
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","InventoryUI");
		yield return ar;
		var prefab = ar.asset as GameObject;
		var inventory = NGUITools.AddChild(currentUIRoot, prefab).GetComponent<InventoryUI>();
		inventory.Open(tab);
	}
	
	void OnAquaInfo(string json, int ret)
	{
		if (ret == 1)
		{
			SetFadeForLoad(OpenAquaAsync());
			
		}
	}

	IEnumerator OpenAquaAsync()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","Aquarium");
		yield return ar;
		var prefab = ar.asset as GameObject;
		NGUITools.AddChild(currentUIRoot, prefab).GetComponent<Aquarium>().Init();
	}

	/// <summary>
	/// Checked in order: blocks, loading screen, entry prompt, GirlTextPopup, tutorial, then the
	/// stack top.
	/// </summary>
	void Update () 
	{	
		if (keyBlock || touchBlock) return;
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(loading) return;

			if(onEntry)
			{
				SingletonMonoBehaviour<PopupManager>.Instance.
				ShowPopup(string.Empty, Localization.Get("gameexit"), PopupType.YES_NO, SortID.GOLD, 0u, MUtil.QuitGame, null);
				return;
			}

			// A shown GirlTextPopup takes the back key before the tutorial or any stacked screen.
			if (GirlTextPopup.Instance != null)
			{
				GirlTextPopup.Instance.OnBackKey();
				return;
			}
			
			if (BaseTutorial.OnTutorial())
			{
				BaseTutorial.GetInstance<BaseTutorial>().Back();
				return;
			}

			// Peek throws if the stack is empty.
			stacks.Peek().Back();
		}
	}
#region FadeInOut

	/// <summary>
	/// Fades to black, runs the coroutine to completion, then fades back; the black screen covers
	/// the prefab load.
	/// </summary>
	public void SetFadeForLoad(IEnumerator onfadeinendasync=null)
	{
		StartCoroutine(StartFadeInAsync(onfadeinendasync));
		
	}
	/// <summary>
	/// Runs onFadeInEnd at full black and onFadeOutEnd after the fade-out; a time of 0 means
	/// fadeTime.
	/// </summary>
	public void SetFade(System.Action onFadeInEnd=null, System.Action onFadeOutEnd=null, float time=0.0f)
	{
		StartCoroutine(StartFadeIn(onFadeInEnd, onFadeOutEnd, time));
	}


	/// <summary>
	/// With ftime 0.5 and about 0.0167 s per frame, alpha rises by about 0.033 per frame and
	/// reaches 1 after about 30 frames. If a fade is already running, it ends at once and both
	/// callbacks are dropped.
	/// </summary>
	IEnumerator StartFadeIn(System.Action onFadeInEnd=null, System.Action onFadeOutEnd=null, float ftime=0.0f)
	{
		if(ftime == 0.0f)
			ftime = fadeTime;

		if (fading) yield break;

		fading = true;
		keyBlock = true;
		fader.alpha = 0.0f;
		fader.cachedGameObject.SetActive(true);
		
		float dtime = 0.0f;
		while (true)
		{
			// Alpha is taken before this frame's time is added, so the first frame shows 0.
			// Unscaled time keeps fades running while Time.timeScale is 0.
			fader.alpha = Mathf.Lerp(0.0f, 1.0f, Mathf.InverseLerp(0.0f, ftime, dtime));
			dtime += Time.unscaledDeltaTime;
			if (dtime >= ftime)
				break;
			yield return null;
		}
		
		// The loop breaks before drawing 1, so full black is set here and held for one frame
		// before the callback.
		fader.alpha = 1.0f;
		dtime = 0.0f;
		yield return null;
		
		if(onFadeInEnd != null)
		{
			// Runs synchronously; any coroutine it starts keeps running during the fade-out.
			onFadeInEnd();
		}
		
		while (true)
		{
			fader.alpha = Mathf.Lerp(1.0f, 0.0f, Mathf.InverseLerp(0, ftime, dtime));
			dtime += Time.unscaledDeltaTime;
			if (dtime >= ftime)
				break;
			yield return null;
		}
		
		fader.alpha = 0.0f;
		yield return null;

		// Deactivated only after a frame at alpha 0 has rendered.
		fader.cachedGameObject.SetActive(false);

		// fading and keyBlock are still set here, so a SetFade requested inside this callback ends
		// without running.
		if(onFadeOutEnd != null)
		{
			onFadeOutEnd();
		}

		keyBlock = false;
		fading = false;
	}


	/// <summary>
	/// If a fade is already running, the load coroutine runs with no fade of its own, so the screen
	/// still opens. The duration is always fadeTime.
	/// </summary>
	IEnumerator StartFadeInAsync(IEnumerator onFadeInEnd=null)
	{
		if (fading) 
		{
			if (onFadeInEnd != null)
			{
				yield return StartCoroutine(onFadeInEnd);
			}
			yield break;
		}
		
		fading = true;
		keyBlock = true;
		fader.alpha = 0.0f;
		fader.cachedGameObject.SetActive(true);
		
		
		
		float dtime = 0.0f;
		while (true)
		{
			fader.alpha = Mathf.Lerp(0.0f, 1.0f, Mathf.InverseLerp(0.0f, fadeTime, dtime));
			dtime += Time.unscaledDeltaTime;
			if (dtime >= fadeTime)
				break;
			yield return null;
		}
		
		fader.alpha = 1.0f;
		dtime = 0.0f;
		yield return null;
		
		if(onFadeInEnd != null)
		{
			// Waits for the load coroutine to finish, so the screen stays black for the whole
			// asset load.
			yield return StartCoroutine(onFadeInEnd);
		}
		
		while (true)
		{
			fader.alpha = Mathf.Lerp(1.0f, 0.0f, Mathf.InverseLerp(0, fadeTime, dtime));
			dtime += Time.unscaledDeltaTime;
			if (dtime >= fadeTime)
				break;
			yield return null;
		}
		
		fader.alpha = 0.0f;
		yield return null;
		
		fader.cachedGameObject.SetActive(false);
		
		keyBlock = false;
		fading = false;
	}
	
	/// <summary>
	/// Resolves the layer name to its index and applies it with the int overload.
	/// </summary>
	public static void ChangeLayers(GameObject go, string name)
	{
		int layer = LayerMask.NameToLayer(name);
		ChangeLayers(go, layer);
	}

	/// <summary>
	/// Recurses depth-first over every descendant; Transform enumeration includes inactive
	/// children.
	/// </summary>
	public static void ChangeLayers(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform t in go.transform)
			ChangeLayers(t.gameObject, layer);
	}
	
	#endregion
}
