/*
 * Shows the fish, or a prize object, during a fishing battle and drives its jumps and the line's
 * sway. Awake creates one hidden body for each fish the current game mode can produce, parented
 * under the sizemaker of that fish's jump case. StartBattle then picks and scales the body for the
 * battle's fish data, and it has to run before jumps or Update, which read currentFish and
 * fishBody. SetFirstJump, SetJump and JumpEnd handle a jump's sounds, camera, time scale and
 * indicators. While the battle runs, Update aims the camera at the fish, swings the float anchor
 * within ±17 degrees and moves the line end by remaining distance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

public class Fish : CachedMonoBehaviour
{
    public enum FishState
    {
        IDLE,
        CHANGEDIR,
        MOVE,
        JUMP,
        DIE
    }
    //물고기 움직이는 감각, 떡밥끌때 끙끙대는 방향 (-1=왼, 1=오)
    public int directive;
    /// <summary>
    /// Update moves fishEndPoint only while this is nonzero, and StartBattle resets it to 0.
    /// </summary>
    public int distanceFlag;

    /// <summary>
    /// Scales how fast Update turns the float anchor's yaw; SetBattleDirective overwrites it each
    /// battle.
    /// </summary>
    public float floatSpeed = 1f;
    public int speedMin = 5;
    public int speedMax = 10;
    /// <summary>
    /// Sets the camera target's vertical offset: at distance 0 the target is raised by 1, and at
    /// maxThrowDistance it is lowered by yDelta.
    /// </summary>
    public float yDelta;
    /// <summary>
    /// Indexed by (int)jumpcase of a fish's scale; each entry's sizemaker is the parent for bodies
    /// of that jump case.
    /// </summary>
    public JumpInfo[] jumpinfos;
    Fish.FishState state;

    FishMaterialInfo fishMatInfo;
    public JumpInfo currentFish;

    public bool IsFirstJump { get; private set; }
    public FishState State { get { return state; } set { state = value; } }
    /// <summary>
    /// Prize battles leave fishMatInfo null, so the mouth falls back to the body's own transform.
    /// </summary>
    public Transform EndOfMouth { get { return fishMatInfo == null ? fishBody.transform : fishMatInfo.endMouth; } }

    /// <summary>
    /// Filled in Awake and searched by fishID in StartBattle.
    /// </summary>
    List<FishMaterialInfo> appearFishs;
    TimeSetter fishTimeSetter;
    public Animator fishAnimator { get; private set; }
    public GameObject fishBody { get; private set; }
    bool isBigFish { get; set; }

    void PlayJumpEffect()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(
            isBigFish ? SingletonMonoBehaviour<BattleUI>.Instance.bigFishJump : SingletonMonoBehaviour<BattleUI>.Instance.smallFishJump
            );
    }
    void PlayJumpEndEffect()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(
            isBigFish ? SingletonMonoBehaviour<BattleUI>.Instance.bigFishJumpEnd : SingletonMonoBehaviour<BattleUI>.Instance.smallFishJumpEnd
            );
    }

    /// <summary>
    /// Scales by 100 and rounds up, e.g. 1.234 gives 123.4 and then 124.
    /// </summary>
    public static int GetWeight(float wei)
    {
        return (int)Mathf.Ceil(wei * 100f);
    }

    /// <summary>
    /// Example: 50 gives 50 × 0.032808 × 100 = 164.04, rounded up to 165.
    /// </summary>
    public static int GetFeet(float wei)    // 피트단위
    {
        return (int)Mathf.Ceil(wei * 0.032808f * 100.0f);
    }

    /// <summary>
    /// Each mode takes its fish from a different source: sub-area fish of the current stage, the
    /// enemy's PvP fish, the current boss, or fish ID 1 in the tutorial. Any other mode leaves
    /// appearFishs null.
    /// </summary>
    void Awake()
    {
        fishTimeSetter = GetComponent<TimeSetter>();
        if (GameManager.gameMode == GameMode.NORMAL || GameManager.gameMode == GameMode.CONTEST ||
            GameManager.gameMode == GameMode.GUILD)
        {
            var gamedata = SingletonMonoBehaviour<GameManager>.Instance;
            var fishs = gamedata.GetSubAreaFishs(Singleton<StageManager>.Instance.currentStageNumber);
            appearFishs = new List<FishMaterialInfo>(fishs.Count);
            for (int i = 0; i < fishs.Count; i++)
            {
                var prefab = fishs[i].Prefab;
                var body = NGUITools.AddChild( jumpinfos[(int)fishs[i].GetFishScale().jumpcase].sizemaker.gameObject, prefab);
                var fishinfo = body.GetComponent<FishMaterialInfo>();
                // Integer division drops the last two digits, e.g. 1203 gives 12.
                fishinfo.SetReady(fishs[i].fishID, fishs[i].appearAreaID/100);
                appearFishs.Add(fishinfo);
                body.SetActive(false);
            }

        }
        else if (GameManager.gameMode == GameMode.PVP)
        {
            var fishs = SingletonMonoBehaviour<SocketIOManager>.Instance.enemyFishs;
            appearFishs = new List<FishMaterialInfo>(fishs.Count);
            for (int i = 0; i < fishs.Count; ++i)
            {
                var fishdata = SingletonMonoBehaviour<GameManager>.Instance.GetFishDataByID(fishs[i].fishID);
                var prefab = fishdata.Prefab;
                var body = NGUITools.AddChild(jumpinfos[(int)fishdata.GetFishScale().jumpcase].sizemaker.gameObject, prefab);
                var fishinfo = body.GetComponent<FishMaterialInfo>();
                fishinfo.SetReady(fishdata.fishID, fishdata.appearAreaID / 100);
                appearFishs.Add(fishinfo);
                body.SetActive(false);
            }
        }
        else if (GameManager.gameMode == GameMode.BOSS)
        {
            var gamedata = SingletonMonoBehaviour<GameManager>.Instance;
            appearFishs = new List<FishMaterialInfo>(1);
            var fishdata = gamedata.GetFishDataByID(Singleton<StageManager>.Instance.currentBossInfo.fishID);
            var prefab = fishdata.Prefab;
            var body = NGUITools.AddChild(jumpinfos[(int)fishdata.GetFishScale().jumpcase].sizemaker.gameObject, prefab);
            var fishinfo = body.GetComponent<FishMaterialInfo>();
            fishinfo.SetReady(fishdata.fishID, fishdata.appearAreaID / 100);
            appearFishs.Add(fishinfo);
            body.SetActive(false);
        }
        else if (GameManager.gameMode == GameMode.TUTORIAL)
        {
            appearFishs = new List<FishMaterialInfo>(1);
            var fishdata = SingletonMonoBehaviour<GameManager>.Instance.GetFishDataByID(1);
            var prefab = fishdata.Prefab;
            var body = NGUITools.AddChild(jumpinfos[(int)fishdata.GetFishScale().jumpcase].sizemaker.gameObject, prefab);
            var fishinfo = body.GetComponent<FishMaterialInfo>();
            fishinfo.SetReady(fishdata.fishID, fishdata.appearAreaID / 100);
            appearFishs.Add(fishinfo);
            body.SetActive(false); 
        }
    }
    /// <summary>
    /// Hides the previous body first, so only one body is visible at a time.
    /// </summary>
    public void StartBattle()
    {
        SetDistanceFlag(0);
        if (fishBody != null)
        {
            fishBody.SetActive(false);
        }
        if (SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Prize)
        {
            // A prize uses the map's can or box object, keeps it hidden and leaves currentFish
            // unchanged.
            fishMatInfo = null;
            fishBody = (SingletonMonoBehaviour<Battle>.Instance.fd.attribute.AType == AppearType.CAN) ? SingletonMonoBehaviour<BattleMap>.Instance.can : SingletonMonoBehaviour<BattleMap>.Instance.box;
            fishBody.SetActive(false);
        }
        else
        {
            // Relies on Awake having created a body with the battle's fishID.
            fishMatInfo = appearFishs.Find(t => t.fishID == SingletonMonoBehaviour<Battle>.Instance.fd.attribute.fishID);
            fishBody = fishMatInfo.gameObject;
            fishBody.SetActive(true);
            fishAnimator = fishBody.GetComponent<Animator>();
            var fishData = SingletonMonoBehaviour<GameManager>.Instance.GetFishDataByID(SingletonMonoBehaviour<Battle>.Instance.fd.attribute.fishID);
            var scaler = fishData.GetFishScale();

            // Jump case indices 4 and above count as big, which selects the big jump sounds.
            isBigFish = (int)scaler.jumpcase > 3;
            currentFish = jumpinfos[(int)scaler.jumpcase];

            // The scale goes on the shared sizemaker, so it applies to every body parented under
            // this jump case.
            currentFish.sizemaker.localScale = GameObjectUtil.CreateVector3(scaler.scale);
            fishMatInfo.SetLitMaterial(true, SingletonMonoBehaviour<GameManager>.Instance.GetFishDataByID(SingletonMonoBehaviour<Battle>.Instance.fd.attribute.fishID).appearAreaID / 100,
                SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Rare);
        }
        NGUITools.SetLayer(fishBody, (int)UILayer.DEFAULT);
    }

    //배틀 끝났을때 꺼준다
    public void EndBattle()
    {
        // Either may still be null if no non-prize battle has started.
        if (currentFish != null)
            currentFish.cachedGameObject.SetActive(false);
        if (fishBody != null)
            fishBody.SetActive(false);
    }

    public void SetDistanceFlag(int value)
    {
        distanceFlag = value;
       
    }

    //배틀이 처음 시작할 때 초기 셋팅, 체력이랑 방향을 넣어준다
    public void SetBattleDirective(FishBattleState state)
    {
        // Range(0, 100) yields 0 to 99, and 51 of those values are at most 50, so +1 is picked
        // slightly more often.
        directive = UnityEngine.Random.Range(0, 100) <= 50 ? +1 : -1;
        // The integer Range excludes its maximum, so with the defaults a non-rage speed is 5 to 9,
        // while rage or the default state always gets 10.
        floatSpeed = (state == FishBattleState.RAGE || state == default(FishBattleState)) ? speedMax : UnityEngine.Random.Range(speedMin, speedMax);
    }

    public void SetAnimatorBool(string key, bool value)
    {
        fishAnimator.SetBool(key, value);
    }

    /// <summary>
    /// Sets directive to 0 so Update stops swinging the float during the jump, and resets the
    /// line's fall timer.
    /// </summary>
    public void SetFirstJump()
    {

        PlayJumpEffect();
        SingletonMonoBehaviour<FishLineRenderer>.Instance.falldtime = 0f;
        IsFirstJump = true;
        directive = 0;
        SingletonMonoBehaviour<BattleUI>.Instance.focusline.Play();
        SingletonMonoBehaviour<Battle>.Instance.StopAllParticles();
        currentFish.cachedGameObject.SetActive(true);

        // Normal fish zoom only; other appear types also replay fishTimeSetter from its start.
        if (SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Normal)
        {
            SingletonMonoBehaviour<CameraMovement>.Instance.StartHookZoom(0.3f, false);
        }
        else
        {
            fishTimeSetter.ResetToBeginning();
            fishTimeSetter.PlayForward();
            SingletonMonoBehaviour<CameraMovement>.Instance.StartHookZoom(0.3f, true);
        }

    }

    /// <summary>
    /// Setting the JUMP state stops Update's end-point movement until JumpEnd returns the fish to
    /// IDLE.
    /// </summary>
    public void SetJump()
    {
        PlayJumpEffect();
        directive = 0;
        state = FishState.JUMP;
        SingletonMonoBehaviour<FishLineRenderer>.Instance.falldtime = 0f;

        if (directive == -1)
        {

            SingletonMonoBehaviour<FishLineRenderer>.Instance.fishEndPoint.localScale = new Vector3(1f, 1f, 1f);

        }
        else if (directive == 1)
        {

            SingletonMonoBehaviour<FishLineRenderer>.Instance.fishEndPoint.localScale = new Vector3(-1f, 1f, 1f);

        }

        SingletonMonoBehaviour<Battle>.Instance.StopAllParticles();
        SingletonMonoBehaviour<BattleUI>.Instance.focusline.Play();
        currentFish.cachedGameObject.SetActive(true);
        SingletonMonoBehaviour<BattleUI>.Instance.jumpIndicator.SetJumpSwipe();
        SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.cachedGameObject.SetActive(false);
        SingletonMonoBehaviour<CameraMovement>.Instance.StartJump(0.5f);
        // Slows the game until JumpEnd sets the time scale back to 1.
        Time.timeScale = 0.8f;

    }

    /// <summary>
    /// Only acts before startGame is set, which is the first jump, when it shows the hook result.
    /// </summary>
    public void OnStartJumpIndicator()
    {
        if (SingletonMonoBehaviour<Battle>.Instance.startGame)
        {

            return;
        }
        SingletonMonoBehaviour<BattleUI>.Instance.hook.ShowHookResult();
    }

    /// <summary>
    /// Returns the fish object and the jump parent to their local origin and reset rotation so the
    /// next jump starts from rest.
    /// </summary>
    public void JumpEnd()
    {
        PlayJumpEndEffect();
        Time.timeScale = 1.0f;
        cachedTransform.localPosition = Vector3.zero;
        currentFish.sizemaker.parent.localPosition = Vector3.zero;
        currentFish.sizemaker.parent.localRotation = Quaternion.identity;
        SingletonMonoBehaviour<CameraMovement>.Instance.EndJump(1.0f);
        // After the battle has started, the fish goes back to IDLE; otherwise this ends the first
        // jump and hands control back to the hook.
        if (SingletonMonoBehaviour<Battle>.Instance.startGame)
        {
            SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.cachedGameObject.SetActive(true);
            state = FishState.IDLE;
            SingletonMonoBehaviour<BattleUI>.Instance.jumpIndicator.OnJumpEnd();
        }

        else
        {
            IsFirstJump = false;
            SingletonMonoBehaviour<BattleUI>.Instance.hook.OnFirstJumpEnd();
        }
    }

    public void StartFinalJump()
    {
        PlayJumpEffect();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(
            isBigFish ? SingletonMonoBehaviour<BattleUI>.Instance.bigFishJump : SingletonMonoBehaviour<BattleUI>.Instance.smallFishJump
            );
    }


    void Update()
    {
        // Does nothing until the battle flags the game as started.
        if (Battle.Instance != null && Battle.Instance.startGame)
        {
            var distance = SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.currentDistance;

            Vector3 cur;
            if (SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Prize)
            {
                cur = fishBody.transform.position;
            }
            else
            {
                cur = currentFish.sizemaker.parent.position;

            }

            // InverseLerp clamps, so dot stays within 0 to 1 even past maxThrowDistance.
            var dot = Mathf.InverseLerp(0, SingletonMonoBehaviour<Battle>.Instance.maxThrowDistance, distance);

            // Example: with yDelta 2 and dot 0.5, tmp is 0.5, so the target is lowered by 0.5.
            var tmp = Mathf.Lerp(-1f, yDelta, dot);
            cur.y -= tmp;
            SingletonMonoBehaviour<CameraMovement>.Instance.cachedTransform.LookAt(cur);

            // localEulerAngles reports 0 to 360, so a negative yaw reads as a value above 180.
            float rotY = SingletonMonoBehaviour<FishLineRenderer>.Instance.floatAnchor.localEulerAngles.y;
            rotY += Time.deltaTime * (floatSpeed * directive);


            // Values above 180 stand for negative angles: 350 becomes -10, while 300 (below -17)
            // is clamped to -17. Positive angles are clamped to 17.
            if (rotY > 180f)
            {
                if (rotY < 343) rotY = -17;
                else rotY -= 360;

            }

            else
            {
                if (rotY > 17f)
                    rotY = 17f;
                else if (rotY < -17f)
                    rotY = -17f;
            }
            SingletonMonoBehaviour<FishLineRenderer>.Instance.floatAnchor.transform.localRotation = Quaternion.Euler(0, rotY, 0);
            // The gear turns three times the float's yaw, e.g. 17 degrees gives 51.
            SingletonMonoBehaviour<BattleUI>.Instance.smallGearTrans.localRotation = Quaternion.Euler(0, 0, rotY * 3f);

            // Moves the line end's z from endFishPosition at distance 0 to maxThrowPosition at
            // maxThrowDistance.
            if (distanceFlag != 0 && state != FishState.JUMP)
            {

                var newPos = SingletonMonoBehaviour<FishLineRenderer>.Instance.fishEndPoint.localPosition;
                var zDot = Mathf.InverseLerp(0, SingletonMonoBehaviour<Battle>.Instance.maxThrowDistance, distance);

                newPos.z = Mathf.Lerp(SingletonMonoBehaviour<Battle>.Instance.endFishPosition, SingletonMonoBehaviour<Battle>.Instance.maxThrowPosition, zDot);
                SingletonMonoBehaviour<FishLineRenderer>.Instance.fishEndPoint.localPosition = newPos;
            }

        }
    }
}
