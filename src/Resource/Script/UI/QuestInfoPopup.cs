/*
 * Shows the current tutorial quest, or the main license quest, with its progress and a complete
 * button. When the player completes a quest, it requests the reward from the server and animates
 * it, then either loads the next quest in place or closes with follow-up popups. The class never
 * calls its public animation callbacks itself (OnAppearEnd, OnEndIngFill, OnCompleteAniEnd and the
 * two scale-tween handlers), yet they drive each step forward. bEnableBack gates closing between
 * steps. The energyfull, sendmail and invenfull flags are set by OnReward and turned into toasts
 * by OnCompleteAniEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestInfoPopup : DisappearPopupUI
{
	public MainQuestListItem questinfo;

	public UILabel txtTitle;

	public GameObject completebtnObject;
	public GameObject backbtnObject;

	public UILabel girlText;
	public TweenPosition ingPlayer;
	public GameObject completeMark;
	public TweenFill ingFillPlayer;
	public GameObject fishInfo;
	public GameObject tutoInfo;
	public UIPlayTween completePlayer;

	public AudioClip completeClip;
	public AudioClip startClip;
    public UIPlayTween scaleTween;

	/// <summary>
	/// Holds the quest being shown. OnCompleteAniEnd replaces it with the next main quest, so
	/// anything read from the finished quest must be read before that.
	/// </summary>
	private QuestData _questdata;

	private bool energyfull;
	private bool sendmail;
	private bool invenfull;
    private bool lastQuest;
    private bool betatestQuest;

	private bool bTutorialQuestPopup;

	private UIButton completeBtn;

	/// <summary>
	/// "None" means the reward points to no screen. Otherwise Back queues a reward tutorial for
	/// this UI and tab.
	/// </summary>
	private string _openUI;
	private string _openTab;
	private bool bEnableBack;

	public static void Create()
	{
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
	}

	private static IEnumerator Load()
	{
        // Waits one second before loading the prefab.
        yield return new WaitForSeconds(1);

        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "QuestInfoPopup");
		yield return ar;
		GameObject prefab = ar.asset as GameObject;

		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		QuestInfoPopup popup = go.GetComponent<QuestInfoPopup>();
		popup.Init();

        yield break;
	}

	private void Init()
	{
		SingletonMonoBehaviour<UIManager>.Instance.simpleLoad.SetActive(false);

		bEnableBack = true;
		_openUI = "None";
		_openTab = "None";

		completeBtn = completebtnObject.GetComponent<UIButton>();

		bTutorialQuestPopup = false;

		// Until base tutorial step 2 has ended, the popup shows the tutorial quest instead of the
		// main quest.
		if(!BaseTutorial.EndBaseTutorial(2))
		{
			bTutorialQuestPopup = true;

			// A casting tutorial is queued on close, unless the current tutorial quest is 2 and
			// its state is nonzero.
			if (Quest.Instance.currentTutorialQuestID != 2 || Quest.Instance.currentTutorialQuestState == 0)
			{
				onBack.AddListener(() => CastingTutorial.Create());
			}

		}

		SetQuestInfo(bTutorialQuestPopup);
        
		// The complete controls start hidden and disabled. OnAppearEnd or OnEndIngFill turns them
		// back on when the quest is in state 1.
		completeMark.SetActive(false);
		completebtnObject.SetActive(false);
		completeBtn.enabled = false;

		Open();
	}

	private void SetQuestInfo(bool tutorial)
	{
        
		if(tutorial)
		{
			txtTitle.text = Localization.Get("tutorialquesttitle");
            
            fishInfo.SetActive(false);
			tutoInfo.SetActive(true);
			// The quest lookup must return data for the current ID, because .Value is read
			// directly.
			_questdata = SingletonMonoBehaviour<GameManager>.Instance.GetTutorialQuestData(Quest.Instance.currentTutorialQuestID).Value;

			questinfo.SetTutorialQuestQuickview(SingletonMonoBehaviour<GameManager>.Instance.GetTutorialQuestData(Quest.Instance.currentTutorialQuestID).Value);

			// State 1 is treated as completed: the back button is hidden and the end text for this
			// quest ID is shown.
			if (Quest.Instance.currentTutorialQuestState == 1)
			{
				backbtnObject.SetActive(false);
				girlText.text = Localization.Get("tutorialquestend" +Quest.Instance.currentTutorialQuestID);
			}
			else
			{
				backbtnObject.SetActive(true);
                
				girlText.text = Localization.Get("tutorialqueststart" + Quest.Instance.currentTutorialQuestID);
			}
		}
		else
		{
			txtTitle.text = Localization.Get("licensequest");
			fishInfo.SetActive(true);
			tutoInfo.SetActive(false);
			_questdata = SingletonMonoBehaviour<GameManager>.Instance.GetMainQuestData(Quest.Instance.currentMainQuestID).Value;

			questinfo.SetMainQuestQuickview(SingletonMonoBehaviour<GameManager>.Instance.GetMainQuestData(Quest.Instance.currentMainQuestID).Value);

			if (Quest.Instance.currentMainQuestState == 1)
			{
				backbtnObject.SetActive(false);

				girlText.text = Localization.Get("questinfopopuptext3");
			}
			else
			{
				backbtnObject.SetActive(true);

				// With no fish caught yet, the progress-position tween is disabled.
				if (Quest.Instance.currentMainQuestCount == 0)
				{
					ingPlayer.enabled = false;
					girlText.text = Localization.Get("questinfopopuptext");
				}
				else
				{
					girlText.text = Localization.Get("questinfopopuptext2");
				}
			}
		}
	}

	public void OnAppearEnd()
	{
		if (bTutorialQuestPopup)
		{
            bEnableBack = true;
			if (Quest.Instance.currentTutorialQuestState == 1)
			{
				completeMark.SetActive(true);
				completebtnObject.SetActive(true);
				completeBtn.enabled = true;
				SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(completeClip);
			}
			else
			{
				SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(startClip);
			}
		}
		else
		{
			// For a completed main quest, the bar fills to 1. Otherwise it fills to the caught
			// fraction, shown only when progress is nonzero.
			if (Quest.Instance.currentMainQuestState == 1)
			{
				ingPlayer.Play(true);
				ingFillPlayer.to = 1;
				ingFillPlayer.Play(true);
			}
			else if (Quest.Instance.currentMainQuestCount != 0)
			{
				// The float casts avoid integer division, so 3 of 5 fish gives 0.6.
				ingFillPlayer.to = (float)Quest.Instance.currentMainQuestCount / (float)_questdata.fishCount;
				ingFillPlayer.Play(true);
				ingPlayer.Play(true);
			}
			SingletonMonoBehaviour<BattleUI>.Instance.castingReady.SetQuickMainQuestInfo(_questdata);
			SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(startClip);
		}
        
		// Touch input is unblocked only after the appear animation ends.
		SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
	}

    public void OnCompleteBtn()
	{
		// The button is disabled before the request goes out, so repeated taps cannot send it
		// twice. Back is also blocked until the reply is handled.
		if(!completeBtn.enabled) 
            return;
        bEnableBack = false;
		completeBtn.enabled = false;
		SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 11005, 
		                                                               1502, OnReward);
	}

	private void OnReward(string json, int ret)
	{
		// On zero or negative codes nothing is updated, and the back and complete controls stay
		// disabled.
		if (ret <= 0)
			return;
		
		Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);

		// User and quest state are overwritten from the reply for every positive code, including
		// codes 2 through 5, before the code is checked.
		UserData.Instance.energyTime = MUtil.SafeGetValue<long>(dic, "energyTime");
		UserData.Instance.Energy = MUtil.SafeGetValue<ushort>(dic, "energy");
		UserData.Instance.Level = MUtil.SafeGetValue<byte>(dic, "userLV");
		UserData.Instance.MaxExp = MUtil.SafeGetValue<ulong>(dic, "userNextEXP");
		UserData.Instance.NowExp = MUtil.SafeGetValue<ulong>(dic, "userEXP");
		UserData.Instance.LicenseID = MUtil.SafeGetValue<byte>(dic, "licenseID");
		Quest.Instance.currentTutorialQuestID = MUtil.SafeGetValue<uint>(dic, "tutorialQuestID");
		Quest.Instance.currentTutorialQuestState = MUtil.SafeGetValue<byte>(dic, "tutorialQuestState");
		Quest.Instance.currentMainQuestID = MUtil.SafeGetValue<uint>(dic, "mainQuestID");
		Quest.Instance.currentMainQuestCount = MUtil.SafeGetValue<byte>(dic, "mainQuestCount");
		Quest.Instance.currentMainQuestState = MUtil.SafeGetValue<byte>(dic, "mainQuestState");
		UserData.Instance.Gold = MUtil.SafeGetValue<ulong>(dic, "userGold");
		UserData.Instance.Jewel = MUtil.SafeGetValue<ulong>(dic, "userJewel");

		// The server's inventory index for the reward item, used when the item is added locally.
		long idx = MUtil.SafeGetValue<long>(dic, "invenIDX");

		completePlayer.Play(true);

		if (ret == 1) //보상받기
		{
			// Currency and experience rewards only fly an icon from the complete button to the top
			// bar. Equipment is added to the inventory and marks the matching inventory tab to
			// open. Bait and recipe rewards mark their own screen. Fiber, flour and fishmeal are
			// added without marking a screen.
			switch((SortID)_questdata.rewardSortID)
			{
			case SortID.GOLD:
				SingletonMonoBehaviour<PopupManager>.Instance.PlayGoldIn(completebtnObject.transform.position, SingletonMonoBehaviour<TopUserInfo>.Instance.goldIcon.position);
				break;
			case SortID.JEWEL:
				SingletonMonoBehaviour<PopupManager>.Instance.PlayJewelIn(completebtnObject.transform.position, SingletonMonoBehaviour<TopUserInfo>.Instance.jewelIcon.position);
				break;
			case SortID.ENERGY:
				SingletonMonoBehaviour<PopupManager>.Instance.PlayEnergyIn(completebtnObject.transform.position, SingletonMonoBehaviour<TopUserInfo>.Instance.energyIcon.position);
				break;
			case SortID.EXP:
				SingletonMonoBehaviour<PopupManager>.Instance.PlayExpIn(completebtnObject.transform.position, SingletonMonoBehaviour<TopUserInfo>.Instance.expIcon.position);
				break;
            case SortID.ROD:
            case SortID.LINE:
            case SortID.LURE:
				Inventory.Instance.AddEquip((SortID)_questdata.rewardSortID, idx, _questdata.rewardItemID, 0, 0, 0, 0, 0, 0, _questdata.rewardAmount, 1);
                    _openUI =  "Inven";
                    
                    if (_questdata.rewardSortID == (byte)SortID.ROD)
                        _openTab = ShopUI.Tab.INVEN_ROD.ToString();
                    else if (_questdata.rewardSortID == (byte)SortID.LINE)
                        _openTab = ShopUI.Tab.INVEN_LINE.ToString();
                    else if (_questdata.rewardSortID == (byte)SortID.LURE)
                        _openTab = ShopUI.Tab.INVEN_LURE.ToString();
                    break;
			case SortID.RECIPE:
			case SortID.BAIT:
			case SortID.FIBER:
			case SortID.FLOUR:
			case SortID.FISHMEAL:
				Inventory.Instance.Add((SortID)_questdata.rewardSortID, idx, _questdata.rewardItemID, _questdata.rewardAmount);
				if(_questdata.rewardSortID == (byte)SortID.BAIT)
					_openUI = "Bait";
                else if (_questdata.rewardSortID == (byte) SortID.RECIPE)
                    _openUI = "Recipe";

				break;
			}
		}
		else if (ret == 2)
		{
			SingletonMonoBehaviour<NetworkManager>.Instance.NetworkError();
		}
		else if (ret == 3)
		{
			// Codes 3, 4 and 5 only set flags. The toasts come later, in OnCompleteAniEnd.
			energyfull = true;
		}
		else if (ret == 4)
		{
			sendmail = true;
		}
		else if (ret == 5)
		{
			invenfull = true;
		}
		else
		{
			SingletonMonoBehaviour<NetworkManager>.Instance.NetworkError();
		}
	}

	public void OnCompleteAniEnd()
	{
		// Each flag is cleared after its toast, so a later animation end does not repeat it.
		if (energyfull)
		{
			energyfull = false;
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("energybuywarn2"));
		}

		if (sendmail)
		{
			sendmail = false;
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("sendrewardmail"));
		}

		if (invenfull)
		{
			invenfull = false;
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("mailwarn7"));
		}

        // While the base tutorial is unfinished, the next tutorial quest is loaded into the same
        // popup.
        if (!BaseTutorial.EndBaseTutorial(2))
		{
             bEnableBack = true;
            completeMark.SetActive(false);
			completebtnObject.SetActive(false);
			
			bTutorialQuestPopup = true;
			SetQuestInfo(bTutorialQuestPopup);
			SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(startClip);
		}
        else
        {
                // Read from the finished quest before _questdata is replaced by the next main
                // quest on the following lines.
                lastQuest = (_questdata.wildFishFlag == 1 ? true : false);
                betatestQuest = false;
                QuestData? nextQuest = SingletonMonoBehaviour<GameManager>.Instance.GetMainQuestData(Quest.Instance.currentMainQuestID);
                _questdata = nextQuest.Value;
                // Main quest state 2 closes the popup straight away.
                if(Quest.Instance.currentMainQuestState == 2)
                {
                    bEnableBack = true;
                    Back();
                    return;
                }

                if (nextQuest.HasValue)
                {
                    // The next quest counts as on this map when its area matches the current stage
                    // number.
                    SingletonMonoBehaviour<BattleUI>.Instance.onlicensequestMap = (_questdata.areaID == Singleton<StageManager>.Instance.currentStageNumber);
                }
                else
                {
                    SingletonMonoBehaviour<BattleUI>.Instance.onlicensequestMap = false;
                }                

                // On the same map, tween group 10 runs a transition. OnScaleToZeroTweenEnd then
                // swaps in the next quest and plays group 11. On another map, the popup closes
                // instead.
                if (SingletonMonoBehaviour<BattleUI>.Instance.onlicensequestMap == true)
                {
                    scaleTween.tweenGroup = 10;
                    scaleTween.Play(true);
                }
                else
                {
                    SingletonMonoBehaviour<BattleUI>.Instance.castingReady.quickMainQuestInfo.SetShortcut();

                    onBack.AddListener(() =>
                    {
                        if (betatestQuest)
                        {
                            BetaTestPopup.Create();
                        }
                        else if (lastQuest)
                        {
                            // After the last quest in the area, closing opens the map popup for
                            // the next quest's area.
                            MapOpenPopup.Create(_questdata.areaID);
                        }
                    });

                    bEnableBack = true;
                    Back();
                }
        }
	}

    /// <summary>
    /// Runs when the progress fill ends. It resets the position tween and, for a completed quest,
    /// reveals the complete button with its sound.
    /// </summary>
    public void OnEndIngFill()
	{
	    bEnableBack = true;
	    ingPlayer.ResetToBeginning();
	    ingPlayer.enabled = false;

	    if (Quest.Instance.currentMainQuestState == 1)
	    {
	        completeMark.SetActive(true);
	        completebtnObject.SetActive(true);
	        completeBtn.enabled = true;
	        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(completeClip);
	    }
	}

	public override void Back()
	{
        // Ignored while bEnableBack is false.
        if (!bEnableBack)
            return;
        
		if(bTutorialQuestPopup)
		{
			// In state 1, Back claims the reward through OnCompleteBtn instead of closing.
			if (Quest.Instance.currentTutorialQuestState == 1)
			{
				OnCompleteBtn();
				return;
			}
		}
		else
		{
			if (Quest.Instance.currentMainQuestState == 1)
			{
				OnCompleteBtn();
				return;
			}
		}
        // Queues the reward tutorial only when the reward marked a screen and the finished quest
        // was not the last one.
        if (_openUI.Equals("None") == false && lastQuest == false)
        {
            onBack.AddListener(() => QuestRewardTutorial.Create(_openUI, _openTab));
        }

        if (bTutorialQuestPopup == false)
        {
            // For main quest 1, queues the casting help while the PlayerPrefs key "helppage_0" is
            // still 0.
            if (Quest.Instance.currentMainQuestID == 1 && PlayerPrefs.GetInt("helppage_" + 0, 0) == 0)
            {
                onBack.AddListener(() => SingletonMonoBehaviour<BattleUI>.Instance.castingReadyHelp.Init());
            }
        }

		base.Back();
	}

    /// <summary>
    /// Runs when the popup has scaled to zero. While hidden, it swaps in the next main quest's
    /// content, then plays group 11 to scale back up.
    /// </summary>
    public void OnScaleToZeroTweenEnd()
    {
        completeMark.SetActive(false);
        completebtnObject.SetActive(false);
        ingFillPlayer.ResetToBeginning();

        bTutorialQuestPopup = false;

        SetQuestInfo(bTutorialQuestPopup);

        scaleTween.tweenGroup = 11;
        scaleTween.Play(true);
    }

    public void OnScaleToOneTweenEnd()
    {
        // Back is allowed again once the new quest is fully shown.
        bEnableBack = true;

        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(startClip);

        if (SingletonMonoBehaviour<BattleUI>.Instance != null)
            SingletonMonoBehaviour<BattleUI>.Instance.castingReady.SetQuickMainQuestInfo(_questdata);
    }
}
