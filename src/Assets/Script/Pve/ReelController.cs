/*
 * Turns presses on the reel button into fishing input and plays the reel's sound, grip turn and
 * gauge updates. OnPress stores the press state and routes by the battle state. In the casting,
 * waiting and bite states a press fires the hook. In the battle state a press or release switches
 * the pull animations, reel audio and camera fever. A release also measures the swipe since the
 * press, which can break a crazy phase, feed a jump swipe or start fever. StartBattle must run
 * before battle input, because it copies the reel and tick durations and the fish data that Update
 * and the release path read.
 */
using UnityEngine;
using System;

public class ReelController : CachedMonoBehaviour
{
	/// <summary>
	/// These three fractions of the screen height or width become pixel thresholds in Awake.
	/// </summary>
	[Range(0,1)]
	public float crazyBreakDragAmount;
	[Range(0,1)]
	public float feverDragAmount;
	[Range(0,1)]
	public float horizontalDragAmount;
	public UIPlayTween pressTweener;
	public UIPlayTween playReelBtn;
	public Transform grip;
	public GameObject pushEffect;
	public GameObject hookRoot;
	public UIPlayTween hookPressEffect;
	public UIPlayTween hookButtonTween;

	private Vector2 pressPosition;
	private Vector2 releasePosition;
	/// <summary>
	/// Swipe thresholds in pixels, computed once in Awake from the screen size at that moment.
	/// </summary>
	private int realCrazyBreakDragAmount;
	private int realFeverDragAmount;
	private int realHorizontalDragAmount;
	/// <summary>
	/// Both are copied from Battle in StartBattle. oneReel is the time for one full grip turn and
	/// the time held between damage hits.
	/// </summary>
	private float oneTick;
	private float oneReel;
	private FishData fd;
	/// <summary>
	/// Counts the unscaled seconds held during battle outside the tutorial. OnPressWaitHook sets it
	/// back to zero when the hook fires.
	/// </summary>
	private float battlePushTime;
	private float pullTime;
	public GameObject reelSprite;
	private bool jumpBonusSuccess;
	public bool isPress{ get; private set;}
	/// <summary>
	/// Counts whole ticks held, truncated by the cast. For example, 2.7 s held with 0.5 s ticks
	/// gives 5.
	/// </summary>
	public uint TotalBattlePushTick{ get{ return (uint)(battlePushTime / oneTick);}}

	private BoxCollider _boxCollider;
	public AudioClip reelClip;
	public AudioClip feverReelClip;
	public AudioClip reelReleaseClip;
	public AudioSource audioSource;
	private bool enableReelClip;

	public bool OnPressReel{ get; private set;}

	/// <summary>
	/// Looks up the BoxCollider on first use and keeps it for later calls.
	/// </summary>
	private BoxCollider boxCollider
	{
		get
		{
			if(_boxCollider == null)
				_boxCollider = gameObject.GetComponent<BoxCollider>();

			return _boxCollider;
		}
	}
	
	void Awake()
	{
		// For example, a screen height of 1080 and a fraction of 0.25 give a 270-pixel threshold.
		realCrazyBreakDragAmount = (int)(Screen.height * crazyBreakDragAmount);
		realFeverDragAmount = (int)(Screen.height * feverDragAmount);
		realHorizontalDragAmount = (int)(Screen.width * horizontalDragAmount);
		enableReelClip = true;

		// Looping keeps the reel clip repeating for as long as the button is held.
		audioSource.loop = true;
		audioSource.volume = 0.3f;
	}

	void OnDisable()
	{
		// Clears the press state, so a pull held when the object was disabled does not continue
		// after it is enabled again.
		isPress = false;
		OnPressReel = false;
		pressTweener.Stop ();
		pushEffect.SetActive(false);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		fd = null;
	}

	public void EnableReel(bool value)
	{
		// Audio is stopped only when the reel is hidden. Enabling it starts no clip.
		if (!value && audioSource != null) {
			audioSource.Stop ();
		}

		cachedGameObject.SetActive(value);
	}

	public void EnableReelSprite(bool value)
	{
		reelSprite.SetActive(value);
	}

	public void HookEnable(bool value)
	{
		// The collider is enabled whether the hook is shown or hidden, so presses reach the reel
		// again.
		boxCollider.enabled = true;

		if(value)
			hookPressEffect.gameObject.SetActive(false);

		hookRoot.SetActive(value);
	}

	public void OnPressWaitHook()
	{
		// Acts only on a press, not a release. The collider is disabled and the hook hidden, so
		// one press fires the hook once, until HookEnable or StartBattle enables the collider
		// again.
		if(isPress)
		{
			SingletonMonoBehaviour<BattleUI>.Instance.hook.OnHook();
			boxCollider.enabled = false;
			hookRoot.SetActive(false);
			battlePushTime = 0.0f;
		}
	}

	public void SetReelClip()
	{
		// When held, plays the fever clip if the fish is in fever, otherwise the normal reel clip.
		// When released, plays the release clip. Does nothing while effects are off or
		// StopReelClip has blocked the reel clip.
		if (ConfigUI.Effect && enableReelClip) {
			if (isPress) {
				audioSource.clip = SingletonMonoBehaviour<Battle>.Instance.fd.isFever ? feverReelClip : reelClip;
			} else {
				audioSource.clip = reelReleaseClip;
			}
			
			audioSource.Play ();
		}
	}

	public void PlayReelClip(bool bPress)
	{
		if (ConfigUI.Effect && enableReelClip) {
			audioSource.clip = !bPress ? reelReleaseClip : reelClip;
			audioSource.Play ();
		}
	}

	public void StopReelClip()
	{
		// Blocks SetReelClip and PlayReelClip until ResumeReelClip is called.
		enableReelClip = false;
		audioSource.Stop ();
	}

	public void ResumeReelClip()
	{
		enableReelClip = true;
	}

	void OnPressBattle()
	{
        pushEffect.SetActive(isPress);
        SingletonMonoBehaviour<Battle>.Instance.rodAnimator.SetBool("IsPull", isPress);
        SingletonMonoBehaviour<Battle>.Instance.reelAnimator.SetBool("IsPull", isPress);
		OnPressReel = isPress;

		SetReelClip ();

		if (isPress)
		{
			pressTweener.Play(true);
			// Both positions are set to the pointer at press time, so the drag measured on release
			// starts from this press.
			pressPosition = Input.mousePosition;
			releasePosition = Input.mousePosition;

			if(fd.isFever)
			{
				SingletonMonoBehaviour<CameraMovement>.Instance.StartFever();
			}
		}
		else
		{
		    SingletonMonoBehaviour<Battle>.Instance.rodAnimator.SetFloat("ReleaseSpeed", 2.0f);
			pullTime = 0.0f;

			SingletonMonoBehaviour<CameraMovement>.Instance.StopFever();
			pressTweener.Stop();
			releasePosition = Input.mousePosition;
			// Screen y grows upward, so a positive dragAmountY is an upward swipe. For example, a
			// press at y=200 and a release at y=600 give 400, which is enough to break with a 270
			// threshold if the sideways drift stays within the horizontal threshold.
			float dragAmountY = releasePosition.y - pressPosition.y;
			float dragAmountX = releasePosition.x - pressPosition.x;

			pressPosition = releasePosition;
			if(fd.goingCrazy)
			{
				// If EndTutorial returns false for the crazy tutorial, the release ends here with
				// no break or fever check.
				if(!(BaseTutorial.EndTutorial(TutorialIDs.CRAZY)))
				{
					return;
				}
				
				if(dragAmountY >= realCrazyBreakDragAmount && Mathf.Abs(dragAmountX) <= realHorizontalDragAmount)
				{
					SingletonMonoBehaviour<BattleUI>.Instance.OnBreakCrazy();
					// Returning here stops the swipe that broke the crazy phase from also starting
					// fever.
					return;
				}
			}
			else if(fd.isJump)
			{
				SingletonMonoBehaviour<BattleUI>.Instance.jumpIndicator.processJumpSwipe(dragAmountX, dragAmountY);
			}

			if(SingletonMonoBehaviour<BattleUI>.Instance.feverGauge.EnableFever)
			{
				// Fever needs a downward swipe. For example, a press at y=800 and a release at
				// y=400 give -400, which passes a 300-pixel threshold. A swipe that missed the
				// crazy break, or one used for a jump, can still reach this check.
				if(dragAmountY < 0 && Mathf.Abs(dragAmountY) >= realFeverDragAmount && Mathf.Abs(dragAmountX) <= realHorizontalDragAmount)
				{
					SingletonMonoBehaviour<BattleUI>.Instance.feverGauge.SetFever();
				}
			}
		}
	}

	public void OnPress(bool isPress)
	{
		// The flag is stored first because both handlers read it. States other than the four
		// listed ignore the press.
		this.isPress = isPress;

        switch (SingletonMonoBehaviour<Battle>.Instance.battleState)
		{
			case Battle.BattleState.CASTING:
			case Battle.BattleState.WAIT_HOOK:
			case Battle.BattleState.BITE:
				OnPressWaitHook();
				break;
			case Battle.BattleState.BATTLE:
				OnPressBattle();
				break;
		}
	}

	public void StartBattle()
	{
		// Enables input, shows the reel, clears any stale press and copies the timings and fish
		// data that Update needs during battle.
		boxCollider.enabled = true;
		EnableReelSprite(true);
		EnableReel(true);
		isPress = false;
		pullTime = 0.0f;
        oneReel = SingletonMonoBehaviour<Battle>.Instance.oneReel;
        oneTick = SingletonMonoBehaviour<Battle>.Instance.oneTick;
        fd = SingletonMonoBehaviour<Battle>.Instance.fd;
        
		SingletonMonoBehaviour<BattleUI>.Instance.battleGagues.ResetBattleGage();
	}

	public void OnPressTweenEnd()
	{
		HookEnable(false);
	}

	void Update()
	{
        // Runs only while a Battle exists and is in the battle state. The tutorial branch skips
        // the pushed-time count and the fish state indicator, and checks spots only for the Spot
        // tutorial type.
        if (SingletonMonoBehaviour<Battle>.Instance != null && SingletonMonoBehaviour<Battle>.Instance.battleState == Battle.BattleState.BATTLE)
		{
			if(GameManager.gameMode == GameMode.TUTORIAL)
			{
				Vector3 angles = grip.localEulerAngles;

				if (isPress)
				{
					SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.SetDistanceFlag(-1);
					// The grip turns 360/oneReel degrees per second. With oneReel = 2 it turns 180
					// degrees per second, or one full turn in 2 seconds. Holding turns it one way
					// and releasing turns it back.
					angles.z -= Time.deltaTime * 360.0f / oneReel;

					pullTime += Time.deltaTime;
					if(pullTime >= oneReel)
					{
						// Subtracting keeps the leftover time. With oneReel = 1, a pullTime of
						// 1.03 becomes 0.03. At most one damage hit is dealt per frame.
						pullTime -= oneReel;
						fd.SetDamage(fd.dmgColor);
					}
				}
				else
				{
					SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.SetDistanceFlag(1);
					angles.z += Time.deltaTime * 360.0f / oneReel;
				}
				
				// The gauges move only when the tension gauge's Pull returns true for this frame.
				if(SingletonMonoBehaviour<BattleUI>.Instance.tensionGauge.Pull(isPress))
				{
					if(Singleton<StageManager>.Instance.tutorialType == TutorialType.Spot)
					{
                        SingletonMonoBehaviour<BattleUI>.Instance.spotGenerator.Check(isPress);
					}
					
                    SingletonMonoBehaviour<BattleUI>.Instance.battleGagues.MoveBattleGage(isPress);
				}

				grip.localRotation = Quaternion.Euler(0.0f, 0.0f, angles.z);
			}
			else
			{
				Vector3 angles = grip.localEulerAngles;

				if (isPress)
				{
				    // Unscaled time keeps this count tied to real time even if the time scale
				    // changes.
				    battlePushTime += Time.unscaledDeltaTime;
					SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.SetDistanceFlag(-1);
					angles.z -= Time.deltaTime * 360.0f / oneReel;

					pullTime += Time.deltaTime;
					if(pullTime >= oneReel)
					{
						pullTime -= oneReel;
						fd.SetDamage(fd.dmgColor);
					}
				}
				else
				{
					SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.SetDistanceFlag(1);
					angles.z += Time.deltaTime * 360.0f / oneReel;
				}

				if(SingletonMonoBehaviour<BattleUI>.Instance.tensionGauge.Pull(isPress))
				{
                    SingletonMonoBehaviour<BattleUI>.Instance.spotGenerator.Check(isPress);
                    SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.SetDistance(isPress);
                    SingletonMonoBehaviour<BattleUI>.Instance.battleGagues.MoveBattleGage(isPress);
				}

				grip.localRotation = Quaternion.Euler(0.0f, 0.0f, angles.z);
			}
		}
	}

	public void StopReelTween()
	{
		playReelBtn.Stop();
	}

	public void PlayReelTween(int group = 0)
	{
		// Stopping and resetting first makes the tween restart from its beginning with the new
		// group.
		playReelBtn.Stop();
		playReelBtn.tweenGroup = group;
		playReelBtn.ResetToBeginning();
		playReelBtn.Play(true);
	}
}
