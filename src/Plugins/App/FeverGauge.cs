/*
 * Drives the battle fever gauge. CheckFever adds points to currentFever from tension readings,
 * UpdateFeverGauge maps the points onto the sprite fill, and SetFever spends a full gauge and
 * drains it over the fever duration. StartBattle has to run first in each battle, because it
 * resets the counters and copies oneReel and feverAreaPlusValue from Battle. SetFever turns on the
 * screen effect, reel tween and Battle fever state, and OnFever turns them off when it finishes.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UISprite))]
public class FeverGauge : MonoBehaviour
{
    /// <summary>
    /// Sets the sprite's fill range: 0 fever points show as 0.08 and 100 points as 0.61, so the
    /// fill never spans the full 0..1.
    /// </summary>
    public const float FEVER_GAGE_MIN = 0.08f;
    public const float FEVER_GAGE_MAX = 0.61f;
    public const int CURRENT_FEVER_MAX = 100;

    public GameObject feverUseIndicator;
    public GameObject feverScreenEffect;
    public GameObject fullEffect;

    public UISprite fullEffectGage;

    public float feverChargeRange;      //피버게이지 차는범위
    public UIPlayTween feverAreaPlayer;

    public GameObject feverOnEffect;

    UISprite _gauge;
    protected UISprite gauge { get { if (_gauge == null) _gauge = GetComponent<UISprite>(); return _gauge; } }

    int currentFever;
    protected float oneReel;
    protected bool alreadyFeverArea;
    protected float feverAreaTime;
    protected int feverAreaPlusValue;

    public AudioClip feverClip;

    /// <summary>
    /// Reads the sprite fill rather than currentFever. It is true only when the fill equals
    /// FEVER_GAGE_MAX exactly, and it turns false once OnFever starts draining.
    /// </summary>
    public bool EnableFever { get { return gauge.fillAmount == FEVER_GAGE_MAX; } }

    public static bool OnFeverPractice { get { return GameManager.gameMode == GameMode.TUTORIAL && Singleton<StageManager>.Instance.tutorialType == TutorialType.Fever; } }

    public int CurrentFever
    {
        get { return currentFever; }
        // Clamps only the upper end, so 95 plus 10 becomes 100; there is no lower bound.
        // StartBattle and SetFever write the field directly and skip this setter.
        set
        {
            currentFever = value;

            if (currentFever > CURRENT_FEVER_MAX)
            {
                currentFever = CURRENT_FEVER_MAX;
            }
        }
    }

    public bool FeverScreenEffectOn
    {
        set
        {
            // Turning the effect on always shows it. Turning it off is ignored while an entered
            // spot is active or Battle is in fever, so both states keep it visible.
            if (value)
            {
                feverScreenEffect.SetActive(true);
            }
            else
            {
                //스팟활성화 상태
                if (SingletonMonoBehaviour<BattleUI>.Instance.spotGenerator.SpotOn && SingletonMonoBehaviour<BattleUI>.Instance.spotGenerator.SpotAreaEnter)
                {
                    return;
                }

                //피버모드 활성화 상태
                if (SingletonMonoBehaviour<Battle>.Instance.fd.isFever)
                {
                    return;
                }

                feverScreenEffect.SetActive(false);
            }
        }
    }

    public void StartBattle()
    {
        feverOnEffect.SetActive(false);
        SingletonMonoBehaviour<BattleUI>.Instance.reelController.StopReelTween();
        alreadyFeverArea = false;
        currentFever = 0;

        gauge.fillAmount = FEVER_GAGE_MIN;
        fullEffect.SetActive(false);

        feverAreaTime = 0;
        feverAreaPlusValue = SingletonMonoBehaviour<Battle>.Instance.feverAreaPlusValue;

        oneReel = SingletonMonoBehaviour<Battle>.Instance.oneReel;
    }

    public void SetDisable()
    {
        feverOnEffect.SetActive(false);
        SingletonMonoBehaviour<BattleUI>.Instance.reelController.StopReelTween();
        feverScreenEffect.SetActive(false);
        feverAreaPlayer.gameObject.SetActive(false);
        StopUseIndicator();
    }

    public void StopUseIndicator()
    {
        feverUseIndicator.SetActive(false);
    }

    public void StartUseIndicator()
    {
        if (EnableFever)
        {
            feverUseIndicator.SetActive(true);
        }
    }
	
    public void SetFever()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(feverClip);
		
        currentFever = 0;
        SingletonMonoBehaviour<Battle>.Instance.fd.SetFever();

        feverOnEffect.SetActive(true);

        SingletonMonoBehaviour<BattleUI>.Instance.reelController.PlayReelTween(14);

        StopUseIndicator();
        FeverScreenEffectOn = true;

        StartCoroutine(OnFever());
    }

    IEnumerator OnFever()
    {
        // dtime counts down from the duration while t rises from 0 to 1, draining the fill from
        // MAX to MIN. With a 5 second duration, 2.5 seconds left gives t 0.5 and a fill of 0.345.
        // The break comes after the fill is set, so the last frame shows MIN.
        float dtime = SingletonMonoBehaviour<GameManager>.Instance.FormulaData.feverDuration;

        while (true)
        {
            float t = Mathf.InverseLerp(SingletonMonoBehaviour<GameManager>.Instance.FormulaData.feverDuration, 0, dtime);

            gauge.fillAmount = Mathf.Lerp(FEVER_GAGE_MAX, FEVER_GAGE_MIN, t);
            fullEffectGage.fillAmount = gauge.fillAmount;

            if (dtime <= 0) break;
            dtime -= Time.deltaTime;
            yield return null;
        }

        feverOnEffect.SetActive(false);
        SingletonMonoBehaviour<BattleUI>.Instance.reelController.StopReelTween();

        // ResetFever has to come before the effect is switched off, because the setter keeps the
        // effect while fd.isFever is true.
        SingletonMonoBehaviour<Battle>.Instance.fd.ResetFever();
        FeverScreenEffectOn = false;

        SingletonMonoBehaviour<CameraMovement>.Instance.StopFever();

        SingletonMonoBehaviour<BattleUI>.Instance.reelController.SetReelClip();

        fullEffect.SetActive(false);
    }

    /// <summary>
    /// Entering the range above feverChargeRange adds feverAreaPlusValue at once, even during
    /// fever. Staying in the range outside fever adds again every oneReel seconds and carries the
    /// remainder: with oneReel 0.5, a timer of 0.52 adds once and keeps 0.02. Dropping below the
    /// range resets the timer and the flag.
    /// </summary>
    public void CheckFever(float ctension)
    {
        bool btensionrange = ctension > feverChargeRange;

        if (btensionrange)//인장범위.
        {
            if (alreadyFeverArea)//이미 인장 범위 시간을 체크하고 있었으면 체크용 시간을 체크.
            {
                if (!SingletonMonoBehaviour<Battle>.Instance.fd.isFever)
                {
                    feverAreaTime += Time.deltaTime;

                    if (feverAreaTime >= oneReel)
                    {
                        feverAreaTime -= oneReel;
                        CurrentFever = CurrentFever + feverAreaPlusValue;
                        PlayPlusFeverEffect();
                    }
                }
            }
            else // 인장 범위 입장.. 인장 범위를 체크함..
            {
                alreadyFeverArea = true;
                feverAreaTime = 0;
                CurrentFever = CurrentFever + feverAreaPlusValue;
                PlayPlusFeverEffect();
                SingletonMonoBehaviour<BattleUI>.Instance.battleGagues.ShakeBattleGauge(0);
    
            }
        }
        else
        {
            alreadyFeverArea = false;
            feverAreaTime = 0;
        }
    }

    public void PlayPlusFeverEffect()
    {
        feverAreaPlayer.Play(true);
        if (EnableFever)
        {
            return;
        }

        SingletonMonoBehaviour<FeverPlusPool>.Instance.ShowElement();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleUI>.Instance.spotDmgClip);
    }

    public void UpdateFeverGauge()
    {
        // Maps 0..100 points linearly onto the fill: 50 points gives 0.08 + 0.53 × 0.5 = 0.345.
        gauge.fillAmount = FEVER_GAGE_MIN + (FEVER_GAGE_MAX - FEVER_GAGE_MIN) * currentFever * 0.01f;

        if (EnableFever)
        {
            fullEffect.SetActive(true);
            fullEffectGage.fillAmount = 1f;
            StartUseIndicator();
        }
        else
        {
            fullEffect.SetActive(false);
        }
    }
}
