/*
 * Runs a repeating timing window on the tension gauge. SpotGenerator waits, picks a random arc and
 * opens two pins around it. It then shrinks the arc to nothing over a few seconds, noting each
 * frame whether the gauge angle lies inside. While the window is open, Check turns time spent
 * inside into pooled effects and AddSpotDamage sums damage into a floating label. When the arc
 * closes, OnSpotSuccess sends that label toward the fish indicator and queues the next cycle, and
 * OnEndPlaySpotDmg applies the total to the fish. OnEnable starts the cycle and OnDisable stops
 * it.
 */
using UnityEngine;
using System.Collections;

public class SpotArea : CachedMonoBehaviour
{
	public const int PIN_ROTATE_MIN = -60;
	public const int PIN_ROTATE_MAX = 60;

	public TweenRotation startPin;
	public TweenRotation endPin;

	public GameObject spotDamage;
	public UIPlayTween playerSpotDmg;
	public TweenPosition posTweenSpotDmg;
	public UILabel txtSpotDmg;

	public TweenScale scaleTweenSpotDmg;

	public Transform targetPos;

	public UIPlayTween playerTotalDmg;
	public UILabel[] labelTotalDmg;

	private int totalDmg;

	private bool bSpotOn;
	public bool SpotOn
	{
		get { return bSpotOn; }
		set 
		{ 
			bSpotOn = value;

			startPin.gameObject.SetActive(value);
			endPin.gameObject.SetActive(value);
		}
	}

	public float SpotStartAngle { get; private set; }
	public float SpotEndAngle { get; private set; }
	public float SpotCenter { get; private set; }

	private float pullTime;
	private float oneReel;

	private bool _spotAreaEnter;
	/// <summary>
	/// Each assignment also toggles the fever screen effect and the gauge's spot edge marker, so
	/// both follow the gauge entering or leaving the arc.
	/// </summary>
	public bool SpotAreaEnter
	{
		get { return _spotAreaEnter;}
		private set
		{
			_spotAreaEnter = value;
			SingletonMonoBehaviour<BattleUI>.Instance.feverGauge.FeverScreenEffectOn = value;
			SingletonMonoBehaviour<BattleUI>.Instance.tensionGauge.spotEdge.gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// True only in tutorial mode on the spot tutorial, the same test that picks the shorter delays
	/// in OnEnable and OnSpotSuccess.
	/// </summary>
	public static bool OnSpotPractice
	{
		get
		{
			if ( GameManager.gameMode == GameMode.TUTORIAL )
			{
				if( StageManager.Instance.tutorialType == TutorialType.Spot )
				{
					return true;
				}
			}
			return false;
		}
	}


	void OnEnable()
	{
		playerSpotDmg.ResetToBeginning();
		playerTotalDmg.ResetToBeginning();

		oneReel = SingletonMonoBehaviour<Battle>.Instance.oneReel;
		pullTime = 0.0f;

		// In tutorial mode only the spot tutorial starts a cycle, after 2 s. Every other mode uses
		// the normal delay from Play.
		if ( GameManager.gameMode == GameMode.TUTORIAL )
		{
			if( StageManager.Instance.tutorialType == TutorialType.Spot )
			{
				StartCoroutine(SpotGenerator(2.0f));
			}
		}
		else
		{
			Play();
		}
	}
	
	void OnDisable()
	{
		spotDamage.SetActive(false);
		Stop();
	}

	public void Play()
	{
		// The delay is TGSpotAppearDelay ticks, turned into seconds by multiplying by oneTick.
		StartCoroutine(SpotGenerator(SingletonMonoBehaviour<GameManager>.Instance.FormulaData.TGSpotAppearDelay * SingletonMonoBehaviour<Battle>.Instance.oneTick));
	}

	/// <summary>
	/// Stopping all coroutines cancels pending waits and the shrinking loop, so no OnSpotSuccess
	/// follows.
	/// </summary>
	public void Stop()
	{
		SpotOn = false;

		StopAllCoroutines();
	}

	private IEnumerator SpotGenerator(float time)
	{
		yield return new WaitForSeconds(time);

		spotDamage.SetActive(false);
		spotDamage.transform.localPosition = new Vector3(0, 0, 0);
		totalDmg = 0;

		posTweenSpotDmg.from = new Vector3(0, 0, 0);
		posTweenSpotDmg.to = new Vector3(0, 0, 0);

		txtSpotDmg.alpha = 0.0f;
		txtSpotDmg.text = "0";

		SpotOn = false;
		pullTime = 0.0f;

		// The integer overload of Random.Range is used, so the window lasts 2, 3 or 4 seconds.
		float durtime = Random.Range(2, 5);

		// The width is an even number from 40 to 58 degrees. The centre is drawn so the arc fits
		// inside the middle 80 of a 120-degree range: width 40 puts the centre in [-20, 20], width
		// 58 in [-11, 11].
		float spot_angle = 40 + Random.Range(0, 10) * 2;
		float spot_angle_half = spot_angle * 0.5f;
		float rotate_fullrange = Mathf.Abs(120);
		float rotate_range = rotate_fullrange - 40.0f;
		float rotate_center = Random.Range(spot_angle_half, rotate_range - spot_angle_half) - rotate_range * 0.5f;

		startPin.from = new Vector3(0, 0, rotate_center);
		endPin.from = new Vector3(0, 0, rotate_center);

		startPin.to = new Vector3(0, 0, rotate_center + spot_angle_half);
		endPin.to = new Vector3(0, 0, rotate_center - spot_angle_half);

		startPin.gameObject.SetActive(true);
		startPin.ResetToBeginning();
		
		endPin.gameObject.SetActive(true);
		endPin.ResetToBeginning();

		// 타이밍을 맞추기 위해
		float waitTime = 0.5f;
		// These waits use unscaled time, so they still finish while timeScale is 0.
		while( waitTime > 0.0f )
		{
			waitTime -= Time.unscaledDeltaTime;
			yield return null;
		}

		// Until the spot tutorial is completed, and never on a crazy fish, time and the reel clip
		// are frozen while a text shows. OnEndGirlText undoes both.
		if ( !BaseTutorial.EndTutorial( TutorialIDs.SPOTAREA ) && SingletonMonoBehaviour<Battle>.Instance.fd.isCrazy == false )
		{
				Time.timeScale = 0;
				SingletonMonoBehaviour<BattleUI>.Instance.reelController.StopReelClip();
				GirlTextPopup.Create( "spottutorial1girltext", false, OnEndGirlText );
		}

		startPin.PlayForward();
		endPin.PlayForward();

		waitTime = 0.2f;
		while( waitTime > 0.0f )
		{
			waitTime -= Time.unscaledDeltaTime;
			yield return null;
		}

		float dtime = durtime;
		float angle_rate = spot_angle;

		// Pin rotations become gauge angles through |r - 90|. Every pin angle here is at most 40,
		// so the absolute value flips the order. For example, centre 0 and half-width 20 give
		// SpotStartAngle 70 and SpotEndAngle 110.
		SpotCenter = Mathf.Abs(rotate_center - 90.0f);

		SpotOn = true;
		while(true)
		{
			// `it` falls from 1 to 0 as dtime runs down, so the arc narrows linearly from full
			// width to zero.
			float it = Mathf.InverseLerp(0.0f, durtime, dtime);

			spot_angle = Mathf.LerpAngle(0, angle_rate, it);
			spot_angle_half = spot_angle * 0.5f;

			startPin.cachedTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, rotate_center + spot_angle_half);
			endPin.cachedTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, rotate_center - spot_angle_half);


			// 게이지 액션과 스팟이 만났는가 계산
			SpotStartAngle = Mathf.Abs(rotate_center + spot_angle_half - 90.0f);
			SpotEndAngle = Mathf.Abs(rotate_center - spot_angle_half - 90.0f);

			SpotAreaEnter = (SpotStartAngle <= SingletonMonoBehaviour<BattleUI>.Instance.tensionGauge.GaugeAngle && 
				SingletonMonoBehaviour<BattleUI>.Instance.tensionGauge.GaugeAngle <= SpotEndAngle);

			// Leaving the arc discards partial pull time, so an effect needs oneReel seconds of
			// unbroken stay inside.
			if(!SpotAreaEnter )
			{
				pullTime = 0f;
			}

			// The break comes after a zero-width frame, so the loop always ends in OnSpotSuccess,
			// whether or not the gauge ever entered. The countdown below uses scaled time and
			// pauses at timeScale 0.
			if( dtime <= 0.0f )
			{
				break;
			}

			dtime -= Time.deltaTime;
			yield return null;
		}

		OnSpotSuccess();
	}

	private void OnEndGirlText()
	{
		SingletonMonoBehaviour<BattleUI>.Instance.reelController.ResumeReelClip();

		BaseTutorial.CompleteTutorail( TutorialIDs.SPOTAREA );

		Time.timeScale = 1;
	}

	/// <summary>
	/// The damage flight plays only if damage was accumulated. The flags are cleared and a new
	/// cycle is queued either way.
	/// </summary>
	private void OnSpotSuccess()
	{
		if( totalDmg > 0 )
		{
			targetPos.position = SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.transform.position;
			// The target is the fish indicator's position, moved 200 units down in targetPos's
			// parent space.
			targetPos.localPosition = new Vector3(targetPos.localPosition.x, targetPos.localPosition.y - 200.0f);
			
			posTweenSpotDmg.from = spotDamage.transform.localPosition;
			posTweenSpotDmg.to = targetPos.localPosition;
			
			playerSpotDmg.Play(true);
		}	
		
		SpotOn = false;

		SpotAreaEnter = false;

		pullTime = 0f;

		if( GameManager.gameMode == GameMode.TUTORIAL && StageManager.Instance.tutorialType == TutorialType.Spot )
		{
			StartCoroutine(SpotGenerator(1.0f));
		}
		else
		{
			StartCoroutine(SpotGenerator(SingletonMonoBehaviour<Battle>.Instance.SpotGenerationTime));
		}
	}

	/// <summary>
	/// Adds frame time only while the window is open and the gauge is inside. Each full oneReel
	/// emits one effect and keeps the remainder: oneReel 0.5 with pullTime 0.52 gives one effect
	/// and carries 0.02.
	/// </summary>
	public void Check(bool isPull)
	{
		if( SpotOn == true && SpotAreaEnter == true )
		{
			pullTime += Time.deltaTime;

			// 장력게이지에 보여줄 데미지 표현
			if ( oneReel <= pullTime ) 
			{
				pullTime -= oneReel;
				SingletonMonoBehaviour<SpotPlusPool>.Instance.ShowElement(SingletonMonoBehaviour<BattleUI>.Instance.tensionGauge.GaugeEdgePosition, txtSpotDmg.cachedTransform.position);
			}
		}
	}
	
	/// <summary>
	/// Ignored when no window is open. The first hit shows the label, and every hit updates the
	/// total and restarts the scale pulse.
	/// </summary>
	public void AddSpotDamage(int value)
	{
		if( SpotOn == true )
		{
			totalDmg += value;

			if( spotDamage.activeSelf == false )
			{
				spotDamage.SetActive(true);
				txtSpotDmg.alpha = 1.0f;
			}

			txtSpotDmg.text = totalDmg.ToString();

			scaleTweenSpotDmg.ResetToBeginning();
			scaleTweenSpotDmg.PlayForward();
		}
	}

	/// <summary>
	/// Finishes the flight: it hides the floating label, copies the total into every total label,
	/// plays their tween, passes the total to the fish data and shakes the camera.
	/// </summary>
	public void OnEndPlaySpotDmg()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect( SingletonMonoBehaviour<BattleUI>.Instance.spotDmgClip );
		
		txtSpotDmg.alpha = 0.0f;

		for( int i=0 ; i<labelTotalDmg.Length ; ++i )
			labelTotalDmg[i].text = totalDmg.ToString();
		
		spotDamage.SetActive(false);
		playerTotalDmg.Play(true);
		
		SingletonMonoBehaviour<Battle>.Instance.fd.SetSpotDamage(totalDmg);
		
		SingletonMonoBehaviour<CameraMovement>.Instance.StartShake();
	}
}
