/*
 * Multi-step fever tutorial driven by playStep, girl text popups and fade-outs. Step 1 plays an
 * animated demo page; Back fades it out, and step 2 lets the player reel for real with the fever
 * gauge preset near full. Update watches the battle each frame: a fever-ready gauge moves to step
 * 3 with a second page, and the fish reaching fever moves to step 4, which ends the tutorial. Each
 * transition stops the reel sound, pauses time and waits for a text popup's callback.
 */
using UnityEngine;
using System.Collections;

public class FeverTutorial : BaseTutorial {
    public TouchEventPass		touchBody;

    private bool touchOn;

    private bool bPushReelButton;
    

    public TutorialTensionGauge tensionGauge;

    public TutorialFeverGauge feverGauge;

    public SpotArea spotGenerator;
    
    public GameObject step1Page;
    
    public GameObject step2Page;
	
	/// <summary>
	/// Current stage from 1 to 4; Update and OnAppearEnd branch on it.
	/// </summary>
	private int playStep;
	
    /// <summary>
    /// Set once the demo fever gauge reaches 100, so the demo stops pressing until the tension
    /// ratio lets it reset.
    /// </summary>
    private bool bInitFever = false;

    private FishData _fd;

    public UIPlayTween playStep1TabPoint;

    public UIPlayTween playStep1ReelBtn;

    public GameObject playStep1ReelBtnEffect;

    public UIPlayTween playStep1TensionReel;

    public static void Create()
    {
        CoroutineManager.Instance.SetCoroutine(Load());
    }

    static IEnumerator Load()
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "FeverTutorial");

        yield return ar;

        GameObject prefab = ar.asset as GameObject;

        GameObject go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);

        go.GetComponent<FeverTutorial>().Init();
    }

    protected override void Awake ()
	{
		base.Awake ();
		
		body.SetActive(false);
        step1Page.SetActive(false);
        step2Page.SetActive(false);
        
        touchOn = false;

        touchBody.cachedGameObject.SetActive(false);

        // Cached fish data for the step 2 HP check; step 3 reads the battle's fish again.
        _fd = SingletonMonoBehaviour<Battle>.Instance.fd;
    }

    void Init()
    {
    	playStep = 1;
        GirlTextPopup.Create("fevertutorial2girltext", false, OnTutorialTextEnd_1);
    }

    void Update()
    {
        // Nothing advances while a girl text popup is open.
        if (GirlTextPopup.Instance != null) return;

        if (playStep == 2)
        {
            if (SingletonMonoBehaviour<BattleUI>.Instance.feverGauge.EnableFever)
            {
                playStep = 3;

                touchOn = false;

                touchBody.cachedGameObject.SetActive(false);

                SingletonMonoBehaviour<BattleUI>.Instance.reelController.StopReelClip();

                GirlTextPopup.Create("fevertutorial4girltext", false, OnTutorialTextEnd_3);

                Time.timeScale = 0f;
            }
            else
            {
                // If the fish falls below half HP before fever is ready, the reel is released, HP
                // is refilled and step 2 restarts through the same text. For example, with HP 200
                // this fires at 99.
                if ( _fd.currentHP < ((float)_fd.attribute.HP * 0.5f) )
                {
                    SingletonMonoBehaviour<BattleUI>.Instance.reelController.OnPress(false);
                    _fd.currentHP = (float)_fd.attribute.HP;

                    touchOn = false;

                    touchBody.cachedGameObject.SetActive(false);

                    SingletonMonoBehaviour<BattleUI>.Instance.reelController.StopReelClip();

                    GirlTextPopup.Create("fevertutorial3girltext", false, OnTutorialTextEnd_2);

                    Time.timeScale = 0f;
                }
            }
        }
        else if ( playStep == 3 ) {
            if ( SingletonMonoBehaviour<Battle>.Instance.fd.isFever ) {
                playStep = 4;

                body.SetActive(false);

                touchOn = false;

                touchBody.cachedGameObject.SetActive(false);

                SingletonMonoBehaviour<BattleUI>.Instance.reelController.StopReelClip();

                GirlTextPopup.Create("fevertutorial5girltext", false, OnTutorialTextEnd_4);

                Time.timeScale = 0f;
            }
        }
    }

	public override void Back() {
        // Keys stay blocked from here until OnTutorialTextEnd_4. Stopping coroutines also ends the
        // Step1Page demo loop.
        SingletonMonoBehaviour<UIManager>.Instance.keyBlock = true;

		alphaPlayer.PlayReverse ();

        StopAllCoroutines();
	}

    public void OnAppearEnd()
    {
		// A finished fade-out in step 1 starts real reeling, and in step 3 it hands touches to the
		// reel; other steps do nothing here.
		if ( UITweener.current.tweenFactor == 0 ) {
			if ( playStep == 1 ) {
				playStep = 2;

				body.SetActive (false);

				SingletonMonoBehaviour<BattleUI>.Instance.reelController.StopReelClip ();

				GirlTextPopup.Create ("fevertutorial3girltext", false, OnTutorialTextEnd_2);
			}
			else if ( playStep == 3 ) {
				touchOn = true;
				
				touchBody.target = SingletonMonoBehaviour<BattleUI>.Instance.reelController.cachedGameObject;
				touchBody.cachedGameObject.SetActive (true);
				
				SingletonMonoBehaviour<BattleUI>.Instance.feverGauge.feverUseIndicator.SetActive(true);
				
				// Time is set to 0 after the touch layer is enabled; after this point the next
				// reset to 1 is in EndTutorial.
				Time.timeScale = 0f;
			}
		}
    }

    void OnTutorialTextEnd_1()
    {
        body.SetActive(true);
        step1Page.SetActive(true);
        step2Page.SetActive(false);

        tensionGauge.InitTutorial();
        feverGauge.InitTutorial();

        StartCoroutine(Step1Page());
    }

    void OnTutorialTextEnd_2()
    {
    	SingletonMonoBehaviour<BattleUI>.Instance.reelController.ResumeReelClip();

        touchOn = true;

        touchBody.target = SingletonMonoBehaviour<BattleUI>.Instance.reelController.cachedGameObject;
        touchBody.cachedGameObject.SetActive(true);

        Time.timeScale = 1f;

        // Presets fever just below full; for example, a plus value of 10 sets it to 80. Reaching
        // this text again after the HP reset presets it again.
        SingletonMonoBehaviour<BattleUI>.Instance.feverGauge.CurrentFever = 100 - (SingletonMonoBehaviour<Battle>.Instance.feverAreaPlusValue * 2);
        SingletonMonoBehaviour<BattleUI>.Instance.feverGauge.UpdateFeverGauge();
    }

    void OnTutorialTextEnd_3()
    {
        SingletonMonoBehaviour<BattleUI>.Instance.reelController.ResumeReelClip();

        body.SetActive(true);
        // Alpha is set to 1 so the page is visible whatever the earlier fade left.
        body.GetComponent<UIWidget>().alpha = 1f;

        step1Page.SetActive(false);
        step2Page.SetActive(true);

        StartCoroutine(Step2Page());
    }

    void OnTutorialTextEnd_4()
    {
    	SingletonMonoBehaviour<BattleUI>.Instance.reelController.ResumeReelClip();

        SingletonMonoBehaviour<UIManager>.Instance.keyBlock = false;

        EndTutorial();
    }

    public void EndTutorial()
    {
        Time.timeScale = 1f;

        NGUITools.Destroy(cachedGameObject);
    }


    //===============================================================
    //                          Tutorial Page
    //===============================================================

    IEnumerator Step1Page()
    {
        step1Page.SetActive(true);
        
        bInitFever = false;
        
        // Demo loop: presses while tension is below 0.6 and releases once it passes the battle's
        // fever charge range. After the demo fever fills, it waits for a ratio of exactly 0.17 to
        // reset the gauge and press again.
        while(true){
            if(bPushReelButton){
                if(tensionGauge.GaugeRatio > SingletonMonoBehaviour<BattleUI>.Instance.feverGauge.feverChargeRange){
                    offReelButton();
                    if(feverGauge.CurrentFever == 100) bInitFever = true;
                }
            }else{
                if(!bInitFever && tensionGauge.GaugeRatio < 0.6f){
                    onReelButton();
                }else if(tensionGauge.GaugeRatio == 0.17f){
                    feverGauge.InitFever();
                    bInitFever = false;
                    onReelButton();
                }
            }
			
			// The tutorial gauges are fed each frame with the simulated press state and the
			// resulting tension.
			tensionGauge.PushReel(bPushReelButton);
            feverGauge.CheckFeverGauge(tensionGauge.gauge.value);

            yield return null;
        }
    }
    
    void onReelButton(){
        // Both toggles return early if already in the requested state, so the loop can call them
        // every frame. tweenGroup 10 and 11 choose which tension reel tweens replay.
        if(bPushReelButton) return;

        playStep1ReelBtn.Play(true);
        playStep1ReelBtnEffect.SetActive(true);

        playStep1TabPoint.Play(true);

        playStep1TensionReel.Stop();
        playStep1TensionReel.tweenGroup = 10;
        playStep1TensionReel.Play(true);
        
        bPushReelButton = true;
    }
    
    void offReelButton(){
        if (!bPushReelButton) return;

        playStep1ReelBtn.Stop();
        playStep1ReelBtnEffect.SetActive(false);

        playStep1TabPoint.Play(false);

        playStep1TensionReel.Stop();
        playStep1TensionReel.tweenGroup = 11;
        playStep1TensionReel.Play(true);

        bPushReelButton = false;
    }

    IEnumerator Step2Page()
    {
    	// The step 2 page has no scripted behavior; it only waits a frame.
    	yield return null;
    }
}
