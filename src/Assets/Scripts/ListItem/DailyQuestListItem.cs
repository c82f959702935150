/*
 * Shows one daily quest row and sends its buttons to the right screen or to the server. SetQuest
 * reads the quest's progress and picks one of three layouts: cleared, ready to complete, or still
 * in progress. OnCompleteBtn sends the completion request, and OnComplete updates the shared quest
 * info and starts the complete tween. OnEndCompleteAni then shows the clear mark, re-initialises
 * the owning DailyQuest and shows any step reward. SetQuest must run before OnEndCompleteAni,
 * because that method uses the stored _dailyQuest.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyQuestListItem : ListItem
{
	// Serializable Fields---------------
	public uint questid;
	public FixedUILabel conditionLb;
	public WidgetEnabler[] enablers;
	public GameObject shortcutBtn;
	public GameObject completeBtn;
	public UIPlayTween playComplete;
	public GameObject clear;
	public UIPlayTween playClear;
	public TweenColor doneTween;

	// Private Variables-----------------
	byte completeStep;

	/// <summary>
	/// Owner list saved by SetQuest; OnEndCompleteAni calls Init on it, so it is null until
	/// SetQuest has run.
	/// </summary>
	DailyQuest _dailyQuest;

	void Awake()
	{
		completeStep = 0;
	}

	/// <summary>
	/// Returns 1 when the quest is already cleared and 0 otherwise. Only a progress of exactly -1
	/// counts as cleared.
	/// </summary>
	public int SetQuest(DailyQuest daily_quest)
	{
		_dailyQuest = daily_quest;
		sbyte progress = Singleton<Quest>.Instance.DailyQuestState(questid);

		if(progress==-1)
		{
			clear.SetActive(true);
			completeBtn.SetActive(false);
			shortcutBtn.SetActive(false);
			// A cleared quest shows the condition as both numerator and denominator, so a goal of
			// 3 reads as 3 of 3.
			conditionLb.SetText(new object[]{
				Quest.DailyQuestCondition[questid],
				Quest.DailyQuestCondition[questid]});
			doneTween.enabled = false;

			for(int i=0;i<enablers.Length;i++) {
				enablers[i].SetEnable(false);
			}

			return 1;
		}
		else
		{
			clear.SetActive(false);
			conditionLb.SetText(new object[]{
				progress,
				Quest.DailyQuestCondition[questid]});

			for(int i=0;i<enablers.Length;i++) {
				enablers[i].SetEnable(true);
			}
			
			// The complete button appears only on an exact match. For example, progress 3 against
			// a condition of 3 shows it, while progress 2 keeps the shortcut button.
			if(Quest.DailyQuestCondition[questid] == progress)
			{
				completeBtn.SetActive(true);
				shortcutBtn.SetActive(false);
				doneTween.enabled = true;
			}
			else
			{
				completeBtn.SetActive(false);
				shortcutBtn.SetActive(true);
				doneTween.enabled = false;
			}

			return 0;
		}
	}

	/// <summary>
	/// Quest ids 0 to 5 and 8 lead to map select, 6 to the multiplayer page and 7 to the inventory
	/// tab; any other id does nothing.
	/// </summary>
	public void OnDirectGoBtn()
	{
		switch(questid)
		{
		case 0: case 1: case 2: case 3: case 4: case 5: case 8:
			DailyQuestPopup.Instance.Back();
			MainMenuUI.goUI = MainMenuUI.Tab.MAP_SELECT;
			break;
		case 6:
			MainMenuUI.nextPage = MainMenuUI.Page.MULTI;
			UIManager.PopStackableTo(StackableUI.mainUI);
			break;
		case 7:
			DailyQuestPopup.Instance.Back();
			MainMenuUI.goUI = MainMenuUI.Tab.INVEN;
			break;
		}
	}

	/// <summary>
	/// The same quest groups as OnDirectGoBtn, but the route depends on whether the UI manager
	/// reports lobby or battle; if it reports neither, nothing happens.
	/// </summary>
	public void OnShortCutBtn()
	{
		switch(questid)
		{
		case 0: case 1: case 2: case 3: case 4: case 5: case 8:
			if(SingletonMonoBehaviour<UIManager>.Instance.onLobby)
			{
				// Opens the map page one below the license id, so license 1 opens page 0.
				MapSelectUI.openPage = (byte)(Singleton<UserData>.Instance.LicenseID-1);
				MainMenuUI.nextPage = MainMenuUI.Page.SINGLE;
				MainMenuUI.directUI = MainMenuUI.Tab.MAP_SELECT;
				UIManager.PopStackableTo(StackableUI.mainUI);
			}
			else if(SingletonMonoBehaviour<UIManager>.Instance.onBattle)
				UIManager.PopStackableTo(StackableUI.mainUI);
			break;
		case 6:
			if(SingletonMonoBehaviour<UIManager>.Instance.onLobby)
			{
				MainMenuUI.nextPage = MainMenuUI.Page.MULTI;
				UIManager.PopStackableTo(StackableUI.mainUI);
			}
			else if(SingletonMonoBehaviour<UIManager>.Instance.onBattle)
			{
				MainMenuUI.nextPage = MainMenuUI.Page.MULTI;
				// From battle the multiplayer page needs a scene change back to the lobby, not
				// just a pop of the UI stack.
				SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_LOBBY);
			}
			break;
		case 7:
			if(SingletonMonoBehaviour<UIManager>.Instance.onLobby)
			{
				MainMenuUI.nextPage = MainMenuUI.Page.SINGLE;
				MainMenuUI.directUI = MainMenuUI.Tab.INVEN;
				UIManager.PopStackableTo(StackableUI.mainUI);
			}
			else if(SingletonMonoBehaviour<UIManager>.Instance.onBattle)
				SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI("Inven", ShopUI.Tab.INVEN_ROD.ToString());
			break;
		}
	}

	public void OnCompleteBtn()
	{
		Dictionary<string,object> dic = new Dictionary<string, object>();
		// The server receives questid plus one, so local quest 0 is sent as 1.
		dic.Add("questID",questid+1);

		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 
		                                                                   11005, 1504, 
		                                                                   OnComplete, dic, true);
	}

	void OnComplete(string json, int ret)
	{
		// Both return codes 1 and 2 are handled as a completed quest.
		if(ret == 1 || ret == 2)
		{
			Dictionary<string,object> dic = MUtil.GetDictionaryByJson(json);
			
			Singleton<Quest>.Instance.questInfo.dailyQuestStep = MUtil.SafeGetValue<byte>(dic, "dailyQuestStep");
			// Stores -1 for this quest; in SetQuest a state of -1 is the cleared case.
			Singleton<Quest>.Instance.questInfo.dailyQuest[questid] = -1;
			completeBtn.SetActive(false);

			playComplete.Play(true);

			// Only steps 5, 10 and 15 record completeStep. Any other step leaves the earlier
			// value, and OnEndCompleteAni reads it later.
			if(Singleton<Quest>.Instance.questInfo.dailyQuestStep == 5)
			{
				completeStep = 5;
				SingletonMonoBehaviour<AdbrixManager>.Instance.Retention("gamePlay", "dailyAttend");
				Singleton<Quest>.Instance.questInfo.attendCount++;
			}
			else if(Singleton<Quest>.Instance.questInfo.dailyQuestStep == 10)
			{
				completeStep = 10;
			}
			else if(Singleton<Quest>.Instance.questInfo.dailyQuestStep == 15)
			{
				completeStep = 15;
				SingletonMonoBehaviour<AdbrixManager>.Instance.Retention("mission", "dailyMission");
			}
		}
	}

	public void OnEndCompleteAni()
	{
		clear.SetActive(true);
		playClear.Play(true);

		_dailyQuest.Init();

		// Step 5 opens the attendance popup above this item's panel, and steps 10 and 15 show the
		// reward-mail toast.
		if(completeStep == 5)
		{
			AttendancePopup.CreateWithDepthTargetPanel(GetComponent<UIPanel>(), 2);
		}
		else if(completeStep == 10)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("sendrewardmail"));
		}
		else if(completeStep == 15)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("sendrewardmail"));
		}
	}

	public void OnEndClearAni()
	{

	}
}
