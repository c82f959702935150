/*
 * Plays the reel automatically during a battle and manages the auto button and its charge lamps.
 * Awake caches the battle UI parts from the Battle and BattleUI singletons. Init resets the button
 * and lamps for each battle and restores the saved on state for players whose MemberGrade is not
 * 0. The on and off buttons switch the autoOn flag, and Update reads that flag each frame, presses
 * or releases the reel in a fixed order of priority, and stops at the first case that applies.
 */
using UnityEngine;

public class AutoFishing : CachedMonoBehaviour
{
	public GameObject autoBtnOn;
	public GameObject autoBtnOff;
	public GameObject blocker;

    public GameObject[] gageFrame;
    public GameObject[] gageLamp;
    public GameObject autoReady;
    public TweenAlpha autoEnable;

    ReelController reel;
    JumpIndicator jump;
    TensionGauge tension;
    FishData fish;
    CrazyIndicator crazy;
    FeverGauge fever;
    SpotArea spot;

    /// <summary>
    /// Number of charges needed to turn auto on, cast to a byte. The gauge arrays must hold at
    /// least five entries and at least this many.
    /// </summary>
    byte _fullAutoCount = 0;

    bool autoOn = false;
    /// <summary>
    /// There is no getter, so reads go through the autoOn field. The pause button stays hidden
    /// while auto is on.
    /// </summary>
    bool AutoOn
    {
        set
        {
            autoOn = value;
            blocker.SetActive(value);
            autoBtnOn.SetActive(value);
            autoBtnOff.SetActive(!value);
            BattleUI.Instance.pauseBtn.SetActive(!value);
        }
    }

    /// <summary>
    /// The Battle and BattleUI instances must already exist when this component wakes.
    /// </summary>
    void Awake()
    {
        reel = BattleUI.Instance.reelController;
        jump = BattleUI.Instance.jumpIndicator;
        tension = BattleUI.Instance.tensionGauge;
        fish = Battle.Instance.fd;
        crazy = BattleUI.Instance.crazyIndicator;
        fever = BattleUI.Instance.feverGauge;
        spot = BattleUI.Instance.spotGenerator;
    }

    public void Init()
    {        
        _fullAutoCount = (byte)GameManager.fullAutoCount;

        Battle.Instance.UseAutoFishing = false;

		AutoOn = false;

		// Turns off all five frames and lamps first so nothing from the last battle stays lit.
		for (int i=0; i<5; ++i)
		{
			gageFrame[i].SetActive(false);
			gageLamp[i].SetActive(false);
		}

        if (GameManager.gameMode == GameMode.TUTORIAL)
        {
            cachedGameObject.SetActive(false);
            return;
        }

        for (int i = 0; i < _fullAutoCount; ++i)
        {
            if (i < _fullAutoCount)
            {
                gageFrame[i].SetActive(true);
            }
        }

        SetAutoCount(Singleton<UserData>.Instance.AutoCount);

        if (Singleton<UserData>.Instance.MemberGrade != 0)
            AutoOn = PlayerPrefs.GetInt("AUTOON", 0) == 1;
    }

    /// <summary>
    /// Only turns lamps on and never off, so lowering the count needs the caller to clear lamps
    /// first, as OnAutoOffBtn does. The tween and ready marker show once count reaches the full
    /// count.
    /// </summary>
    public void SetAutoCount(byte count)
    {
        for (int i = 0; i < count; ++i)
        {
            gageLamp[i].SetActive(true);
        }
        
        if(count >= _fullAutoCount)
        {
            autoEnable.enabled = true;
            autoEnable.Play(true);
            autoReady.SetActive(true);
        }
        else
        {
            autoEnable.enabled = false;
            autoEnable.ResetToBeginning();
            autoReady.SetActive(false);
        }
    }

    public void OnAutoOnBtn()
    {
		if(Singleton<UserData>.Instance.AutoCount >= _fullAutoCount) {
            AutoOn = true;
            Battle.Instance.UseAutoFishing = true;

            if(Singleton<UserData>.Instance.MemberGrade != 0)
                PlayerPrefs.SetInt("AUTOON", 1);
        }
		else
		{
            ToastManager.Instance.SetToast(Localization.Get("disableautofishing"));
		}

		PopupManager.Instance.PlayPositive();
    }

    /// <summary>
    /// Players with a nonzero MemberGrade keep their charges and only save the off state; all other
    /// players lose every charge. Releasing the reel stops a press held by auto play.
    /// </summary>
    public void OnAutoOffBtn()
    {
		if(Singleton<UserData>.Instance.MemberGrade != 0)
        {
            PlayerPrefs.SetInt("AUTOON", 0);
        }
		else
		{
            for (int i = 0; i < _fullAutoCount; ++i)
            {
                gageLamp[i].SetActive(false);
            }
            Singleton<UserData>.Instance.AutoCount = 0; 

            SetAutoCount(Singleton<UserData>.Instance.AutoCount);
		}
            
        AutoOn = false;
        reel.OnPress(false);

        PopupManager.Instance.PlayNagative();
    }

    void Update()
    {
        if (Battle.Instance != null && Battle.Instance.startGame)
        {
            // Holds the reel down once the fish's HP reaches zero, even when auto is off.
            if (fish.currentHP <= 0f)
            {
                if (!reel.isPress)
                    reel.OnPress(true);
                return;
            }

            if (!autoOn)
                return;

            if (jump.AutoSwipe())
            {
                reel.OnPress(false);

                return;
            }

            if (crazy.FillGauge)
            {
                BattleUI.Instance.OnBreakCrazy();
                return;
            }

            if (fever.EnableFever)
            {
                fever.SetFever();
                reel.OnPress(false);
                return;
            }

            if (fish.isFever)
            {
                if (!reel.isPress)
                    reel.OnPress(true);

                return;
            }

            // Uses a band of 5 on each side of the spot center. With a center of 40, the reel is
            // released above 45 and pressed below 35, and between those values nothing changes.
            if (spot.SpotOn)
            {
                if (reel.isPress)
                {
                    if(tension.GaugeAngle > spot.SpotCenter + 5f)
                    {
                        reel.OnPress(false);
                    }
                }
                else
                {
                    if(tension.GaugeAngle < spot.SpotCenter - 5f)
                    {
                        reel.OnPress(true);
                    }
                }
            
                return;
            }

            // Releases when the tension ratio passes feverChargeRange and presses below 0.72 or
            // while the fish is stunned; between those values the reel keeps its current state.
            if (reel.isPress)
            {
                if (tension.GaugeRatio > BattleUI.Instance.feverGauge.feverChargeRange)
                {
                    reel.OnPress(false);
                }
            }
            else
            {
                if (tension.GaugeRatio < 0.72f || fish.isStun)
                {
                    reel.OnPress(true);
                }
            }
        }
    }
}
