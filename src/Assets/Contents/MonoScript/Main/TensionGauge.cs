/*
 * Drives the line tension meter during battle. Tension lives in currentTension, capped at the
 * line's limit, and shows as its ratio mapped onto the 0.17–0.83 span of an NGUI progress bar.
 * Pull, called with the press state, raises or lowers tension by a per-frame rate, ends the battle
 * when the bar stays at the top, and feeds the fever gauge and camera zoom. GaugeAngle and
 * GaugeEdgePosition turn the bar value into an angle and an arc point for the spot window.
 * OnStartBattle must run first, since it loads the fish data, limit and tick length that Pull
 * divides by.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
 
[RequireComponent(typeof(UISprite))]
public class TensionGauge : MonoBehaviour
{
	public const float TENSION_GAGE_MIN = 0.17f;
	public const float TENSION_GAGE_MAX = 0.83f;

	[Range(TensionGauge.TENSION_GAGE_MIN, TensionGauge.TENSION_GAGE_MAX)]
	public float safeRange;
	[Range(TensionGauge.TENSION_GAGE_MIN, TensionGauge.TENSION_GAGE_MAX)]
	public float warnRange;
	public Color safeColor;
	public Color warnColor;
	public Color dangColor;
	public Color safeColorWheel;
	public Color warnColorWheel;
	public Color dangColorWheel;

	public UI2DSprite wheelColor;

	public Transform tensionEdge;
	public Transform spotEdge;

	public UIProgressBar gauge;

	protected float currentTension;
	private uint tensionInc;
	protected ObscuredUInt lineTension;
	protected float oneTick;
	private FishData fd;

	public float GaugeRatio
	{
		get { return gauge.value; }
	}

	

	/// <summary>
	/// Gives 0–180 degrees: the bar limits 0.17 and 0.83 map to 30.6 and 149.4, and 0.5 maps to 90.
	/// </summary>
	public float GaugeAngle
	{
		get
		{
			return Mathf.LerpAngle(0.0f, 180.0f, gauge.value);
		}
	}

	/// <summary>
	/// Moves tensionEdge onto an arc of radius 312 whose centre sits 194 below this object, then
	/// returns its world position. At 90 degrees the local offset is (0, 118), and low values fall
	/// to the left.
	/// </summary>
	public Vector3 GaugeEdgePosition
	{
		get
		{
			float angle = Mathf.LerpAngle(0.0f, 180.0f , gauge.value);

			float tensionEdgeX = Mathf.Cos(angle * Mathf.Deg2Rad) * -312.0f;
			float tensionEdgeY = Mathf.Sin(angle * Mathf.Deg2Rad) * 312.0f - 194.0f;

			tensionEdge.localPosition = new Vector3(this.gameObject.transform.localPosition.x + tensionEdgeX, this.gameObject.transform.localPosition.y + tensionEdgeY, this.gameObject.transform.localPosition.z);
			return tensionEdge.position;
		}
	}

	protected float CurrentTension
	{
		get
		{
			return currentTension;
		}
		// Negative values clamp to 0 and values above lineTension clamp to lineTension.
		set
		{
			if( value < 0.0f )
			{
				currentTension = 0.0f;
			}
			else
			{
				currentTension = Mathf.Min( value, lineTension );
			}
		}
	}

	[Range(0f, 1f)]
	public float tensionZoomFrom = 0.5f;
	[Range(0f, 1f)]
	public float tensionZoomTo = 0.8f;

	public void EnableGauge(bool value)
	{
		gauge.gameObject.SetActive(value);
	}

	public void OnStartBattle()
	{
		EnableGauge(true);

		tensionInc = SingletonMonoBehaviour<Battle>.Instance.fd.attribute.TensionInc;
		fd = SingletonMonoBehaviour<Battle>.Instance.fd;

		lineTension = Singleton<UserData>.Instance.LineTension;
		oneTick = SingletonMonoBehaviour<Battle>.Instance.oneTick;

		CurrentTension = 0;

		spotEdge.gameObject.SetActive(false);
		SetGauge(0.0f);
	}

	/// <summary>
	/// Maps a 0–1 ratio into the bar's span: 0 gives 0.17, 0.5 gives 0.5 and 1 gives 0.83.
	/// </summary>
	public void SetGauge(float value)
	{
		gauge.value = TENSION_GAGE_MIN + value * (TENSION_GAGE_MAX - TENSION_GAGE_MIN);
	}

	private bool tensionout = false;
	private float tensionoutduration = 0;
	public bool Pull(bool isPull)
	{
		// The base is 60 below tension 45 and the fish's TensionInc from there. It is divided by
		// 10 and scaled by the fish-state factor and by frame length over tick length: base 60,
		// factor 1 and deltaTime equal to oneTick give 6 per frame, before the ratio multipliers.
		float val = currentTension >= 45f ? tensionInc : 60f;
		float tensionInc_Rate = val / 10f * Singleton<UserData>.Instance.GetTensionByFishState(fd.state);
		tensionInc_Rate *= Time.deltaTime / oneTick;

		// 물고기가 점프하는 중일땐 장력게이지를 갱신하지 않는다
		if( fd.isJump == false)
		{
			if( isPull )
			{
				// At the top of the bar the first frame arms tensionout, and later frames count
				// unscaled time. The battle fails once that count reaches 0.05 s. In tutorial mode
				// the else branch re-arms every frame, so the count never grows.
				if ( gauge.value == TENSION_GAGE_MAX )
				{
					if ( tensionout && GameManager.gameMode != GameMode.TUTORIAL )
					{
						tensionoutduration += Time.unscaledDeltaTime;	// 프레임 끊김현상 방지

						if ( (int)(tensionoutduration * 100) >= 5 )
						{
							SingletonMonoBehaviour<Battle>.Instance.EndBattle( Battle.BattleResult.FAIL_TENSION );

							return false;
						}
					}
					else
					{
                        // In sub-area 101, reaching the top instead pauses time, releases the reel
                        // and shows a tension text unless fever is on. Tension is left unchanged,
                        // and OnTextEnd restores time.
                        if (Quest.Instance.MaxSubAreaID == 101)
                        {
                            if (SingletonMonoBehaviour<Battle>.Instance.fd.isFever == false)
                            {
                                // 튜토리얼 끊김 방지
                                Time.timeScale = 0;
                                SingletonMonoBehaviour<BattleUI>.Instance.reelController.OnPress(false);
                                GirlTextPopup.Create("tensiontutorialgirltext", true, OnTextEnd);
                            }
                            return false;
                        }

						tensionout = true;
						tensionoutduration = 0;
					}
				}
				else
				{
					// Dropping below the top disarms the timer, and the duration resets on the
					// next arming.
					if ( tensionout == true )
					{
						tensionout = false;
					}
				}

				// Inside an open spot window the rise is scaled by inSpotSpeedRate.
				if(SingletonMonoBehaviour<BattleUI>.Instance.spotGenerator.SpotOn == true && SingletonMonoBehaviour<BattleUI>.Instance.spotGenerator.SpotAreaEnter == true)
				{
					CurrentTension += (tensionInc_Rate * fd.GetTensionRatio()) * SingletonMonoBehaviour<GameManager>.Instance.FormulaData.inSpotSpeedRate;
				}
				else
				{
					CurrentTension += tensionInc_Rate * fd.GetTensionRatio();
				}
			}
			else
			{
				CurrentTension -= tensionInc_Rate * fd.GetTensionMinusRatio();
			}

				// The bar and the fever check are only updated while the fish has HP left.
				if(fd.currentHP > 0.0f)
				{
					SetGauge(currentTension / lineTension);
					SingletonMonoBehaviour<BattleUI>.Instance.feverGauge.CheckFever(gauge.value);
				}

			// The zoom input is 0 up to tensionZoomFrom and 1 from tensionZoomTo. With the
			// defaults, a bar value of 0.65 gives 0.5.
			SingletonMonoBehaviour<CameraMovement>.Instance.SetTensionZoom(Mathf.InverseLerp(tensionZoomFrom, tensionZoomTo, gauge.value));

			return true;
		}
		// 물고기가 점프하는 중일 때, 게이지가 100% 이상 차있는 경우, 강 좌우 끝에 쳐박히면 안됨.
		// 태클 <= 몬스터 점프 타이밍
		else if( gauge.value > SingletonMonoBehaviour<BattleUI>.Instance.feverGauge.feverChargeRange)
		{
			// Reverses SetGauge so the bar lands on feverChargeRange: a range of 0.5 sets tension
			// to half of lineTension.
			CurrentTension = ((SingletonMonoBehaviour<BattleUI>.Instance.feverGauge.feverChargeRange - TENSION_GAGE_MIN) / (TENSION_GAGE_MAX - TENSION_GAGE_MIN)) * lineTension;
		}

		return false;
	}

	/// <summary>
	/// Clamps the bar value back into 0.17–0.83.
	/// </summary>
	public void updateGageValue( )
	{
		if( gauge.value < TENSION_GAGE_MIN )
		{
			gauge.value = TENSION_GAGE_MIN;
		}
		else if( gauge.value > TENSION_GAGE_MAX )
		{
			gauge.value = TENSION_GAGE_MAX;
		}
	}

	private void OnTextEnd()
	{
		Time.timeScale = 1;
	}
}
