/*
 * Main quest row, used in a list or in a popup. SetQuest shows a quest as finished, current or
 * locked by comparing it with the quest singleton's current ID, and the quickview setters fill a
 * compact version. The shortcut button travels to the highest sub-area, and the reward button
 * claims the reward. OnReward copies the server's user and quest state, starts the completion
 * tween and stores result flags; OnCompleteEffectEnd turns those flags into toasts and popups,
 * refreshes the owning list and may open the map popup. Every later step reads _data and _bPopup
 * as set by the last setter, so a setter must run before any button.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Param = System.Collections.Generic.Dictionary<string, object>;

public class MainQuestListItem : ListItem
{
	public UnityEngine.GameObject notOpened;
	public UnityEngine.GameObject opened;
	public UILabel rewardAmount;
	public UISprite rewardIcon;
	public UILabel licenseLb;
	public UISprite license;
	public FixedUILabel progressLb;
	public UnityEngine.GameObject shortcutBtn;
	public UnityEngine.GameObject getrewardBtn;
	public UnityEngine.GameObject completed;
	public UIPlayTween completeTween;
	public DetailFishListItem fishinfo;
	public UISprite gauge;

	//tutorial
	public UILabel txtTutorialQuest;


	#region Field
	/// <summary>
	/// The quest currently shown; SetRewardInfo, Refresh, OnReward and OnCompleteEffectEnd all read
	/// it.
	/// </summary>
	private QuestData _data;
	/// <summary>
	/// Chooses which list OnCompleteEffectEnd refreshes: the main quest popup when true, the quest
	/// UI otherwise.
	/// </summary>
	private bool _bPopup;

	//completeEffectEnd callback variable
	private bool energyfull;
	/// <summary>
	/// OnReward sets these flags from its result code, or from a level change in the case of
	/// levelup; OnCompleteEffectEnd reports each one and clears it.
	/// </summary>
	private bool sendmail;
	private bool invenfull;
	private bool levelup;
	/// <summary>
	/// OnCompleteEffectEnd recomputes both of these each time it runs.
	/// </summary>
	private bool lastQuest;
	private bool betatestQuest;
	#endregion

	public void Refresh()
	{
		// Calls SetQuest without the popup argument, so _bPopup becomes false.
		SetQuest(_data);
	}

	private void SetRewardInfo()
	{
		// Every case sizes the icon the same way. Free aspect lets MakePixelPerfect take the
		// sprite's native size, then BasedOnWidth makes the width set afterwards scale the height
		// by the sprite's ratio. Widths are 38 for gold and jewel, 42 for exp, 30 for energy and
		// 50 for the rest. A reward type with no case leaves the icon as it was.
		switch ((SortID)_data.rewardSortID)
		{
			case SortID.GOLD:
			case SortID.JEWEL:
				rewardIcon.atlas = AssetManager.LoadPrefab("uiatlas", "UIAtlas", "Assets/Contents/Atlas/UIAtlas.prefab").GetComponent<UIAtlas>();
				rewardIcon.spriteName = PopupComponent.CurrencyIcon((SortID)(_data.rewardSortID));
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				rewardIcon.MakePixelPerfect();
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				rewardIcon.width = 38;
				break;
			case SortID.EXP:
				rewardIcon.atlas = AssetManager.LoadPrefab("uiatlas", "UIAtlas", "Assets/Contents/Atlas/UIAtlas.prefab").GetComponent<UIAtlas>();
				rewardIcon.spriteName = PopupComponent.CurrencyIcon((SortID)(_data.rewardSortID));
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				rewardIcon.MakePixelPerfect();
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				rewardIcon.width = 42;
				break;
			case SortID.ENERGY:
				rewardIcon.atlas = AssetManager.LoadPrefab("uiatlas", "UIAtlas", "Assets/Contents/Atlas/UIAtlas.prefab").GetComponent<UIAtlas>();
				rewardIcon.spriteName = PopupComponent.CurrencyIcon((SortID)(_data.rewardSortID));
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				rewardIcon.MakePixelPerfect();
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				rewardIcon.width = 30;
				break;
			case SortID.NORMAL_GOTCHA:
			case SortID.LUXURY_GOTCHA:
				rewardIcon.atlas = AssetManager.LoadPrefab("uiatlas", "UIAtlas", "Assets/Contents/Atlas/UIAtlas.prefab").GetComponent<UIAtlas>();
				rewardIcon.spriteName = PopupComponent.CurrencyIcon((SortID)(_data.rewardSortID));
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				rewardIcon.MakePixelPerfect();
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				rewardIcon.width = 50;
				break;
			case SortID.RECIPE:
				// Item rewards come from the gear atlas. Most of their sprite names append the
				// reward item ID, so a rod with ID 7 uses "rod7".
				rewardIcon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
				rewardIcon.spriteName = ItemIconInMail.RecipeIcon;
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				rewardIcon.MakePixelPerfect();
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				rewardIcon.width = 50;
				break;
			case SortID.ROD:
				rewardIcon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
				rewardIcon.spriteName = "rod" + _data.rewardItemID;
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				rewardIcon.MakePixelPerfect();
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				rewardIcon.width = 50;
				break;
			case SortID.LINE:
				rewardIcon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
				rewardIcon.spriteName = "line" + _data.rewardItemID;
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				rewardIcon.MakePixelPerfect();
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				rewardIcon.width = 50;
				break;
			case SortID.LURE:
				rewardIcon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
				rewardIcon.spriteName = "lure" + _data.rewardItemID;
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				rewardIcon.MakePixelPerfect();
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				rewardIcon.width = 50;
				break;
			case SortID.BAIT:
				rewardIcon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
				rewardIcon.spriteName = "ico_bait";
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				rewardIcon.MakePixelPerfect();
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				rewardIcon.width = 50;
				break;
			case SortID.FIBER:
				rewardIcon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
				// The item ID is used as an index into FiberListItem.FiberIcon, so it must lie
				// within that array.
				rewardIcon.spriteName = FiberListItem.FiberIcon[(int)_data.rewardItemID];
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				rewardIcon.MakePixelPerfect();
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				rewardIcon.width = 50;
				break;
			case SortID.FLOUR:
				rewardIcon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
				rewardIcon.spriteName = "mealboon" + _data.rewardItemID;
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				rewardIcon.MakePixelPerfect();
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				rewardIcon.width = 50;
				break;
			case SortID.FISHMEAL:
				rewardIcon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
				rewardIcon.spriteName = "fishboon" + _data.rewardItemID;
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				rewardIcon.MakePixelPerfect();
				rewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				rewardIcon.width = 50;
				break;
		}
	}

	public void SetMainQuestQuickview(QuestData data)
	{
		_data = data;
		rewardAmount.text = data.rewardAmount.ToString();
		if (licenseLb != null)
		{
			// The label shows the quest's license ID, while the gradient colors come from the
			// player's current license.
			licenseLb.text = data.licenseID.ToString();
			// Colors are indexed by LicenseID - 1, so license 1 maps to entry 0 and LicenseID must
			// be at least 1.
			license.gradientTop = UIManager.Instance.licenseTopColors[(byte)Singleton<UserData>.Instance.LicenseID - 1];
			license.gradientBottom = UIManager.Instance.licenseBtColors[(byte)Singleton<UserData>.Instance.LicenseID - 1];
		}
		SetRewardInfo();
		fishinfo.SetQuestFish(data);
		// Progress shows the current main quest count against this quest's fish target.
		progressLb.SetText(new object[] { Quest.Instance.currentMainQuestCount, data.fishCount });
	}

	public void SetTutorialQuestQuickview(QuestData data)
	{
		// Compact tutorial version: it fills only the reward and the fixed tutorial text, with no
		// license, fish or progress.
		_data = data;
		rewardAmount.text = data.rewardAmount.ToString();
		SetRewardInfo();
		txtTutorialQuest.text = Localization.Get("tutorialquesttext");
	}

	public void SetQuest(QuestData data, bool bPopup = false)
	{
		_data = data;
		_bPopup = bPopup;
		rewardAmount.text = data.rewardAmount.ToString();
		if (licenseLb != null)
		{
			licenseLb.text = data.licenseID.ToString();
			license.gradientTop = UIManager.Instance.licenseTopColors[(byte)Singleton<UserData>.Instance.LicenseID - 1];
			license.gradientBottom = UIManager.Instance.licenseBtColors[(byte)Singleton<UserData>.Instance.LicenseID - 1];
		}

		SetRewardInfo();
		// A lower ID than the current main quest counts as finished, an equal ID as current, and a
		// higher ID as locked.
		if (data.questID < Quest.Instance.currentMainQuestID)
		{
			notOpened.SetActive(false);
			opened.SetActive(true);
			getrewardBtn.SetActive(false);
			shortcutBtn.SetActive(false);
			fishinfo.SetQuestFish(data);
			// A finished quest shows a full gauge and its target as both numbers, e.g. 10/10.
			gauge.fillAmount = 1;
			progressLb.SetText(new object[] { data.fishCount, data.fishCount });
		}
		else if (data.questID == Quest.Instance.currentMainQuestID)
		{
			notOpened.SetActive(false);
			opened.SetActive(true);
			fishinfo.SetQuestFish(data);
			// Float division, so 3 of 10 fish fills 0.3 of the gauge.
			gauge.fillAmount = (float)Quest.Instance.currentMainQuestCount / (float)data.fishCount;
			progressLb.SetText(new object[] { Quest.Instance.currentMainQuestCount, data.fishCount });
			// Main quest state 1 swaps the shortcut button for the reward button.
			if (Quest.Instance.currentMainQuestState == 1)
			{
				shortcutBtn.SetActive(false);
				getrewardBtn.SetActive(true);
			}
			else
			{
				shortcutBtn.SetActive(true);
				getrewardBtn.SetActive(false);
			}
		}
		else if (data.questID > Quest.Instance.currentMainQuestID)
		{
			// A locked quest shows the closed panel; getrewardBtn is not changed in this branch.
			notOpened.SetActive(true);
			opened.SetActive(false);
			shortcutBtn.SetActive(true);
		}
	}


	public void OnShortCutBtn()
	{
		// During battle, if the current stage already equals MaxSubAreaID, the stack just returns
		// to the main UI; otherwise the server is asked to enter that area.
		if (SingletonMonoBehaviour<UIManager>.Instance.onBattle)
		{
			if (Singleton<StageManager>.Instance.currentStageNumber == Singleton<Quest>.Instance.MaxSubAreaID)
			{
				UIManager.PopStackableTo(StackableUI.mainUI);
			}
			else
			{
				Param param = new Param();
				param.Add("areaID", Singleton<Quest>.Instance.MaxSubAreaID);
				NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11002, 1204, OnEnterFishing, param, true, true, PopupType.YES_NO);
			}
		}
		else
		{
			// From the lobby, the stage is set before GoBattle so that the battle starts in the
			// highest sub-area.
			Singleton<StageManager>.Instance.currentStageNumber = Singleton<Quest>.Instance.MaxSubAreaID;
			LobbyUI.Instance.GoBattle();
		}
	}

	private void OnEnterFishing(string json, int ret)
	{
		switch (ret)
		{
			case 1:
				{
					// On success, the stage, UI stack and game mode are updated and castingEnergy
					// is read from the response before the battle-to-battle scene loads.
					Singleton<StageManager>.Instance.currentStageNumber = Singleton<Quest>.Instance.MaxSubAreaID;
					UIManager.PopStackableTo(StackableUI.mainUI);
					GameManager.gameMode = GameMode.PVE;

					Dictionary<string, object> d = MUtil.GetDictionaryByJson(json);
					Singleton<StageManager>.Instance.castingEnergy = MUtil.SafeGetValue<byte>(d, "castingEnergy");
					UIManager.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_BATTLE);
				}
				break;
			case 2:
				{
					// Result 2 opens the map popup for MaxSubAreaID once the stack is back at the
					// main UI; other results do nothing.
					UIManager.PopStackableTo(StackableUI.mainUI, OpenNextMap);
				}
				break;
		}
	}

	private void OpenNextMap()
	{
		MapOpenPopup.Create(Singleton<Quest>.Instance.MaxSubAreaID);
	}

	public void OnGetRewardBtn()
	{
		NetworkManager.Instance.SendOnlyHeader(GameManager.GameIP, 11005, 1502, OnReward, true, true, PopupType.YES_NO);
	}

	private void OnReward(string json, int ret)
	{
		// Any positive result first copies the server's energy, level, exp, license, main quest
		// and gold/jewel values, so user and quest state follow the server even when the item
		// itself is not granted.
		if (ret > 0)
		{
			Dictionary<string, object> data = MUtil.GetDictionaryByJson(json);
			Singleton<UserData>.Instance.energyTime = MUtil.SafeGetValue<long>(data, "energyTime");
			Singleton<UserData>.Instance.Energy = MUtil.SafeGetValue<ushort>(data, "energy");

			// The previous level is kept so that a change can set levelup, which
			// OnCompleteEffectEnd turns into the level-up popup.
			int prevLevel = Singleton<UserData>.Instance.Level;
			Singleton<UserData>.Instance.Level = MUtil.SafeGetValue<byte>(data, "userLV");

			if (prevLevel != Singleton<UserData>.Instance.Level)
			{
				levelup = true;
			}

			Singleton<UserData>.Instance.MaxExp = MUtil.SafeGetValue<ulong>(data, "userNextEXP");
			Singleton<UserData>.Instance.NowExp = MUtil.SafeGetValue<ulong>(data, "userEXP");
			Singleton<UserData>.Instance.LicenseID = MUtil.SafeGetValue<byte>(data, "licenseID");

			// maintquest update
			Singleton<Quest>.Instance.currentMainQuestID = MUtil.SafeGetValue<uint>(data, "mainQuestID");
			Singleton<Quest>.Instance.currentMainQuestCount = MUtil.SafeGetValue<byte>(data, "mainQuestCount");
			Singleton<Quest>.Instance.currentMainQuestState = MUtil.SafeGetValue<byte>(data, "mainQuestState");
			Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<ulong>(data, "userGold");
			Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<ulong>(data, "userJewel");


			long invenIDX = MUtil.SafeGetValue<long>(data, "invenIDX");

			// 보상이펙
			completeTween.Play(true);

			// The completion tween has already started for every positive result, including 2 and
			// unknown codes, which then report a network error.
			if (ret == 1)
			{
				// Only result 1 adds the reward to the inventory. Rod, line and lure go in as
				// equipment with zeros for the extra equip arguments; bait, fiber, flour, fishmeal
				// and recipe go in as counted items. Other types are not added here.
				SortID sortId = (SortID)_data.rewardSortID;
				switch (sortId)
				{
					case SortID.ROD:
					case SortID.LINE:
					case SortID.LURE:
						Singleton<Inventory>.Instance.AddEquip((SortID)_data.rewardSortID, invenIDX, _data.rewardItemID, 0, 0, 0, 0, 0, 0, _data.rewardAmount);
						break;
					case SortID.BAIT:
					case SortID.FIBER:
					case SortID.FLOUR:
					case SortID.FISHMEAL:
					case SortID.RECIPE:
						Singleton<Inventory>.Instance.Add((SortID)_data.rewardSortID, invenIDX, _data.rewardItemID, _data.rewardAmount);
						break;
				}
			}
			else if (ret == 2)
			{
				NetworkManager.Instance.NetworkError();
			}
			else if (ret == 3)
			{
				// Results 3, 4 and 5 only set flags; their toasts appear in OnCompleteEffectEnd.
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
				NetworkManager.Instance.NetworkError();
			}
		}
	}

	public void OnCompleteEffectEnd()
	{
		// Each flag shows its message once and is then cleared, so a repeated call does not show
		// it again.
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

		if (levelup)
		{
			levelup = false;
			LevelupPopup.Create();
		}


		// Passes this row to whichever list owns it.
		if (_bPopup)
		{
			MainQuestPopup.Instance.RefreshMainQuests(this);
		}
		else
		{
			QuestUI.Instance.licenseQuest.RefreshMainQuests(this);
		}

		// When the claimed quest has wildFishFlag 1, the map popup for the highest sub-area opens
		// after the refresh.
		lastQuest = (_data.wildFishFlag == 1);
		betatestQuest = false;

		// betatest 적용 시 beta test 알림 팝업 오픈 -> beta test 적용하지 않음
		if (betatestQuest)
		{
			BetaTestPopup.Create();
		}
		else
		{
			// 메인퀘스트 특수 Flag(맵 개방 보상)
			// 마지막 퀘스트 보상 획득 시 맵 개방 팝업 오픈
			if (lastQuest)
			{
				MapOpenPopup.Create(Singleton<Quest>.Instance.MaxSubAreaID);
			}
		}
	}
}
