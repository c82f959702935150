using UnityEngine;

// The gauge shown while a fish is going crazy: a swipe breaks it before it fills, else the fish goes crazy for a while
public class CrazyIndicator : MonoBehaviour
{
	public GameObject body;
	public UISprite gauge;

	public static int CrazyCount;		// times the fish went crazy in this fishing
	public static int CrazyBreakCount;	// times the player broke it

	public static bool OnCrazyPractice
	{
		get { return GameManager.gameMode == GameMode.TUTORIAL && Singleton<StageManager>.Instance.tutorialType == TutorialType.Crazy; }
	}

	public bool Pause { get; set; }

	// The gauge is filling: a break is possible
	public bool FillGauge { get; private set; }

	float fillTime;
	float elapsed;
	float crazyTime;

	// The fish starts going crazy (FishData.ChangeState)
	public void StartCrazy()
	{
		// Resets the fill and countdown timers left over from any earlier crazy state.
		SetDisable();
		body.SetActive(true);

		ServerFormulaData formula = SingletonMonoBehaviour<GameManager>.Instance.FormulaData;
		// Random.Range with ints excludes the max, so the +1 makes MAX reachable. With MIN 3 and
		// MAX 5 this is 3 to 5 ticks.
		fillTime = Random.Range(formula.crazyStartDelayMIN, formula.crazyStartDelayMAX + 1) * SingletonMonoBehaviour<Battle>.Instance.oneTick;

		// The first time outside practice, filling waits until the tutorial closes.
		if (!OnCrazyPractice && !BaseTutorial.EndTutorial(TutorialIDs.CRAZY))
			CrazyTutorial.Create();		// it calls StartFillGauge when closed
		else
			StartFillGauge();
	}

	public void StartFillGauge()
	{
		elapsed = 0f;
		gauge.fillAmount = 0f;
		FillGauge = true;
	}

	// The fish is crazy at once (a failed jump)
	public void SetCrazy()
	{
		SetDisable();
		body.SetActive(true);
		OnCrazy();
	}

	public void BreakCrazy()
	{
		// A swipe counts only while the gauge fills. After OnCrazy or SetDisable it is ignored.
		if (!FillGauge)
			return;

		if (BaseTutorial.OnTutorial(TutorialIDs.CRAZY))
			BaseTutorial.GetInstance<CrazyTutorial>().EndTutorial();
		CrazyBreakCount++;
		SetDisable();
		SingletonMonoBehaviour<Battle>.Instance.fd.BreakCrazy();
	}

	public void SetDisable()
	{
		FillGauge = false;
		elapsed = 0f;
		crazyTime = 0f;
		body.SetActive(false);
	}

	void OnCrazy()
	{
		FillGauge = false;
		gauge.fillAmount = 1f;
		CrazyCount++;
		crazyTime = SingletonMonoBehaviour<Battle>.Instance.CrazyTime;
		SingletonMonoBehaviour<Battle>.Instance.fd.OnCrazy();
	}

	void Update()
	{
		// Pause freezes both the fill and the crazy countdown.
		if (Pause)
			return;

		if (FillGauge)
		{
			elapsed += Time.deltaTime;
			// A fill time of zero shows a full gauge and turns crazy on the first unpaused frame.
			gauge.fillAmount = fillTime > 0f ? Mathf.Clamp01(elapsed / fillTime) : 1f;
			if (elapsed >= fillTime)
				OnCrazy();
		}
		else if (crazyTime > 0f)
		{
			// The countdown runs only after the gauge has filled. Reaching zero hides the gauge
			// and ends the crazy state.
			crazyTime -= Time.deltaTime;
			if (crazyTime <= 0f)
			{
				SetDisable();
				SingletonMonoBehaviour<Battle>.Instance.fd.EndCrazy();
			}
		}
	}
}
