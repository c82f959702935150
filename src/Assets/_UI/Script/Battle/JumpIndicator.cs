/*
 * Runs the swipe challenge shown while a fish jumps. SetJumpSwipe picks a random direction and
 * shows the arrow. OnEnterArrow opens the swipe window, or starts the jump tutorial if it is not
 * yet completed; OnExitArrow closes the window and OnFinishArrow reports a miss. Presses on
 * touchBox reach OnPress, which turns the drag into gaps for processJumpSwipe, and processSwipe
 * records a success, plays the bonus and reel tween and locks out further swipes. OnJumpEnd then
 * stuns the fish on success or makes it crazy otherwise.
 */
using UnityEngine;

public class JumpIndicator : MonoBehaviour
{
	public GameObject jumpArrow;
    public BoxCollider touchBox;

	public AudioClip successClip;
	public AudioClip failClip;

	public GameObject jumpBonusRoot;
	public UIPlayTween jumpBonusPerfect;

    [Range(0.0f, 1.0f)]
	public float jumpDragAmount;

    [Range(0.0f, 1.0f)]
	public float verticalDragAmount;
	int realJumpDragAmount;
	int realVerticalDragAmount;

	SwipeDirection swipeDir = SwipeDirection.NONE;
	float swipeTime = 0.0f;
	bool bSwipeSuccess = false;

	bool bSwipeProcess = false;
	bool bSwipeTime = false;

    Vector2 pressPosition;
    Vector2 releasePosition;

    enum SwipeDirection
    {
        LEFT = -1,
        NONE = 0,
        RIGHT = 1,
    }

    public static bool OnJumpPractice
    {
        get
        {
            return GameManager.gameMode == GameMode.TUTORIAL && StageManager.Instance.tutorialType == TutorialType.Jump;
        }
    }

	void Awake()
	{
        // Drag thresholds are stored as fractions of the screen and converted to pixels once. With
        // a width of 1280 and a jumpDragAmount of 0.1, a swipe needs 128 px horizontally.
        realJumpDragAmount = (int)(Screen.width * jumpDragAmount);
        realVerticalDragAmount = (int)(Screen.height*verticalDragAmount);

		InitJumpSwipe();
	}

	public void InitJumpSwipe()
	{
        touchBox.enabled = false;

		swipeDir = SwipeDirection.NONE;
		bSwipeSuccess = false;

		bSwipeProcess = false;
		bSwipeTime = false;

		jumpArrow.SetActive( false );
	}

	public void SetJumpSwipe()
	{
        BattleUI.Instance.feverGauge.StopUseIndicator();

		InitJumpSwipe();

		// Range(0, 100) gives 0 to 99, so 51 of the values pick RIGHT and 49 pick LEFT.
		swipeDir = (SwipeDirection)((Random.Range(0, 100)) <= 50 ? SwipeDirection.RIGHT : SwipeDirection.LEFT);

		Play(swipeDir);
	}

	public void StopJumpSwipe()
	{
		jumpArrow.SetActive ( false );
	}

	void Play( SwipeDirection dir )
	{
		bSwipeTime = false;

		// LEFT mirrors the arrow by flipping its x scale; NONE leaves the arrow hidden.
		if (dir == SwipeDirection.LEFT)
		{
			jumpArrow.GetComponent<Transform>().localScale = new Vector3(-1.0f, 1.0f, 1.0f);
			jumpArrow.SetActive( true );
		}
		else if (dir == SwipeDirection.RIGHT)
		{
			jumpArrow.GetComponent<Transform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
			jumpArrow.SetActive( true );
		}
	}

	public void OnEnterArrow()
	{
        // Until the jump tutorial is completed, the tutorial popup opens instead of the swipe
        // window.
        if (!BaseTutorial.EndTutorial(TutorialIDs.JUMP))
		{
			JumpTutorial.Create();
		}
		else
		{
			StartSwipe();
		}
	}

	public void OnExitArrow()
	{
		EndSwipe();
	}

	public void OnFinishArrow()
	{
		processSwipe(false);
	}

	public void StartSwipe()
	{
        touchBox.enabled = true;
		bSwipeTime = true;
	}

	public void EndSwipe()
	{
        touchBox.enabled = false;
		bSwipeTime = false;
	}

	// 물고기 점프가 끝나면 호출
	public void OnJumpEnd()
	{
		// Resets timeScale to 1, whatever it was during the jump.
		Time.timeScale = 1.0f;

		CameraMovement.Instance.JumpZoomRelease();

		if (bSwipeSuccess)
		{
			Battle.Instance.fd.SetJumpAndStun();
		}
		else
		{
			Battle.Instance.fd.SetJumpAndCrazy();

			// Until the fish-state tutorial is completed, a missed swipe pauses the crazy
			// indicator and opens that tutorial.
			if (!BaseTutorial.EndTutorial(TutorialIDs.FISHSTATE)) // 차밍 상태 표시 튜토리얼 컴플리트 상태 확인
			{
                BattleUI.Instance.crazyIndicator.Pause = true;

				FishStateTutorial.Create();
			}
		}

        BattleUI.Instance.feverGauge.StartUseIndicator();
	}

	/// <summary>
	/// Forces a successful swipe only while the window is open and no swipe has succeeded yet, and
	/// returns whether it did so.
	/// </summary>
	public bool AutoSwipe()
	{
		if (!bSwipeTime) return false;
		if (bSwipeProcess) return false;

		processSwipe(true);

		return true;
	}

	void processSwipe( bool bSuccess )
	{
		// bSwipeProcess is set only on success. Misses can therefore repeat while the window is
		// open, but a success is final until InitJumpSwipe runs.
		if (bSwipeProcess) return;

		if (BaseTutorial.OnTutorial(TutorialIDs.JUMP))
		{
			if (bSuccess)
			{
				BaseTutorial.GetInstance<JumpTutorial>().EndTutorial();
                bSwipeSuccess = bSuccess;
			}
			else
			{
				// During the jump tutorial a miss is not recorded. A guide text is shown instead,
				// and its callback reopens the window.
				GirlTextPopup.Create("jumptutorial3girltext", true, StartSwipe);
				return;
			}
		}

        bSwipeSuccess = bSuccess;

		if (bSuccess)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect( this.successClip );

			Battle.Instance.fd.stunCount++;
			jumpBonusRoot.SetActive( true );

            jumpArrow.SetActive(false);

			jumpBonusPerfect.Play(true);

			// Each direction plays its own reel tween group.
			if (swipeDir == SwipeDirection.LEFT)
			{
				BattleUI.Instance.reelController.PlayReelTween( 12 );
			}
			else
			{
				BattleUI.Instance.reelController.PlayReelTween( 13 );
			}

			bSwipeProcess = true;

			EndSwipe();
		}
	}

    /// <summary>
    /// NGUI sends the press and the release on touchBox, and the release position minus the press
    /// position gives the drag.
    /// </summary>
    private void OnPress(bool press)
    {
        if (press)
        {
            pressPosition = (Vector2)Input.mousePosition;
            releasePosition = (Vector2)Input.mousePosition;
        }
        else
        {
            releasePosition = (Vector2)Input.mousePosition;

            float gapX = releasePosition.x - pressPosition.x;
            float gapY = releasePosition.y - pressPosition.y;

            processJumpSwipe(gapX, gapY);
        }
    }

    /// <summary>
    /// Mostly vertical drags are ignored entirely. A horizontal drag shorter than
    /// realJumpDragAmount, or in the wrong direction, counts as a miss. For example, with LEFT and
    /// a 128 px threshold, pressing at x 400 and releasing at 250 gives gapx −150, which is a
    /// success.
    /// </summary>
    public void processJumpSwipe( float gapx, float gapy )
    {
        if (bSwipeTime)
        {
            if( Mathf.Abs( gapx ) < Mathf.Abs( gapy ) )
                return;

            if( swipeDir != SwipeDirection.NONE && Mathf.Abs( gapx ) >= realJumpDragAmount)
            {
                if (swipeDir == SwipeDirection.LEFT)
                {
                    if (gapx < 0)
                    {
                        processSwipe(true);
                    }
                    else
                    {
                        processSwipe(false);
                    }
                }
                else if (swipeDir == SwipeDirection.RIGHT)
                {
                    if (gapx > 0)
                    {
                        processSwipe(true);
                    }
                    else
                    {
                        processSwipe(false);
                    }
                }
            }
            else
            {
                processSwipe(false);
            }
        }
    }
}
