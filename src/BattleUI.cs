/*
 * Drives the fishing battle screen through its phases. Awake hides the battle widgets, builds the
 * result view for the current game mode and reaches the casting state, either directly or after a
 * loading coroutine. OnWaitCast resets the UI for a new cast, OnCast either sends the cast to the
 * server or starts it locally depending on mode, and SetCast plays the cast animations.
 * OnStartBattle shows the gauges and records the start time that PlayBattleTime and OnEndBattle
 * measure against. OnFishDie, OnEndBattle and OnWaitResult wind the fight down and wait for the
 * server reply before filling the PvE, PvP or boss result, and SetResultOK returns to casting for
 * the next round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleUI : SingletonMonoBehaviour<BattleUI> 
{
	public BattleGauges battleGagues;
    public TensionGauge tensionGauge;
    public FeverGauge feverGauge;
    public SpotArea spotGenerator;
    public ReelController reelController;
    public CrazyIndicator crazyIndicator;
    public FishStateIndicator fishStateIndicator;
    public JumpIndicator jumpIndicator;
    public GameObject gaugesInfo;
    public GameObject subLights;
	public UIPlayTween castEffectPlayer;
    public UIPlayTween castGuidePlayer;
    public Transform smallGearTrans;
    public UIPlayTween playStartCount;
    public MTimer pvpTimer;
	public PvPOtherState pvpOtherState;
    public CastingReadyUI castingReady;
	public UIPlayTween focusline;
	public HookController hook;
    
    
    /// <summary>
    /// Result prefab list: Awake loads index 0 for PVE, contest and guild, and index 1 for PVP.
    /// </summary>
    public  AssetLoadInfoList results;
    public PvEResult pveResult { get; private set; }
	public PvPResult pvpResult { get; private set; }

    public UIPlayTween finalJumpFlare;
    public UIPlayTween winGetGoldPlayer;
    
    public UIPlayTween winGetXpPlayer;
    public UIPlayTween winGetFishmealPlayer;
    public FixedUILabel winGetGoldLb;
    public FixedUILabel winGetXpLb;
    public DetailBaitMatListItem winGetFishmealInfo;
    public GameObject resultBack;

    public AudioClip pveClip;
    public AudioClip pvpClip;
    public AudioClip bossClip;
    public AudioClip throwClip;
	
    public AudioClip smallFishJump;
    public AudioClip bigFishJump;
    public AudioClip smallFishJumpEnd;
    public AudioClip bigFishJumpEnd;
	public AudioClip spotDmgClip;
    public AudioClip flopClip;
    
    /// <summary>
    /// Length of the last battle in seconds, truncated to two decimals by OnEndBattle.
    /// </summary>
    public float battleTime { get; private set; }
    /// <summary>
    /// True only when the current main quest's area is the stage being played; set once in Awake
    /// for PVE.
    /// </summary>
    public bool onlicensequestMap { get; set; }
    public bool exitPvp { get; set; }
    
    /// <summary>
    /// Holds the user's level as it was read in Awake.
    /// </summary>
    public int preLv { get; set; }

    public AutoFishing autoController;
    public GameObject autoBtn;

    public WetLens wetLens;
    public UIPlayTween wetPlay;

    /// <summary>
    /// Set from Time.time in OnStartBattle; PlayBattleTime and OnEndBattle subtract it from the
    /// current time.
    /// </summary>
    float battleStartTime;

    public GameObject pauseBtn;
    public HelpPage castingReadyHelp;

    /// <summary>
    /// Seconds since OnStartBattle stored battleStartTime, or 0 while Battle.Instance.startGame is
    /// false.
    /// </summary>
    public float PlayBattleTime
    {
        get
        {
            if (Battle.Instance.startGame)
                return Time.time - battleStartTime;
            return 0;
        }
    }

    protected override void Awake()
    {
        base.Awake();

		// The result backdrop stays active from here until OnWaitCast hides it.
		resultBack.SetActive(true);
        preLv = Singleton<UserData>.Instance.Level;

		castingReady.Init();
        focusline.gameObject.SetActive(false);
        hook.gameObject.SetActive(false);

        gaugesInfo.SetActive(false);
        reelController.EnableReel(false);
        reelController.EnableReelSprite(false);
        reelController.HookEnable(false);

        autoBtn.SetActive(false);

        tensionGauge.EnableGauge(false);
        spotGenerator.SpotOn = false;
        subLights.SetActive(true);
        playStartCount.gameObject.SetActive(false);
        
        feverGauge.SetDisable();
        crazyIndicator.SetDisable();
        CastingReadyUI.openQuestInfoPopup = true;
        fishStateIndicator.EnableFishState(false);
        pvpTimer.gameObject.SetActive(false);
		pvpOtherState.cachedGameObject.SetActive(false);

        if (GameManager.gameMode == GameMode.BOSS)
        {
            BossResult.Create();
            OnWaitCast();
        }
        else if (GameManager.gameMode == GameMode.PVE)
        {
            UIManager.Instance.OpenLoad();
            // GetMainQuestData returns a nullable struct; a null result leaves onlicensequestMap
            // false.
            QuestData? data = GameManager.Instance.GetMainQuestData(Quest.Instance.currentMainQuestID);
            if (data != null)
                onlicensequestMap = data.Value.areaID == StageManager.Instance.currentStageNumber;
            else
                onlicensequestMap = false;
            
			GameObject go = results.LoadPrefab(0);
            pveResult = NGUITools.AddChild(this.cachedGameObject, go).GetComponent<PvEResult>();
            // SetLayer also applies to children, so the white-out player gets its own layer only
            // because it is set after the parent.
            NGUITools.SetLayer(pveResult.gameObject, 5);
            NGUITools.SetLayer(pveResult.whiteOutPlayer.gameObject, 12);
            // For PVE, WaitEnableEnd reaches no yield, so the loading screen closes and OnWaitCast
            // runs before StartCoroutine returns.
            StartCoroutine(WaitEnableEnd());
		}
        else if (GameManager.gameMode == GameMode.CONTEST || GameManager.gameMode == GameMode.GUILD)
        {
			GameObject go = results.LoadPrefab(0);
            pveResult = NGUITools.AddChild(this.cachedGameObject, go).GetComponent<PvEResult>();
			NGUITools.SetLayer(pveResult.gameObject, 5);
            NGUITools.SetLayer(pveResult.whiteOutPlayer.gameObject, 12);
			// Contest and guild go straight to casting without opening the loading screen.
			OnWaitCast();
        }
        else if (GameManager.gameMode == GameMode.PVP)
        {
            UIManager.Instance.OpenLoad();
            GameObject go = results.LoadPrefab(1);
			pvpResult = NGUITools.AddChild(this.cachedGameObject, go).GetComponent<PvPResult>();
			NGUITools.SetLayer(pvpResult.gameObject, 5);
            NGUITools.SetLayer(pvpResult.whiteOutPlayer.gameObject, 12);
			// The PvP result stays hidden until WaitPvPResult calls OpenResult.
			pvpResult.gameObject.SetActive(false);

			SocketIOManager sio = SocketIOManager.Instance;
			pvpOtherState.SetOtherProfile(sio.enemySocialType, sio.enemySocialIndex, sio.enemyProfileType, sio.enemyProfileID, sio.enemyNick);

            // breakInto joins a match already in progress: the timer and casting state are set at
            // once and the opponent's live and catch state are shown, skipping the start handshake
            // in WaitEnableEnd.
            if (SocketIOManager.Instance.breakInto)
            {
                SetPvpTimer();
                OnWaitCast();
                pvpOtherState.SetLive(SocketIOManager.Instance.isLive);
                pvpOtherState.SetFishCatchForce();
            }
            else
                StartCoroutine(WaitEnableEnd());
		}
        else if (GameManager.gameMode == GameMode.TUTORIAL)
        {
            // Only the first practice flag that is set creates a tutorial, checked in this order;
            // with none set, the scene simply waits to cast.
            if (HookController.OnHookPractice)
                HookTutorial.Create();

            else if (JumpIndicator.OnJumpPractice)
                JumpTutorial.Create();

            else if (CrazyIndicator.OnCrazyPractice)
                CrazyTutorial.Create();

            else if(FeverGauge.OnFeverPractice)
                BaseTutorial.CreateFeverTutorial();
            else if (SpotArea.OnSpotPractice)
                ReelTutorial.Create();
            
            OnWaitCast();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Drops the result views, then frees inactive NGUI draw calls, unloads assets no longer
        // referenced and forces a garbage collection as the battle UI is destroyed.
        if (pveResult != null)
        {
            NGUITools.Destroy(pveResult);
            pveResult = null;
        }

        if (pvpResult != null)
        {
            NGUITools.Destroy(pvpResult);
            pvpResult = null;
        }

        UIDrawCall.ReleaseInactive();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    /// <summary>
    /// Finishes the loading phase begun in Awake. PVE ends it at once. PVP waits 2 seconds, sends
    /// start_battle, polls once per frame until the opponent has entered the map, then ends
    /// loading, plays the start countdown and starts the match timer. Other modes do nothing here.
    /// </summary>
    private IEnumerator WaitEnableEnd()
    {
        if (GameManager.gameMode == GameMode.PVE)
        {
            UIManager.Instance.EndLoad();
            OnWaitCast();
        }
        else if (GameManager.gameMode == GameMode.PVP)
        {
            yield return new WaitForSeconds(2f);
            SocketIOManager.Instance.EmitOnlyHeader("start_battle");
            
            do
                yield return null;
            while (!SocketIOManager.Instance.enemyEntertheMap);

            UIManager.Instance.EndLoad();
            playStartCount.Play(true);
            SetPvpTimer();
        }
        
    }

    void SetPvpTimer()
    {
        pvpOtherState.cachedGameObject.SetActive(true);
        pvpTimer.cachedGameObject.SetActive(true);
        // Counts down to the server-given pvpEndTime, shown as minutes and seconds.
        pvpTimer.StartTimer(SocketIOManager.Instance.pvpEndTime, null, Timer_Display_Type.MIN_SEC, null, 1000f);
    }

    public void OnStartBattle()
    {
        // Random.Range with int arguments excludes the upper bound, so 0, 1 or 2 each pick one of
        // the three background tracks with equal chance, whatever the game mode.
        switch (Random.Range(0, 3))
        {
            case 0:
                SoundManager.Instance.PlayBg(pveClip);
                break;
            case 1:
                SoundManager.Instance.PlayBg(bossClip);
                break;
            case 2:
                SoundManager.Instance.PlayBg(pvpClip);
                break;
        }
		
		reelController.StartBattle();
        
        feverGauge.StartBattle();
        // The auto-fishing button is offered in every mode except PVP and TUTORIAL.
        if (GameManager.gameMode == GameMode.PVP)
		{
            pvpOtherState.cachedGameObject.SetActive(true);
            autoBtn.SetActive(false);
		}
        else if (GameManager.gameMode == GameMode.TUTORIAL)
        {
            autoBtn.SetActive(false);
        }
        else
            autoBtn.SetActive(true);

        gaugesInfo.SetActive(true);
        // Recorded before Battle.StartBattle, so PlayBattleTime counts from this point.
        battleStartTime = Time.time;
        tensionGauge.OnStartBattle();

        Battle.Instance.StartBattle();

        // Runs base tutorial steps in order: the reel tutorial until step 1 has ended, then the
        // fever tutorial until step 2 has ended.
        if (!BaseTutorial.EndBaseTutorial(1))
            ReelTutorial.Create();
        else if (!BaseTutorial.EndBaseTutorial(2))
            FeverTutorial.Create();
    }

    public void OnEndBattle()
    {
        battleTime = Time.time - battleStartTime;
        // Truncates to two decimals rather than rounding: 12.347 s becomes (int)1234.7 = 1234,
        // then 12.34.
        battleTime = (int)(battleTime * 100f) / 100f;

        gaugesInfo.SetActive(false);
        fishStateIndicator.EnableFishState(false);
        reelController.EnableReel(false);
        reelController.EnableReelSprite(false);
        autoBtn.SetActive(false);
        jumpIndicator.jumpBonusRoot.SetActive(false);
        feverGauge.SetDisable();
		pvpOtherState.cachedGameObject.SetActive(false);
        crazyIndicator.SetDisable();
        Battle.Instance.StopAllParticles();
    }

    public void OnWaitHook()
    {
        // Readies the hook and reel for a bite and hides the opponent panel while waiting.
        hook.Init();
		pvpOtherState.cachedGameObject.SetActive(false);
        reelController.EnableReel(true);
		reelController.HookEnable(true);
        Battle.Instance.waterRipple.Play();
    }

    public void OnCast()
    {
        switch (GameManager.gameMode)
        {
            case GameMode.PVE:
                // In PVE, a running casting tutorial is closed before the cast request goes out.
                if (BaseTutorial.OnTutorial(TutorialIDs.CASTING))
                    BaseTutorial.GetInstance<CastingTutorial>().Back();
                
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("areaID", StageManager.Instance.currentStageNumber);
                // Sends the current stage as areaID; Battle.Instance.fd.OnCast handles the reply.
                NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11002, 1200, Battle.Instance.fd.OnCast, param);
                break;

			case GameMode.PVP:
				// PVP casts without a server request: the casting widgets are torn down as in
				// SetCast and the fish is prepared locally.
				castingReady.cachedGameObject.SetActive(false);
		        // CancelInvoke stops every pending Invoke on this component, including the
		        // repeating PlayCastGuide started by SetCastingGuide.
		        CancelInvoke();
		        castEffectPlayer.gameObject.SetActive(false);
		        castGuidePlayer.gameObject.SetActive(false);
		        smallGearTrans.localRotation = Quaternion.identity;
                Battle.Instance.ReadyPvpFish();
				break;

            case GameMode.CONTEST:
                Dictionary<string, object> options = new Dictionary<string, object>();
                options.Add("areaID", StageManager.Instance.currentStageNumber);
                options.Add("tIndex", StageManager.Instance.contestIdx);
                // Contest requests add the contest index as tIndex alongside areaID.
                NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 9300, 9304, Battle.Instance.fd.OnCast, options);
                break;

            case GameMode.GUILD:
                Dictionary<string, object> optionDic = new Dictionary<string, object>();
                optionDic.Add("areaID", StageManager.Instance.currentStageNumber);
                // Guild replies go to OnCastGuild rather than OnCast.
                NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 9200, 9223, Battle.Instance.fd.OnCastGuild, optionDic);
                break;

            case GameMode.BOSS:
            // Boss and tutorial casts are resolved locally, with no network call.
            case GameMode.TUTORIAL:
                Battle.Instance.fd.OnCastBoss();
                break;
        }
    }

    /// <summary>
    /// Hides the top bar and casting widgets, stops the guide loop and resets the gear, then puts
    /// the rod and reel animators into their cast state and starts the line and camera cast.
    /// </summary>
    public void SetCast()
    {
        TopUserInfo.Instance.cachedGameObject.SetActive(false);
        castingReady.cachedGameObject.SetActive(false);
        CancelInvoke();
        castEffectPlayer.gameObject.SetActive(false);
        castGuidePlayer.gameObject.SetActive(false);
        smallGearTrans.localRotation = Quaternion.identity;
        FishLineRenderer.Instance.OnCast();
        Battle.Instance.rodAnimator.SetBool("IsCast", true);
        Battle.Instance.reelAnimator.SetBool("IsCast", true);
        CameraMovement.Instance.StartCasting();
    }

    /// <summary>
    /// Returns the screen to the casting state; Awake and SetResultOK both call it.
    /// </summary>
    public void OnWaitCast()
    {
        resultBack.SetActive(false);
        // Crazy counters restart at zero for every cast.
        CrazyIndicator.CrazyBreakCount = 0;
        CrazyIndicator.CrazyCount = 0;

        cachedTransform.localPosition = Vector3.zero;
        // Bait use is initialised only when no bait effect is counted, so an existing count
        // carries over between casts.
        if (castingReady.BaitEffectCount == 0) castingReady.InitBaitUse();

        playStartCount.gameObject.SetActive(false);
        gaugesInfo.SetActive(false);
        feverGauge.SetDisable();
        crazyIndicator.SetDisable();
        reelController.HookEnable(false);
        reelController.EnableReel(false);
        reelController.EnableReelSprite(false);
        autoController.Init();
        jumpIndicator.InitJumpSwipe();
        fishStateIndicator.EnableFishState(false);
        castingReady.cachedGameObject.SetActive(true);
        
        if (GameManager.gameMode == GameMode.PVP)
        {
            pvpResult.gameObject.SetActive(false);
            pvpOtherState.cachedGameObject.SetActive(true);
        }
        else if (GameManager.gameMode == GameMode.GUILD)
        {
            // A guild battle that did not end in SUCCESS shows a warning whose OK leaves through
            // GuildExit with the menu set to the guild fishery tab. The casting guide is not
            // started.
            if(Battle.Instance.battleResult != Battle.BattleResult.SUCCESS)
            {
                MainMenuUI.directUI = MainMenuUI.Tab.GUILD_FISHERY;
                PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("guildfisherywarn6"), PopupType.OK, SortID.GOLD, 0, castingReady.GuildExit, null);
                return;
            }
        }
        else if(GameManager.gameMode == GameMode.BOSS)
        {
            // A boss battle that did not succeed also returns early, without the casting guide.
            if(Battle.Instance.battleResult != Battle.BattleResult.SUCCESS)
                return;
        }
        else if(GameManager.gameMode == GameMode.CONTEST)
        {
            TopUserInfo.Instance.cachedGameObject.SetActive(true);
        }
        else if (GameManager.gameMode == GameMode.PVE)
        {
            TopUserInfo.Instance.cachedGameObject.SetActive(true);
        }

        // The repeating casting guide appears only once base tutorial step 2 has ended.
        if (BaseTutorial.EndBaseTutorial(2))
            SetCastingGuide();
    }

    public void SetCastingGuide()
    {
        // PlayCastEffect fires once after 1 s. PlayCastGuide fires after 1 s and then every 5 s
        // until OnCast or SetCast calls CancelInvoke.
        Invoke("PlayCastEffect", 1);
        InvokeRepeating("PlayCastGuide", 1, 5);
    }

    void PlayCastEffect()
    {
        // Plays only if the battle is still in CASTING when the delayed call fires.
        if (Battle.Instance.battleState == Battle.BattleState.CASTING)
        {
            castEffectPlayer.Play(true);
        }
    }

    void PlayCastGuide()
    {
        if (Battle.Instance.battleState == Battle.BattleState.CASTING)
        {
            castGuidePlayer.Play(true);
        }
    }

    public void OnWaitResult()
    {
        // TUTORIAL mode starts neither wait, so no result is opened from here.
        if (GameManager.gameMode == GameMode.PVE || GameManager.gameMode == GameMode.CONTEST || GameManager.gameMode == GameMode.GUILD || GameManager.gameMode == GameMode.BOSS)
            StartCoroutine(WaitEndGameResponse());
        else if (GameManager.gameMode == GameMode.PVP)
            StartCoroutine(WaitPvPResult());
    }
    
    IEnumerator WaitEndGameResponse()
    {
        // Polls at the end of each frame, so SetResult runs only after Battle reports the end-game
        // response.
        do
            yield return new WaitForEndOfFrame();
        while (!Battle.Instance.endGameResponse);

        if (GameManager.gameMode == GameMode.BOSS)
        {
            BossResult.Instance.SetResult();
        }
        else
        {
            pveResult.SetResult();
        }
    }

    IEnumerator WaitPvPResult()
    {
        // Checks the socket flag every frame; OpenResult runs on the first frame it is true.
        while (!SocketIOManager.Instance.fishBattleResponse)
            yield return null;

        pvpResult.OpenResult();
    }

    public void OnBreakCrazy()
    {
        SoundManager.Instance.PlayEffect(throwClip);
        crazyIndicator.BreakCrazy();
        // Adds Battle.crazyFever to the current fever before the plus effect plays.
        feverGauge.CurrentFever += Battle.Instance.crazyFever;
        feverGauge.PlayPlusFeverEffect();
    }

    public void OnFishDie()
    {
        // A dead fish shows STUN, and the spots, fever, crazy widgets and auto button are shut
        // off.
        fishStateIndicator.SetFishState(FishBattleState.STUN);
        crazyIndicator.SetDisable();
        spotGenerator.Stop();
        feverGauge.SetDisable();
        gaugesInfo.SetActive(false);
        autoBtn.SetActive(false);
    }

    public void SetResultOK()
    {
        // OnWaitCast runs before Battle.Instance.Init, so its GUILD and BOSS checks see
        // battleResult as it stands before Init.
        OnWaitCast();
        FishingResult.Instance.SetResultEnable(false);
        FishLineRenderer.Instance.fish.EndBattle();
        Battle.Instance.Init();
        BowController.Instance.Init();
        winGetFishmealPlayer.gameObject.SetActive(false);
        winGetGoldPlayer.gameObject.SetActive(false);
        winGetXpPlayer.gameObject.SetActive(false);
    }
    
    void OnApplicationPause(bool pause)
    {
        // Unity passes true when the app goes to the background; only a pause during the BATTLE
        // state triggers the in-battle pause.
        if (pause && Battle.Instance.battleState == Battle.BattleState.BATTLE)
            castingReady.OnPauseBattle();
    }

    public void OnFinalJumpEnd()
    {
        BattleCeremony.Instance.OnEndCeremony();
    }
}
