/*
 * Runs one fishing battle from cast to result as a scene singleton. It builds the equipped rod,
 * tracks the BattleState, and when a fight ends it resets the visuals and reports the outcome to
 * the server according to GameManager.gameMode. Awake sets battleResult to SUCCESS and builds the
 * rod, and Start calls Init to return to WAIT_CAST. StartBattle hands control to FishData and
 * enters BATTLE, and EndBattle records the result and sends a request that depends on the mode.
 * The response handlers copy server values into UserData and the reward fields, then set
 * endGameResponse to true, which each request clears before sending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class Battle : SingletonMonoBehaviour<Battle>
{

    /// <summary>
    /// FishData for the current fish; OnCastPvP, StartBattle and EndGame go through it, and the
    /// boss path reads TotalDamage and accumDamage from it.
    /// </summary>
    public FishData fd;

    public static string bossJson;

    public long bossBattleEndTime;
    public Animator rodAnimator;
    public Animator reelAnimator;

    public Transform jumpUpBigTrans;
    public Transform jumpDnBigTrans;

    public Transform jumpUpNormalTrans;
    public Transform jumpDnNormalTrans;

    public GameObject jumpUpBigSplash;
    public GameObject jumpDnBigSplash;
    public GameObject jumpUpNormalSplash;
    public GameObject jumpDnNormalSplash;

    public ParticleSystem waterRipple;

    public GameObject normalSplash;
    public GameObject normalBigSplash;
    public GameObject crazySplash;
    public GameObject crazyBigSplash;
    public GameObject stunSplash;
    public GameObject stunBigSplash;

    public Transform currentUserPosition;
    public RodController rodController;

    /// <summary>
    /// Converts FormulaData's stun tick count into a duration by multiplying by oneTick; for
    /// example, a stunTime of 30 with oneTick 0.1 gives 3.0.
    /// </summary>
    public float stunDuration {
        get { return GameManager.Instance.FormulaData.stunTime * oneTick; }
    }
    public int crazyFever {
        get { return GameManager.Instance.FormulaData.crazyFever; }    
    }
    /// <summary>
    /// Rolled again on each read. Random.Range on floats includes both ends, so adding 1 to the
    /// maximum widens the range: with crazyRunTimeMIN 10, MAX 20 and oneTick 0.1, the result lies
    /// between 1.0 and 2.1.
    /// </summary>
    public float CrazyTime {
        get { return UnityEngine.Random.Range(GameManager.Instance.FormulaData.crazyRunTimeMIN, GameManager.Instance.FormulaData.crazyRunTimeMAX + 1f) * oneTick; }
    }
    public int feverAreaPlusValue {
        get { return GameManager.Instance.FormulaData.crazyArea; }    
    }

    public GameObject lureSplash;

    public int fishStartPosition;
    public int fishStartDistance;

    /// <summary>
    /// Holds the rank from before the latest contest response; OnContestResult copies contestRank
    /// here before overwriting it.
    /// </summary>
    public int contestRankTemp;
    public int contestRank;
    public float contestScore;

    /// <summary>
    /// Set to true by OnContestResult when the server answers with code 3; nothing in this class
    /// sets it back to false.
    /// </summary>
    public bool endContest = false;
    public GameObject rodParent;

    /// <summary>
    /// Sent as 1 or 0 in every normal, contest, guild and boss result request.
    /// </summary>
    [HideInInspector] public bool UseAutoFishing { get; set; }


    [HideInInspector] public bool startGame;
    /// <summary>
    /// False while a result request is pending, and true once its response handler has applied the
    /// server data.
    /// </summary>
    [HideInInspector] public bool endGameResponse;
    /// <summary>
    /// Static, so the last parsed result stays readable beyond this instance; OnFishingResult and
    /// OnContestResult both overwrite it.
    /// </summary>
    public static FishingResultInfo fishingResultInfo;

    public enum BattleState
    {
        WAIT_CAST,
        CASTING,
        WAIT_HOOK,
        BITE,
        CATCH,
        FAILING,
        FAIL_MID,
        FAIL,
        BATTLE,
        CEREMONY,
        RESULT,
        SETTING,
    }
    public BattleState battleState { get; set; }

    /// <summary>
    /// These numeric values are what the server receives, because EndBattle sends (int)result.
    /// SUCCESS is 1 and each later member counts up from it, so reordering the members changes the
    /// codes sent.
    /// </summary>
    public enum BattleResult
    {
        SUCCESS = 1,
        FAIL_TENSION,
        FAIL_DISTANCE,
        FAIL_HOOK,
        BOSS_TIME_OUT
    }
    /// <summary>
    /// Starts as SUCCESS in Awake and changes only in EndBattle; the response handlers read it to
    /// decide whether to show a fail popup.
    /// </summary>
    public BattleResult battleResult { get; private set; }

    /// <summary>
    /// Scale that turns FormulaData tick counts into the float durations used by stunDuration and
    /// CrazyTime.
    /// </summary>
    public float oneTick = 0.1f;
    public float oneReel = 0.3f;

    public float maxThrowDistance = 50f;
    public float maxThrowPosition = 8f;
    public float endFishPosition = 3f;

    /// <summary>
    /// A new random value on each read, taken from NGUITools.RandomRange(4, 8).
    /// </summary>
    public float SpotGenerationTime {
        get { return NGUITools.RandomRange(4, 8); }
    }

    private PvPFish.FishState _pvpFish;
    /// <summary>
    /// Reads SocketIOManager's CurrentFish on every access and caches it in _pvpFish, so each read
    /// reflects the socket manager's current fish.
    /// </summary>
    public PvPFish.FishState pvpFish {
        get { _pvpFish = SocketIOManager.Instance.CurrentFish; return _pvpFish; }
    }

    #region 초기화 및 공유
    protected override void Awake()
    {
        base.Awake();
        battleResult = BattleResult.SUCCESS;
        // The rod must be built here, before Start runs Init, because Init calls EndBattle on the
        // rodController that SetRod assigns.
        SetRod();
    }

    /// <summary>
    /// ID of the rod currently built under rodParent. It starts at 0, so the first SetRod call
    /// builds a rod unless the equipped ID is also 0.
    /// </summary>
    private uint currentRod;

    /// <summary>
    /// Rebuilds only when the equipped rod's ID differs from currentRod. It clears rodParent's
    /// children, instantiates "Rod" plus the ID from the "rodprefab" bundle, and rewires
    /// rodAnimator, rodController and reelAnimator to the new instance.
    /// </summary>
    public void SetRod()
    {
        if (currentRod == UserData.Instance.EquippedRod.ID) return;
        currentRod = UserData.Instance.EquippedRod.ID;
        GameObjectUtil.ClearChild(rodParent.transform);
        GameObject prefab = AssetManager.LoadPrefab("rodprefab", "Rod" + currentRod, "Assets/Contents/Prefab/Rod/Rod" + currentRod + ".prefab");
        GameObject rod = NGUITools.AddChild(rodParent, prefab);
        rodAnimator = rod.GetComponent<Animator>();
        rodController = rod.GetComponent<RodController>();
        rodController.SetRodParent(rodParent.transform);
        reelAnimator = rodController.reelAnimator;
        rod.transform.localScale = GameObjectUtil.CreateVector3(4);
        rod.transform.localPosition = Vector3.zero;
        rod.transform.localRotation = Quaternion.identity;
        // The line renderer may not exist yet when this runs from Awake, so the lure is reset only
        // when it does.
        if (FishLineRenderer.Instance != null)
        {
            FishLineRenderer.Instance.ResetLure();
        }
    }

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Returns the scene to the pre-cast state: WAIT_CAST, rod shown and unrotated, ripple stopped,
    /// damage, fever and spot pools cleared when they exist, and camera and lure reset.
    /// EndPvPBattle and the FAIL_HOOK path of EndBattle also call it.
    /// </summary>
    public void Init()
    {
        startGame = false;
        battleState = BattleState.WAIT_CAST;

        rodParent.gameObject.SetActive(true);
        rodParent.transform.localRotation = Quaternion.identity;
        rodController.EndBattle();
        waterRipple.Stop();
        if (DamagePool.Instance != null) DamagePool.Instance.ClearAll();
        if (FeverPlusPool.Instance != null) FeverPlusPool.Instance.ClearAll();
        if (SpotPlusPool.Instance != null) SpotPlusPool.Instance.ClearAll();
        
        CameraMovement.Instance.InitCameraAxis();
        CameraMovement.Instance.SetBlurEffect(false);
        FishLineRenderer.Instance.ResetLure();
    }

    #endregion

    public void ReadyPvpFish()
    {

        fd.OnCastPvP(pvpFish);

    }

    public void StartBattle()
    {
        fd.StartBattle();

        endGameResponse = false;
        startGame = true;
        battleState = BattleState.BATTLE;

        waterRipple.Stop();

        // In PVP, the remaining-HP echo is scheduled every 2 seconds after a 2-second delay. It is
        // invoked by its string name, so renaming sendFishRemainHP breaks the schedule.
        if (GameManager.gameMode == GameMode.PVP)
        {
            InvokeRepeating("sendFishRemainHP", 2f, 2f);
        }
    }

    /// <summary>
    /// Sends the echo while the state is BATTLE and cancels its own repetition on the first call
    /// where it is not, so leaving BATTLE stops the echoes within about 2 seconds.
    /// </summary>
    void sendFishRemainHP()
    {
        if (battleState == BattleState.BATTLE)
            SocketIOManager.Instance.SendPvPEcho();
        else
            CancelInvoke("sendFishRemainHP");
    }

    /// <summary>
    /// Turns off only the normal, crazy and stun splashes; the big variants keep their current
    /// state.
    /// </summary>
    public void StopAllParticles()
    {
        crazySplash.SetActive(false);
        normalSplash.SetActive(false);
        stunSplash.SetActive(false);
    }

    /// <summary>
    /// Ends a PvP fight without sending any result. It does nothing when no fight is active or when
    /// the ceremony or result is already showing. Otherwise it resets to WAIT_CAST, marks the rod
    /// and reel as broken, and stops the crazy and fever camera effects.
    /// </summary>
    public void EndPvPBattle()
    {
        if (battleState == BattleState.WAIT_CAST || battleState == BattleState.CEREMONY || battleState == BattleState.RESULT)
            return;
        BattleUI.Instance.reelController.HookEnable(false);

        Init();
        BowController.Instance.Init();

        BattleUI.Instance.OnWaitCast();
        rodAnimator.SetBool("Broken", true);
        reelAnimator.SetBool("Broken", true);
        fd.EndGame();
        CameraMovement.Instance.StopCrazy();
		CameraMovement.Instance.StopFever();
        StopAllParticles();
        startGame = false;
    }

    /// <summary>
    /// Stores the result, stops the rod shake and resets visuals by result. FAIL_HOOK goes straight
    /// back to WAIT_CAST, tension and distance failures break the line, SUCCESS hides the rod, and
    /// BOSS_TIME_OUT has no step of its own.
    /// </summary>
    public void EndBattle(BattleResult result)
    {
        battleResult = result;
        BattleUI.Instance.OnEndBattle();
        rodController.Shake = false;

        switch (result)
        {
            case BattleResult.FAIL_HOOK:
                Init();
                BowController.Instance.Init();
                BattleUI.Instance.OnWaitCast();
            	break;
            case BattleResult.FAIL_TENSION:
            case BattleResult.FAIL_DISTANCE:
                FishLineRenderer.Instance.LineBroken();
                BowController.Instance.Init();
                break;
            case BattleResult.SUCCESS:
                rodController.rodParent.gameObject.SetActive(false);
                break;
        }

        rodAnimator.SetBool("Broken", true);
        reelAnimator.SetBool("Broken", true);
        fd.EndGame();
        CameraMovement.Instance.StopCrazy();
		CameraMovement.Instance.StopFever();

        // FAIL_HOOK reports nothing to the server. Any other result is sent in the form the
        // current game mode requires, and TUTORIAL only returns the UI to the cast state without a
        // request.
        if (battleResult != BattleResult.FAIL_HOOK)
        {
            if (GameManager.gameMode == GameMode.PVP)
            {
                SocketIOManager.Instance.EmitFishBattle(result);
            }
            else if (GameManager.gameMode == GameMode.NORMAL)
            {
                // NORMAL, GUILD and CONTEST send the same four fields, and CONTEST adds its index.
                // Each branch clears endGameResponse before sending, so the flag turns true only
                // when the matching response arrives.
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("battleResult", (int)result);
                dic.Add("totalTick", BattleUI.Instance.reelController.TotalBattlePushTick);
                dic.Add("battleTime", BattleUI.Instance.battleTime);
                int useAutoFishing = UseAutoFishing ? 1 : 0;
                dic.Add("useAutoFishing", useAutoFishing);

                endGameResponse = false;
                NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11002, 1201, OnFishingResult, dic, false, true, PopupType.OK);
            }
            else if (GameManager.gameMode == GameMode.CONTEST)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("battleResult", (int)result);
                dic.Add("totalTick", BattleUI.Instance.reelController.TotalBattlePushTick);
                dic.Add("battleTime", BattleUI.Instance.battleTime);
                int useAutoFishing = UseAutoFishing ? 1 : 0;
                dic.Add("useAutoFishing", useAutoFishing);
                dic.Add("tIndex", StageManager.Instance.contestIdx);

                endGameResponse = false;

                NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 9300, 9305, OnContestResult, dic, false, true, PopupType.OK);

            }
            else if (GameManager.gameMode == GameMode.GUILD)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("battleResult", (int)result);
                dic.Add("totalTick", BattleUI.Instance.reelController.TotalBattlePushTick);
                dic.Add("battleTime", BattleUI.Instance.battleTime);
                int useAutoFishing = UseAutoFishing ? 1 : 0;
                dic.Add("useAutoFishing", useAutoFishing);

                endGameResponse = false;
                NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 9200, 9224, OnFishingResult, dic, false, true, PopupType.OK);
            }
            else if (GameManager.gameMode == GameMode.BOSS)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();

                // On a boss win, the server is given the boss's full fishHPMax as damage, whatever
                // fd.TotalDamage reached; on any other result, the damage actually dealt is sent.
                if (result == BattleResult.SUCCESS) {
                    dic.Add("totalDamage", StageManager.Instance.currentBossInfo.fishHPMax);
                }
                else {
                    dic.Add("totalDamage", fd.TotalDamage);
                }
                
                dic.Add("totalTick", BattleUI.Instance.reelController.TotalBattlePushTick);
                dic.Add("battleTime", BattleUI.Instance.battleTime);
                int useAutoFishing = UseAutoFishing ? 1 : 0;
                dic.Add("useAutoFishing", useAutoFishing);
                dic.Add("bossIDX", StageManager.Instance.currentBossInfo.bossIDX);

                endGameResponse = false;
                NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 9200, 9230, OnBossResult, dic, false, true, PopupType.OK);
            }
            else if (GameManager.gameMode == GameMode.TUTORIAL)
            {
                BattleUI.Instance.OnWaitCast();
            }
        }

        startGame = false;
    }

    /// <summary>
    /// Accepts codes 1, 2 and 3; any other code leaves endGameResponse false. Only failures show
    /// anything here: the UI returns to WAIT_CAST and a BossFailPopup receives the accumulated
    /// damage and the remaining HP percent.
    /// </summary>
    private void OnBossResult(string json, int ret) {
        if (ret == 1 || ret == 2 || ret == 3) {
            endGameResponse = true;
            if (battleResult != BattleResult.SUCCESS) {
                BattleUI.Instance.OnWaitCast();
                if (GameManager.gameMode == GameMode.BOSS) {
                    // The percent is (fishHP - accumDamage) / fishHPMax * 100, truncated and
                    // raised to at least 1. With fishHP 800, accumDamage 300 and fishHPMax 1000 it
                    // gives 50; with fishHP 1000 and accumDamage 995 it gives 0.5, which truncates
                    // to 0 and is shown as 1.
                    BossFailPopup.Create((int)fd.accumDamage, (uint)Mathf.Max((uint)((((float)StageManager.Instance.currentBossInfo.fishHP - fd.accumDamage) / (float)StageManager.Instance.currentBossInfo.fishHPMax) * 100f), 1));
                    
                }
            }
        }
    }

    /// <summary>
    /// Accepts codes 1, 2 and 3. The JSON is read twice: as a dictionary for the user fields, rank
    /// and rewards, and as FishingResultInfo for the result screen.
    /// </summary>
    private void OnContestResult(string json, int ret)
    {
        if (ret == 1 || ret == 2 || ret == 3)
        {
            var dic = MUtil.GetDictionaryByJson(json);
            fishingResultInfo = JsonUtility.FromJson<FishingResultInfo>(json); // the result screen reads it in a contest too

            UserData.Instance.Gold = MUtil.SafeGetValue<ulong>(dic, "userGold");
            UserData.Instance.Jewel = MUtil.SafeGetValue<ulong>(dic, "userJewel");
            UserData.Instance.Energy = MUtil.SafeGetValue<ushort>(dic, "energy");
            UserData.Instance.energyTime = MUtil.SafeGetValue<long>(dic, "energyTime");
            UserData.Instance.Level = MUtil.SafeGetValue<byte>(dic, "userLV");
            UserData.Instance.MaxExp = MUtil.SafeGetValue<ulong>(dic, "userNextEXP");
            UserData.Instance.NowExp = MUtil.SafeGetValue<ulong>(dic, "userEXP");

            rewardsid = (SortID)MUtil.SafeGetValue<int>(dic, "rewardSortID");
            rewardiid = MUtil.SafeGetValue<int>(dic, "rewardItemID");
            rewardamount = MUtil.SafeGetValue<uint>(dic, "rewardAmount");

            // Rod and line receive the battle's total push tick count; the lure's SetUse takes no
            // count.
            UserData.Instance.EquippedRod.SetUse(BattleUI.Instance.reelController.TotalBattlePushTick);
            UserData.Instance.EquippedLine.SetUse(BattleUI.Instance.reelController.TotalBattlePushTick);
            UserData.Instance.EquippedLure.SetUse();

            // Codes 1 and 3 carry ranking data. Code 2 leaves contestRank and contestScore
            // unchanged, and code 3 also marks the contest as over.
            if (ret == 1 || ret == 3)
            {
                //랭킹 정보
                contestRankTemp = contestRank;
                contestRank = MUtil.SafeGetValue<int>(dic, "myRank");
                contestScore = MUtil.SafeGetValue<float>(dic, "myScore");

                if(ret == 3)
                {
                    endContest = true;
                }
            }

            endGameResponse = true;

            // 낚시 실패시 팝업창 생성
            if (battleResult != BattleResult.SUCCESS)
            {
                FailPopup.Create();
            }
        }
    }

	/// <summary>
	/// Handles normal and guild results. Unlike the other handlers, it accepts any positive code.
	/// Area unlock and quest progress are copied only in NORMAL, while currency, energy, level,
	/// auto count, the collection flag and rewards are copied in both modes.
	/// </summary>
	private void OnFishingResult(string json, int ret)
	{
		if (ret > 0)
		{
			fishingResultInfo = JsonUtility.FromJson<FishingResultInfo>(json);

            UserData.Instance.Gold = fishingResultInfo.userGold;
			UserData.Instance.Jewel = fishingResultInfo.userJewel;
			UserData.Instance.Energy = fishingResultInfo.energy;
			UserData.Instance.energyTime = fishingResultInfo.energyTime;
            // The old level is saved before Level is overwritten, so BattleUI keeps the level from
            // before this result.
            BattleUI.Instance.preLv = UserData.Instance.Level;
			UserData.Instance.Level = fishingResultInfo.userLV;
			UserData.Instance.MaxExp = fishingResultInfo.userNextEXP;
			UserData.Instance.NowExp = fishingResultInfo.userEXP;

			if(GameManager.gameMode == GameMode.NORMAL)
			{
				UserData.Instance.openSubAreaID = fishingResultInfo.openAreaID;
				UserData.Instance.openSubAreaTime = fishingResultInfo.openAreaTime;
				Quest.Instance.currentTutorialQuestID = fishingResultInfo.tutorialQuestID;
				Quest.Instance.currentTutorialQuestState = fishingResultInfo.tutorialQuestState;
				Quest.Instance.currentMainQuestID = fishingResultInfo.mainQuestID;
				Quest.Instance.currentMainQuestCount = fishingResultInfo.mainQuestCount;
				Quest.Instance.currentMainQuestState = fishingResultInfo.mainQuestState;
			}

            UserData.Instance.AutoCount = fishingResultInfo.autoCount;

            // A rewardFishbook of 1 sets the new-collection flag; any other value clears it.
            Collect.Instance.NewCollect = (fishingResultInfo.rewardFishbook == 1);

			rewardidx = fishingResultInfo.invenIDX;
			rewardsid = (SortID)fishingResultInfo.rewardSortID;
			rewardiid = fishingResultInfo.rewardItemID;
			rewardamount = fishingResultInfo.rewardAmount;

            UserData.Instance.EquippedRod.SetUse(BattleUI.Instance.reelController.TotalBattlePushTick);
            UserData.Instance.EquippedLine.SetUse(BattleUI.Instance.reelController.TotalBattlePushTick);
            UserData.Instance.EquippedLure.SetUse();

			endGameResponse = true;

			// 실패시 팝업창 생성
			if (battleResult != BattleResult.SUCCESS)
			{
				FailPopup.Create();
			}
		}
	}

    /// <summary>
    /// Launches the lure only while CASTING; calls in any other state are ignored.
    /// </summary>
    public void OnFire()
    {
        if (battleState == Battle.BattleState.CASTING)
        {
            FishLineRenderer.Instance.OnFly();
        }
    }

    /// <summary>
    /// Returns the integer fishStartDistance widened to a float.
    /// </summary>
    public float GetStartDistance()
    {
        return fishStartDistance;
    }

    #region Temp
    /// <summary>
    /// Reward details from the last result response. rewardidx is set only by OnFishingResult, so
    /// after a contest it keeps its earlier value.
    /// </summary>
    [HideInInspector] public long rewardidx;
    [HideInInspector] public SortID rewardsid;
    [HideInInspector] public int rewardiid;
    [HideInInspector] public uint rewardamount;
    #endregion
}
