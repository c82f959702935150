/*
 * Runs the view of one aquarium tank: its info header, a scrollable list of the fish in it and 3D
 * models of those fish. Init loads the tank's background prefab, builds the fish models into
 * fishObjectList when the tank changes, and flags the list for rebuild; the rebuild happens in
 * OnEnable, which pairs each fish record with its model by index. An idle timer hides the bottom
 * buttons and top bar after modeWaitTime seconds without input, and a press on the view brings
 * them back. Sell buttons filter the current tank's fish and open the matching dump popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InTankUI : CachedMonoBehaviour
{

    public AquaListItem tankInfo;
    public GameObject prefabInfo;

	public UIScrollView scrollview;
	public UIGrid fishGrid;

	/// <summary>
	/// -1 means no tank yet, so the first Init always rebuilds.
	/// </summary>
	public int currentTankNumber = -1;

    public  GameObject cursor;

    public bool setMode { get; set; }
	
	public GameObject bottomBtns;
	public GameObject unsetBtn;

    public float modeWaitTime;
    public UIPlayTween listTogglePlayer;
    private GameObject fishs;
	public Transform transParent;
	public GameObject objFishtank;

    public AudioClip bubble1;
    public AudioClip bubble2;

    /// <summary>
    /// Countdown in seconds to idle mode; reset by ResetMode, UnsetMode and OnEnable.
    /// </summary>
    private float wtime;
    /// <summary>
    /// Enabled by Init and OnTop, disabled by StopMode; the countdown only runs while it is true.
    /// </summary>
    private bool modetimer;
	private GameObject aquarium;
	private ServerAquariumInfo serverAquaInfo;
    /// <summary>
    /// Set by Init when the tank changes and consumed by the next OnEnable.
    /// </summary>
    private bool resetFishList = false;

    private List<FishTankListItem> listitems = new List<FishTankListItem>();
    /// <summary>
    /// Fish models built by Init, in the order GetFishData returns records; OnEnable hands them to
    /// list items and then clears the list.
    /// </summary>
    List<GameObject>fishObjectList = new List<GameObject>();

    bool  listOpened = false;

    /// <summary>
    /// Called from list item clicks and the sell buttons so the idle countdown restarts on those
    /// actions.
    /// </summary>
    private void ResetMode()
    {
        wtime = this.modeWaitTime;
    }

    public void StopMode()
    {
        wtime = this.modeWaitTime;
        modetimer = false;
    }

    private void SetMode()
    {
        setMode = true;
 
		bottomBtns.SetActive(false);
        SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(false);
		unsetBtn.SetActive(true);
    }

    public void UnsetMode()
    {
        setMode = false;
        ResetMode();
        
		bottomBtns.SetActive(true);
		SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(true);
		
		unsetBtn.SetActive(false);
    }

	void Update()
	{
	    // Counts down only while not already idle and while the detail popup is not shown; with
	    // modeWaitTime 5 the bottom buttons hide after 5 seconds without a reset. Once setMode is
	    // true the condition fails, so SetMode runs once per countdown.
	    if(modetimer && !setMode && !Aquarium.Instance.detailPopup.isActiveAndEnabled)
		{
			wtime -= Time.deltaTime;
			if(wtime <= 0f)
			{
				SetMode();
			}
		}
    }

    public void SetCursor(bool enable, Transform parent = null)
    {
        if (enable)
        {
            // The cursor is parented to the chosen item so it follows it in the scroll view.
            cursor.transform.parent = parent;
            cursor.transform.localPosition = Vector3.zero;
        }
        else
        {
            ResetCursor();
        }

        cursor.SetActive(enable);
    }

    public void ResetCursor()
    {
        // Moving the cursor back under the scroll view keeps it alive when items are cleared or
        // destroyed, which is why callers disable it before removing items.
        cursor.transform.parent = scrollview.gameObject.transform;
    }
    void OnEnable()
    {
        setMode = false;
        wtime = this.modeWaitTime;
        
		unsetBtn.SetActive(false);

        if (this.resetFishList)
        {
            resetFishList = false;

            listitems.Clear();
            SetCursor(false, null);
            GameObjectUtil.ClearChild(fishGrid.transform);

            // Model i was built for record i in Init, so both must come from the same GetFishData
            // order and count.
            List<AquaFishData> datas = serverAquaInfo.GetFishData(currentTankNumber);
            if (datas != null && datas.Count > 0)
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    GameObject temp = NGUITools.AddChild(fishGrid.gameObject, prefabInfo);
                    FishTankListItem item = temp.GetComponent<FishTankListItem>();
                    item.cachedGameObject.name = GameObjectUtil.GetDecimalStringTwo(i);
                    item.onClick.AddListener(ResetMode);

                    item.SetFish(datas[i], fishObjectList[i]);
                    
                    temp.GetComponent<TouchEventPass>().target = this.cachedGameObject;
                    listitems.Add(item);
                }

                // Grid and scroll view are reset only after all items are added, so layout is
                // computed once.
                fishGrid.repositionNow = true;
                scrollview.ResetPosition();
            }

            // The models stay under the fishs root; only the list of references is dropped after
            // hand-off.
            fishObjectList.Clear();
        }

        if (ConfigUI.Effect)
        {
            // Two independent loops so the clips play on their own random schedules.
            StartCoroutine(BubbleSound(bubble1));
            StartCoroutine(BubbleSound(bubble2));
        }

        if (fishs != null)
            fishs.SetActive(true);

        TutorialPopup.Create((int)TUTORIAL.STEP4);
    }

    private IEnumerator BubbleSound(AudioClip clip)
    {
        while (true)
        {
            // The integer overload excludes the upper bound, so each wait is a whole 5 to 10
            // seconds; the loops end when this GameObject is deactivated, and each OnEnable starts
            // a new pair.
            yield return new WaitForSeconds(UnityEngine.Random.Range(5, 11));
            SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(clip);
        }
    }
    void OnDisable()
    {
        if (listOpened)
        {
            listOpened = false;
            // Returns the list tween to its start so it matches listOpened being false on the next
            // enable.
            listTogglePlayer.ResetToBeginning();
        }

        if (fishs)
            fishs.SetActive(false);
    }

	public void RefreshListItem()
	{
        for (int i = 0; i < listitems.Count; i++)
        {
            listitems[i].RefreshItem();
        }
	}

    public void DeleteFishTankListItem(AquaFishData data)
    {
        // Records are matched with Equals; the entry is also removed from serverAquaInfo.fishData
        // so later filters and rebuilds no longer see it.
        FishTankListItem target = this.listitems.Find((FishTankListItem t) => { return t._data.Equals(data); });
        this.SetCursor(false, null);
        Destroy(target.cachedGameObject);
        this.listitems.Remove(target);
        this.fishGrid.repositionNow = true;
        this.scrollview.ResetPosition();

        serverAquaInfo.fishData.Remove(data);
    }

    IEnumerator Load(int areaID)
	{
		// Integer division picks the prefab by the hundreds of the area ID, e.g. area 305 loads
		// "Aquarium3".
		var ar = AssetManager.LoadPrefabAsync("uiprefab", "Aquarium"+areaID/100);
		yield return ar;
		
		var aprefab = ar.asset as GameObject;
		this.aquarium = NGUITools.AddChild(this.objFishtank, aprefab);
		var bg = aquarium.GetComponentInChildren<UITexture>();
		bg.SetAnchor(this.transParent);
	}

	public void Init(ServerAquariumInfo aqua_info, int areaID)
	{
		this.serverAquaInfo = aqua_info;
		this.tankInfo.areaNum = areaID;
		var data = serverAquaInfo.GetTankData(areaID);
		// With no tank data for the area, the header is filled with fixed defaults.
		if(data == null)
		{
			this.tankInfo.Init(1, 0, false, true);
		}
		else
		{
			this.tankInfo.Init(data.fishtankLV, serverAquaInfo.GetTankCapacity(areaID), serverAquaInfo.MaxFishExist(areaID), true);
		}

		var fishtank = this.GetComponent<FishTank>();
		// Models and the list are rebuilt only when switching to a different tank; reopening the
		// same tank only re-lays out the existing list.
		if (currentTankNumber != areaID)
		{
		    resetFishList = true;
            
			// The old background is destroyed at once so it does not overlap the one loaded next.
			if (this.aquarium != null)
				DestroyImmediate(this.aquarium);
			SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine( Load(areaID) );
            
			currentTankNumber = areaID;
            fishObjectList.Clear();
			List<AquaFishData> datas = this.serverAquaInfo.GetFishData(areaID);
            if (datas != null && datas.Count > 0)
            {
                if (fishs != null)
                {
                    NGUITools.Destroy(fishs);
                    fishs = null;
                }
                
                fishs = new GameObject("FishInAquarium");
                
                for (int i = 0; i < datas.Count; i++)
                {
                    GameObject fish = new GameObject("fish" + datas[i].fishID);
                    fish.transform.SetParent(fishs.transform);
                    
					var fishInfo = SingletonMonoBehaviour<GameManager>.Instance.GetFishDataByID(datas[i].fishID);
                    var model = fishInfo.Prefab;
                    // Each fish is a holder object with the model as a child; the holder carries
                    // position, movement and physics, the model carries scale, material and
                    // collider.
                    var obj = NGUITools.AddChild(fish, model);

                    var fishScaler = fishInfo.GetFishScale();
                    if (fishScaler == null)
                    {
                        obj.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        obj.transform.localScale = GameObjectUtil.CreateVector3(fishScaler.scale);
                    }

                    obj.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
				
				    var mater = obj.GetComponent<FishMaterialInfo>();
                    // Both calls take the area group as appearAreaID / 100, the same division used
                    // for the background prefab.
                    mater.SetReady(datas[i].fishID, fishInfo.appearAreaID / 100);
				    mater.SetLitMaterial(true, fishInfo.appearAreaID / 100, datas[i].Rare);

                    FishInAquarium fia = fish.AddComponent<FishInAquarium>();
                    // Start position comes from the FishTank on this object, and the heading is a
                    // random yaw between -90 and 90 degrees.
                    fia.cachedTransform.localPosition = fishtank.GetRandomPoint();
				    
                    fia.cachedTransform.localRotation = Quaternion.Euler(0f, UnityEngine.Random.Range(-90f, 90f), 0f);
				    
                    var rigibody = fish.AddComponent<Rigidbody>();
                    // Gravity is off and the collider is a trigger, so fish pass through each
                    // other instead of colliding.
                    rigibody.useGravity = false;
				    
                    BoxCollider boxCollider = obj.GetComponentInChildren<BoxCollider>();
                    boxCollider.isTrigger = true;

                    fishObjectList.Add(fish);
                    // NGUITools.SetLayer applies to the holder and all its children, model
                    // included.
                    NGUITools.SetLayer(fish, (int)Layers.MODEL_VIEW);
                }
                
            }
		}
        else
        {
            this.fishGrid.repositionNow = true;
            this.scrollview.ResetPosition();
        }
        
        // Init lifts the top bar to TOP_UI; OnDestroy puts it back on UI.
        NGUITools.SetLayer(SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject, (int)Layers.TOP_UI);
        // When the object was inactive, activating it here runs OnEnable, where a pending list
        // rebuild happens.
        this.cachedGameObject.SetActive(true);
        modetimer = true;
    }

    /// <summary>
    /// Redraws the header the same way Init does, for the tank stored in tankInfo.areaNum, and
    /// restarts the idle timer.
    /// </summary>
    public void OnTop()
    {
        modetimer = true;

        var data = this.serverAquaInfo.GetTankData(tankInfo.areaNum);
        if(data == null)
        {
            this.tankInfo.Init(1, 0, false, true);
        }
        else
        {
            this.tankInfo.Init(data.fishtankLV, serverAquaInfo.GetTankCapacity(tankInfo.areaNum), serverAquaInfo.MaxFishExist(tankInfo.areaNum), true);
        }
    }
    
    public void OnBottom()
    {
        this.StopMode();
    }
    
    public void Back()
    {
        this.ResetCursor();
        cachedGameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (SingletonMonoBehaviour<TopUserInfo>.Instance != null)
            NGUITools.SetLayer(SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject, (int)Layers.UI);

        if (fishs != null)
        {
            NGUITools.Destroy(fishs);
            fishs = null;
        }
    }

    /// <summary>
    /// Max sell takes unlocked fish in this tank whose feeding is done; all sell takes unlocked
    /// fish in this tank that are not feeding.
    /// </summary>
    public void OnMaxSellBtn()
    {
        ResetMode();
        // max그룹 조건은AquaFishData
         List<AquaFishData> datas = serverAquaInfo.fishData.FindAll((AquaFishData t)=> { return t.fishtankAreaID == currentTankNumber && t.FeedDone && !t.Lock; });
         // An empty result shows a toast instead of opening the popup.
         if(datas == null || datas.Count == 0)
         {
             SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("maxfishsellerr"));
         	return;
         }
        
		MaxFishDumpPopup.Create((int)Aquarium.AquariumMode.ADMIN, datas);
    }

    public void OnAllSellBtn()
    {
        ResetMode();
        List<AquaFishData> datas = serverAquaInfo.fishData.FindAll((AquaFishData t) => { return t.fishtankAreaID == currentTankNumber && !t.Feeding && !t.Lock; });
        if(datas == null || datas.Count == 0)
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("allfishsellerr"));
            return;
        }
        AllFishDumpPopup.Create((int)Aquarium.AquariumMode.ADMIN, datas);
    }

    public void ToggleList()
    {
        // Plays the tween forward to open and backward to close; closing also dismisses the fish
        // detail popup.
        this.listOpened = !this.listOpened;
        this.listTogglePlayer.Play(this.listOpened);
        if(!this.listOpened)
            Aquarium.Instance.detailPopup.Back();
    }

    /// <summary>
    /// Runs on both press and release, and either one leaves idle mode and restarts the countdown.
    /// </summary>
    void OnPress(bool touch)
    {
        this.UnsetMode();
    }

    public void OnFishListOpen()
    {
        // Resets scrolling only while the list is open.
        if (listOpened)
            scrollview.ResetPosition();
    }
}
