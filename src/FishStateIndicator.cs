/*
 * Runs the floating battle HUD that follows the hooked fish on screen, showing its state icon, HP
 * gauge and line distance, and it also advances that distance each frame. EnableFishState(true)
 * calls Init before showing the object; Init reads the tick length, gear rate, fish data and
 * maximum distance from Battle and UserData. SetDistance is the per-frame step. It reels in while
 * pressed, lets the fish run while released, and pulls in automatically once the fish's HP reaches
 * zero. It ends the battle as a success at distance 0, or fails it, or pauses for a tutorial, once
 * the distance passes the maximum. Every write through CurrentDistance refreshes the labels and
 * the warning colour.
 */
using UnityEngine;
using System;

public class FishStateIndicator : MonoBehaviour
{
    #region fish state
    public UISprite fishHPGauge;

    public GameObject normalState;
    public GameObject jumpState;
    public GameObject crazyState;
    public GameObject rageState;
    public GameObject stunState;

    public UILabel distanceFloatUpper;
    public UILabel distanceFloatLower;

    public UILabel maxDistanceLb;
    public Color maxDistanceNormalColor;
    public Color maxDistanceWarnColor;
    public UILabel maxDistanceM;

    public FishBattleState currentState;

    public Vector3 positionOffset;


    /// <summary>
    /// Write-only; the value goes straight to the sprite's fillAmount.
    /// </summary>
    public float HPGauge
    {
        set
        {
            fishHPGauge.fillAmount = value;
        }
    }

    #endregion
    #region cached
    GameObject _cachedGameObject;
    /// <summary>
    /// Looked up once on first access and reused afterwards; the transform getter below works the
    /// same way.
    /// </summary>
    public GameObject cachedGameObject { get { if (_cachedGameObject == null) _cachedGameObject = gameObject; return _cachedGameObject; } }

    Transform _cachedTransform;
    public Transform cachedTransform { get { if (_cachedTransform == null) _cachedTransform = transform; return _cachedTransform; } }

    #endregion
    #region distance setup
    [HideInInspector]
    public float currentDistance;
    /// <summary>
    /// maxDistance comes from UserData.Distance in Init, and warnDistance is derived from it and
    /// warnRatio.
    /// </summary>
    uint maxDistance;
    float warnDistance;

    /// <summary>
    /// This is the fraction of maxDistance, counted back from the limit, where the warning starts.
    /// For example, max 100 with ratio 0.2 warns above 80.
    /// </summary>
    [Range(0f, 1f)]
    public float warnRatio;

    float oneTick;
    FishData fd;
    float gearRate;

    /// <summary>
    /// accDistance is extra pull speed while the fish is stunned, capped at 8. A startDistance of
    /// -1 means no stun start distance has been recorded yet.
    /// </summary>
    float accDistance = 0;
    float startDistance = -1;

    const string METER = "M";

    #endregion

    #region critical tweens

    public UIPlayTween criticalEffectBody;
    public UIPlayTween criticalEffectLight;
    public TweenPosition criticalBodyTween;
    public UISpriteAnimation[] criticalLights;

    public void OnCriticalBodyEffectEnd()
    {
        criticalBodyTween.enabled = false;
    }

    public void OnCriticalLightsEnd()
    {
        criticalEffectLight.gameObject.SetActive(false);
    }

    /// <summary>
    /// Re-enables the body tween that OnCriticalBodyEffectEnd turns off, then replays the body and
    /// light tweens and every light animation.
    /// </summary>
    public void SetCritical()
    {
        criticalBodyTween.enabled = true;
        criticalEffectBody.Play(true);
        criticalEffectLight.Play(true);
        for(int i=0; i<criticalLights.Length; ++i)
        {
            criticalLights[i].Play();
        }
    }

    #endregion

    #region warning tweens

    public UIPlayTween distanceWarnPlayer;
    /// <summary>
    /// Tracks whether the warning tween is playing, so Play and Stop are called only when the state
    /// changes.
    /// </summary>
    public bool onDistanceWarn = false;

    #endregion


    public float CurrentDistance
    {
        get
        {
            return currentDistance;
        }
        set
        {
            currentDistance = value;
            uint upper, lower;
            // Splits the value into a whole part and two fraction digits; 7.25 gives 7 and 25. The
            // fraction is not zero-padded.
            upper = (uint)value;
            lower = ((uint)(value * 100 % 100));

            distanceFloatUpper.text = upper.ToString();
            distanceFloatLower.text = lower.ToString();

            SetMaxDistanceColor();
        }
    }

    void Init()
    {
        accDistance = 0f;
        startDistance = -1f;
        // Init must run before SetDistance, because oneTick, gearRate and fd are used there every
        // frame.
        oneTick = SingletonMonoBehaviour<Battle>.Instance.oneTick;
        gearRate = Singleton<UserData>.Instance.GearRate;
        fd = SingletonMonoBehaviour<Battle>.Instance.fd;
        transform.localPosition = GameObjectUtil.To3Dimention(UICamera.mainCamera, Camera.main, SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.transform.position);
        maxDistance = Singleton<UserData>.Instance.Distance;
        // warnDistance must be set before the CurrentDistance assignment below, because the setter
        // compares against it.
        warnDistance = maxDistance * (1.0f - warnRatio);
        maxDistanceLb.text = maxDistance.ToString();
        CurrentDistance = SingletonMonoBehaviour<Battle>.Instance.GetStartDistance();

        distanceWarnPlayer.Stop();
    }


    void SetMaxDistanceColor()
    {
        if (currentDistance > warnDistance)
        {
            maxDistanceLb.color = maxDistanceWarnColor;
            maxDistanceM.color = maxDistanceWarnColor;

            if (onDistanceWarn == false)
            {
                onDistanceWarn = true;
                distanceWarnPlayer.Play(true);
            }
        }
        else
        {
            maxDistanceLb.color = maxDistanceNormalColor;
            maxDistanceM.color = maxDistanceNormalColor;

            if (onDistanceWarn == true)
            {
                onDistanceWarn = false;
                distanceWarnPlayer.Stop();
            }
        }
    }

    public void SetFishState(FishBattleState state)
    {
        normalState.SetActive(false);
        jumpState.SetActive(false);
        crazyState.SetActive(false);
        rageState.SetActive(false);
        stunState.SetActive(false);
        // Zero HP overrides the requested state: only the stun icon is shown and the splash
        // objects are left as they are.
        if (SingletonMonoBehaviour<Battle>.Instance.fd.currentHP == 0)
        {
            stunState.SetActive(true);
        }
        else
        {
            // CRAZY and RAGE share the crazy splash. JUMP changes only its icon and leaves the
            // splashes untouched.
            switch (state)
            {
                case FishBattleState.CRAZY:
                    SingletonMonoBehaviour<Battle>.Instance.crazySplash.SetActive(true);
                    SingletonMonoBehaviour<Battle>.Instance.normalSplash.SetActive(false);
                    SingletonMonoBehaviour<Battle>.Instance.stunSplash.SetActive(false);
                    crazyState.SetActive(true);
                    break;
                case FishBattleState.RAGE:
                    SingletonMonoBehaviour<Battle>.Instance.crazySplash.SetActive(true);
                    SingletonMonoBehaviour<Battle>.Instance.normalSplash.SetActive(false);
                    SingletonMonoBehaviour<Battle>.Instance.stunSplash.SetActive(false);
                    rageState.SetActive(true);
                    break;
                case FishBattleState.NORMAL:
                    normalState.SetActive(true);
                    SingletonMonoBehaviour<Battle>.Instance.crazySplash.SetActive(false);
                    SingletonMonoBehaviour<Battle>.Instance.normalSplash.SetActive(true);
                    SingletonMonoBehaviour<Battle>.Instance.stunSplash.SetActive(false);
                    break;
                case FishBattleState.JUMP:
                    jumpState.SetActive(true);
                    break;
                case FishBattleState.STUN:
                    SingletonMonoBehaviour<Battle>.Instance.crazySplash.SetActive(false);
                    SingletonMonoBehaviour<Battle>.Instance.normalSplash.SetActive(false);
                    SingletonMonoBehaviour<Battle>.Instance.stunSplash.SetActive(true);
                    stunState.SetActive(true);
                    break;
            }
        }

    }

    /// <summary>
    /// Init runs before activation, so the first visible frame already has a fresh distance,
    /// position and limits.
    /// </summary>
    public void EnableFishState(bool value)
    {
        if (value)
        {
            Init();
        }

        cachedGameObject.SetActive(value);
    }

    public void SetDistance(bool isPress)
    {
        // The branches run in priority order: reaching 0 wins, then passing the maximum, then the
        // stunned state, and only then press or release.
        if (currentDistance <= 0)
        {
            // On a successful catch, accumDamage is raised to at least the fish's remaining HP.
            if(SingletonMonoBehaviour<Battle>.Instance.fd.accumDamage < SingletonMonoBehaviour<Battle>.Instance.fd.attribute.remainHP)
            {
                SingletonMonoBehaviour<Battle>.Instance.fd.accumDamage = SingletonMonoBehaviour<Battle>.Instance.fd.attribute.remainHP;
            }

            SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.SetDistanceFlag(0);
            isPress = false;
            CurrentDistance = 0.0f;
            SingletonMonoBehaviour<Battle>.Instance.EndBattle(Battle.BattleResult.SUCCESS);
            SingletonMonoBehaviour<Battle>.Instance.battleState = Battle.BattleState.CEREMONY;
            SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.StartFinalJump();
            SingletonMonoBehaviour<CameraMovement>.Instance.StartFinalJump();
            SingletonMonoBehaviour<BattleCeremony>.Instance.Init();
        }
        else if (currentDistance > maxDistance)
        {
            // Until base tutorial 2 is finished, passing the limit freezes time, holds the
            // distance just under the maximum and shows guide text. OnTextEnd then resets the
            // distance and resumes time; after the tutorial, the battle fails instead.
            if(BaseTutorial.EndBaseTutorial(2) == false)
            {
                Time.timeScale = 0f;
                CurrentDistance = maxDistance - 1;
                GirlTextPopup.Create("distancetutorialgirltext", true, OnTextEnd);
            }
            else
            {
                SingletonMonoBehaviour<Battle>.Instance.EndBattle(Battle.BattleResult.FAIL_DISTANCE);
            }
        }
        else if(fd.currentHP <= 0)
        {
            //기절했을때
            if(startDistance < 0)
            {
                startDistance = currentDistance;
                accDistance = 0;
            }
            else if (startDistance > currentDistance + 15.0f)
            {
                accDistance += (2 * Time.deltaTime);
                if(accDistance > 8)
                {
                    accDistance = 8;
                }
            }
            // Time.deltaTime / oneTick converts the frame time into ticks. For example, with
            // oneTick 0.1, a 0.02 s frame is 0.2 ticks, so the distance falls 0.4 when accDistance
            // is 0.
            CurrentDistance -= (2 + accDistance) * (Time.deltaTime / oneTick);
        }
        else if(isPress)
        {
            //누를때
            CurrentDistance -= (gearRate * fd.GetDistanceRatio() * (Time.deltaTime / oneTick)) / damagePenalty();
        }
        else // isPress == false
        {
            //뗄때
            CurrentDistance += (fd.attribute.EscapeSpeed * fd.GetRunawayRatio()) * (Time.deltaTime / oneTick) * playTimePenalty() * damagePenalty();
        }
    }

    float playTimePenalty()
    {
        float result = 1.0f;

        // Below 30 s the factor is 1. From 30 s on it is 1 + trunc((t - 20) / 10) / 10: 30 s gives
        // 1.1, 45 s gives 1.2, and 59.9 s gives 1.3.
        if(SingletonMonoBehaviour<BattleUI>.Instance.PlayBattleTime >= 30.0f)
        {
            result = 1.0f + (float)(Math.Truncate((SingletonMonoBehaviour<BattleUI>.Instance.PlayBattleTime-20.0f) / 10.0f) / 10.0);
        }

        return result;
    }

    float damagePenalty()
    {
        float result = 1.0f;

        // A base damage below 20 doubles the escape speed and halves the reeling speed.
        if(SingletonMonoBehaviour<Battle>.Instance.fd.baseDamage < 20.0f)
        {
            result = 2.0f;
        }

        return result;
    }

    /// <summary>
    /// Called when the tutorial text closes: the distance returns to the start value and the time
    /// scale is restored.
    /// </summary>
    void OnTextEnd()
    {
        CurrentDistance = SingletonMonoBehaviour<Battle>.Instance.GetStartDistance();
        Time.timeScale = 1f;
    }
   
    void Update()
    {
        // Maps the fish's position through To3Dimention with the UI and main cameras every frame,
        // then adds positionOffset in local space.
        var targetPos = SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.transform.position;
        cachedTransform.position = GameObjectUtil.To3Dimention(UICamera.mainCamera, Camera.main, targetPos);
        var newPos = cachedTransform.localPosition;
        newPos += positionOffset;
        cachedTransform.localPosition = newPos;
    }
}
