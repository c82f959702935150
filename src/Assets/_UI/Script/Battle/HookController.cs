/*
 * Runs the hook-timing minigame that starts a fish fight. Init resets the gauge and loops the hook
 * marker's miss tween. Each time a tween ends, OnHookTweenEnd flips between the miss and bite
 * phases and sets Battle.battleState to WAIT_HOOK or BITE. When the player hooks, OnHook grades
 * the marker's local y against niceline and perfectline, computes HookDamage and starts the rod
 * and reel bite animations. HookDelay then hands over to the fight, either through the fish's
 * first jump or straight to ShowHookResult and OnFirstJumpEnd. FishFirstMove finally eases the
 * camera and fish into place and calls BattleUI.OnStartBattle.
 */
using System.Collections;
using UnityEngine;

public class HookController : MonoBehaviour
{
    public GameObject bg;
    public UIPlayTween hookPlayer;

    /// <summary>
    /// These are thresholds on the marker's local y. Above niceline grades Good, between the two
    /// lines grades Nice, and below perfectline grades Perfect; with -210 and -290, a y of -250
    /// grades Nice.
    /// </summary>
    public int niceline = -210;
    public int perfectline = -290;

    public GameObject activateLight;
    public GameObject missLight;
    public TweenPosition missXTween;
    public TweenPosition biteXTween;

    public UISprite hookLight;
    public Color badColor;
    public Color goodColor;
    public Color niceColor;
    public Color perfectColor;

    public UIPlayTween perfectPlayer;
    public UIPlayTween nicePlayer;
    public UIPlayTween goodPlayer;

    public UILabel[] dmgLb;
    public UIPlayTween dmgPlayer;

    public ParticleAutoDestructor hookEffect;

    public AudioClip hookClip;
    public AudioClip perfectClip;
    public AudioClip niceClip;
    public AudioClip goodClip;

	public GameObject lines;
	public GameObject rareStamp;
	public GameObject wildStamp;

    State currentState;
    Transform hookTrans;

    /// <summary>
    /// OnHook computes this value, including the grade factor and the random bonus, and writes the
    /// same number to every damage label.
    /// </summary>
    public uint HookDamage { get; set; }
    bool biteSuccess;

    /// <summary>
    /// Holds the grade of the most recent hook. It is static, so it keeps its value across Init
    /// calls and is shared by all controller instances.
    /// </summary>
    public static Result lastResult;

    public enum Result
    {
        Bad = 0,
        Good = 1,
        Nice = 2,
        Perfect = 3,
    }

    /// <summary>
    /// The values double as UIPlayTween tween group ids, so the hook marker plays the tween group
    /// that matches the current phase.
    /// </summary>
    enum State
    {
        MISS =1,
        HOOK=6,
    }

    public static bool OnHookPractice
    {
        get
        {
            return GameManager.gameMode == GameMode.TUTORIAL && StageManager.Instance.tutorialType == TutorialType.Hook;
        }
    }

    void OnDisable()
    {
        // Clearing bInit makes OnHook ignore taps until Init runs again.
        this.bInit = false;
        this.bg.SetActive(false);
    }

    /// <summary>
    /// Resets the per-hook state and starts in the miss phase. hookTrans is cached here and read
    /// every FixedUpdate, so it is set before the object is activated at the end.
    /// </summary>
    public void Init()
    {
        this.lines.SetActive(true);

        this.nicePlayer.gameObject.SetActive(false);
        this.perfectPlayer.gameObject.SetActive(false);
        this.goodPlayer.gameObject.SetActive(false);
        this.dmgPlayer.gameObject.SetActive(false);
        this.hookEffect.gameObject.SetActive(false);

        this.bLookAtHook = false;
        // With fakeMaxCount and fakeCount both 1, the first miss tween to end switches straight to
        // the bite phase. A fakeMaxCount of 3 would add two extra miss cycles first.
        this.fakeMaxCount = 1;
        this.fakeCount = 1;
        this.hookCount = 0;
        this.bInit = true;
		this.biteSuccess = false;
		this.hookTrans = this.hookPlayer.transform;

		this.bg.SetActive(true);

		this.hookPlayer.tweenGroup = (int)State.MISS;
		this.hookPlayer.Play(true);

		this.missLight.SetActive(true);
		this.activateLight.SetActive(false);

        this.currentState = State.MISS;

		this.missXTween.enabled = true;

        this.rareStamp.SetActive(false);
        this.wildStamp.SetActive(false);

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Grading uses the marker's y at the moment of the tap, so the tween is paused first and both
    /// horizontal tweens are stopped.
    /// </summary>
    public void OnHook()
    {
        if (!this.bInit)
        {
            return;
        }

        this.hookPlayer.Pause();

		this.missXTween.enabled = false;
        this.biteXTween.enabled = false;

        float hookpointY = this.hookTrans.localPosition.y;

        uint userHook = Singleton<UserData>.Instance.Strength;

        // Base damage from Strength s is 0.0013·s² + 1.7·s − 170; s = 200 gives 52 + 340 − 170 =
        // 222. HookSetDmg then acts as a percent bonus: with 20, 222 × 120 × 0.01 = 266.
        HookDamage = (uint)(userHook*0.0013f*userHook + userHook*1.7f - 170);

        HookDamage = (uint)(HookDamage * (Singleton<UserData>.Instance.HookSetDmg + 100) * 0.01f);

        this.biteSuccess = true;

        if(ConfigUI.Vibration) Handheld.Vibrate();

        // Each grade multiplies by its own factor from FormulaData and picks its result tween, its
        // sound and the value of lastResult.
        if (hookpointY > this.niceline)
        {
			float bonus = SingletonMonoBehaviour<GameManager>.Instance.FormulaData.hookSetDMGGood;

            HookDamage = (uint)(HookDamage * bonus);
			this.resultPlayer = this.goodPlayer;

            lastResult = Result.Good;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect( BattleUI.Instance.throwClip );
			SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect( this.goodClip);

        }
        else if (hookpointY > this.perfectline)
        {
			float bonus = SingletonMonoBehaviour<GameManager>.Instance.FormulaData.hookSetDMGNice;

            HookDamage = (uint)(HookDamage * bonus);
			this.resultPlayer = this.nicePlayer;
            lastResult = Result.Nice;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect( BattleUI.Instance.throwClip );
			SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect( this.niceClip);
        }
        else if (this.perfectline > hookpointY)  // 퍼펙트 (화면높이 맨 아래)
        {
			float bonus = SingletonMonoBehaviour<GameManager>.Instance.FormulaData.hookSetDMGPerfect;

            HookDamage = (uint)(HookDamage * bonus);
			this.resultPlayer = this.perfectPlayer;
            lastResult = Result.Perfect;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect( BattleUI.Instance.throwClip );
			SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect( this.perfectClip);
        }

        if(this.resultPlayer != null)
        {
            // Adds a random bonus of 0 to 5% in 0.1% steps, because the integer Range excludes 51.
            // When the bonus is nonzero, at least 1 is added; for example 266 × 0.05 adds 13,
            // giving 279.
            float random = (UnityEngine.Random.Range(0, 51) * 0.001f);

            if(random != 0.0f)
            {
                HookDamage += (uint)Mathf.Max(1, HookDamage * random);
            }

            for (int i = 0; i < this.dmgLb.Length; ++i)
            {
                this.dmgLb[i].text = HookDamage.ToString();
            }
        }

        Battle.Instance.rodController.StartBattle();
        Battle.Instance.rodAnimator.SetBool("IsBite", true);
        Battle.Instance.reelAnimator.SetBool("IsBite", true);

        // The handover in HookDelay runs 0.1 s after the rod and reel start their bite animations.
        Invoke("HookDelay", 0.1f );

    }

    /// <summary>
    /// Hides the gauge, switches Battle to CATCH and starts the line. Prize fish skip the first
    /// jump and go straight to the result display and the camera move. Other fish jump first, and
    /// non-normal ones also get the camera locked on them through Update, plus a rare or wild
    /// stamp.
    /// </summary>
    void HookDelay()
    {
        this.hookPlayer.gameObject.SetActive(false);
        this.bg.SetActive(false);

        this.lines.SetActive(false);

        Battle.Instance.battleState = Battle.BattleState.CATCH;

		SingletonMonoBehaviour<FishLineRenderer>.Instance.StartBattle();

        this.bLookAtHook = false;

        if (Battle.Instance.fd.attribute.Prize)
        {
            ShowHookResult();
            OnFirstJumpEnd();
        }
        else
        {
		    if (!Battle.Instance.fd.attribute.Normal)
		    {
		        this.bLookAtHook = true;

		        if (Battle.Instance.fd.attribute.Rare)
		        {
		            this.rareStamp.SetActive(true);
		        }
		        else if (Battle.Instance.fd.attribute.Wild)
		        {
		            this.wildStamp.SetActive(true);
		        }
		    }

			SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.SetFirstJump();
        }
    }

    public void ShowHookResult()
    {
        if(this.resultPlayer == null)
        {
        }
        else
        {
            this.resultPlayer.Play(true);
            this.dmgPlayer.Play(true);
        }
    }

    /// <summary>
    /// Called when a hook marker tween finishes. It advances the miss/bite phase and starts the
    /// tween group for the new phase.
    /// </summary>
    public void OnHookTweenEnd()
    {
		switch(this.currentState)
		{
			case State.MISS :
				this.currentState = State.MISS;

				if (this.fakeCount == this.fakeMaxCount)
				{
					this.fakeCount = 1;
					this.currentState = State.HOOK;
                    Battle.Instance.battleState = Battle.BattleState.BITE;
				}
				else
				{
					this.fakeCount++;
                    Battle.Instance.battleState = Battle.BattleState.WAIT_HOOK;
				}

				break;
			case State.HOOK :
				this.currentState = State.MISS;
                Battle.Instance.battleState = Battle.BattleState.WAIT_HOOK;

                // hookCount counts bite windows that passed without a hook. Once base tutorial 2
                // is finished and two have passed, each further bite ending presses the reel
                // automatically.
                if(BaseTutorial.EndBaseTutorial(2) && this.hookCount >= 2)
                {
                    BattleUI.Instance.reelController.OnPress(true);
                }
                else
                {
                    this.hookCount++;
                }

				break;
		}

		// The miss phase shows the miss light and the miss tween; the bite phase shows the active
		// light and the bite tween.
		int stateToInt = (int)this.currentState;

		this.hookPlayer.tweenGroup = stateToInt;
		this.hookPlayer.Play(true);

		if (stateToInt == (int)State.MISS)
		{
			this.activateLight.SetActive(false);
			this.missLight.SetActive(true);

			this.missXTween.enabled = true;
            this.biteXTween.enabled = false;
		}
		else
		{
			this.activateLight.SetActive(true);
			this.missLight.SetActive(false);

			this.missXTween.enabled = false;
            this.biteXTween.enabled = true;
		}
    }

    /// <summary>
    /// bInit gates OnHook. bLookAtHook makes Update aim the camera at the fish and stops
    /// FixedUpdate from recoloring the hook light.
    /// </summary>
    bool bInit = false;
    bool bLookAtHook = false;

    int fakeCount = 1;
    int fakeMaxCount = 1;

    UIPlayTween resultPlayer;

    /// <summary>
    /// Changed only in OnHookTweenEnd and reset to 0 by Init.
    /// </summary>
    int hookCount = 0;

    void Update()
    {
        if(bLookAtHook)
        {
			SingletonMonoBehaviour<CameraMovement>.Instance.cachedTransform.LookAt( SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.currentFish.sizemaker.parent.position );
        }
    }

    /// <summary>
    /// Colors the hook light each physics step using the same y thresholds as OnHook, so the color
    /// previews the grade a tap would get.
    /// </summary>
    void FixedUpdate()
    {
        if(bLookAtHook) return;

		float hookpointY = this.hookTrans.localPosition.y;

		if (hookpointY > this.niceline)
		{
			this.hookLight.color = this.goodColor;
		}
		else if (hookpointY > this.perfectline)
		{
			this.hookLight.color = this.niceColor;
		}
		else if (this.perfectline > hookpointY)
		{
			this.hookLight.color = this.perfectColor;
		}
    }

    public void HookEffectEnd()
    {
        // biteSuccess is set only by OnHook, so if the effect ends without a hook, the hook is
        // returned as a failure.
        if(biteSuccess)
        {
            if(BaseTutorial.OnTutorial(TutorialIDs.CHAM))
            {
                BaseTutorial.GetInstance<HookTutorial>().EndTutorial();
            }

            // In hook practice, even a successful hook ends the battle with FAIL_HOOK.
            if(OnHookPractice)
            {
                gameObject.SetActive(false);               
                CameraMovement.Instance.StartReleaseZoom(0.2f, (System.Action)null);
                Battle.Instance.EndBattle(Battle.BattleResult.FAIL_HOOK);
            }
        }
        else
        {
            ReturnHook();
        }
    }

    public void ReturnHook()
    {
        // In the CHAM tutorial a miss does not end the battle. Instead a guide text is shown and
        // BattleUI goes back to waiting for a hook.
        if(BaseTutorial.OnTutorial(TutorialIDs.CHAM))
        {
            GirlTextPopup.Create("chaminfo3", true, null);
            BattleUI.Instance.OnWaitHook();
            return;
        }

        gameObject.SetActive(false);
        CameraMovement.Instance.StartReleaseZoom( 0.2f, (System.Action)null );
        Battle.Instance.EndBattle(Battle.BattleResult.FAIL_HOOK);
    }

    public void OnFirstJumpEnd()
    {
        CameraMovement.Instance.HookZoomRelease();

        // Hook practice stops after the camera release, so the fight never starts there.
        if (OnHookPractice)
		{
			return;
		}

        StartCoroutine( FishFirstMove() );
    }

    /// <summary>
    /// Over 0.5 s, moves the fish end point's z toward 26.4, the distance readout toward 50 and the
    /// camera rig toward height 6 and pitch 24. Each lerp uses t = dtime × 2, so it reaches 1 at
    /// 0.5 s.
    /// </summary>
    IEnumerator FishFirstMove()
    {
        bLookAtHook = false;

		Battle.Instance.rodAnimator.SetFloat( "ReleaseSpeed", 1f);
		Battle.Instance.rodAnimator.SetBool( "IsPull", false);
		Battle.Instance.reelAnimator.SetBool( "IsPull", false );

        Battle.Instance.fd.ReadyBattle();

        BattleUI.Instance.fishStateIndicator.EnableFishState( true );

        float dtime = 0.0f;

        Vector3 endPos = SingletonMonoBehaviour<FishLineRenderer>.Instance.fishEndPoint.position;

        float fz = endPos.z;
        float dist = BattleUI.Instance.fishStateIndicator.currentDistance;
        float cp = CameraMovement.Instance.parentTrans.localPosition.y;
        float cr = CameraMovement.Instance.parentTrans.localRotation.eulerAngles.x;


        while (true)
        {
			float cfz = Mathf.Lerp(fz, 26.4f, dtime*2);
            SingletonMonoBehaviour<FishLineRenderer>.Instance.fishEndPoint.position = new Vector3(0, 0, cfz);

            cfz = Mathf.Lerp(dist, 50f, dtime*2);
            BattleUI.Instance.fishStateIndicator.CurrentDistance = cfz;


            cfz = Mathf.Lerp(cp, 6f, dtime*2);
            CameraMovement.Instance.parentTrans.localPosition = new Vector3(0, cfz, -9);

            cfz = Mathf.Lerp(cr, 24, dtime*2);
            CameraMovement.Instance.parentTrans.localRotation = Quaternion.Euler(cfz, 0, 0);

            float cd = BattleUI.Instance.fishStateIndicator.currentDistance;
            Vector3 cpos;
            if (Battle.Instance.fd.attribute.Prize)
            {
                cpos = SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.fishBody.transform.position;
            }
			else
			{
				cpos = SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.currentFish.sizemaker.parent.position;
			}

            // The aim point is lowered by an amount that slides from −1 at distance 0 to the
            // fish's yDelta at maxThrowDistance; at half that distance, it is the midpoint of the
            // two.
            float il = Mathf.InverseLerp(0, Battle.Instance.maxThrowDistance, cd);
            float del = Mathf.Lerp(-1f, SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.yDelta, il);

            cpos.y -= del;

            CameraMovement.Instance.cachedTransform.LookAt(cpos) ;

            // The check comes after the update, so the last frame uses a t of at least 1, which
            // Mathf.Lerp clamps to the exact targets.
            if (dtime >= 0.5f) break;

            dtime += Time.deltaTime;

            yield return null;
        }

        // Hides the controller and hands control to BattleUI to start the fight.
        this.gameObject.SetActive(false);
        BattleUI.Instance.OnStartBattle();
    }
}
