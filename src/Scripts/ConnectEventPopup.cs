/*
 * A login-reward event popup. Create asks the server for info on event 4, and OnInfo stores
 * loginRewardTime and loginRewardCount on the GameEvent singleton before loading the prefab and
 * calling Init. Init starts the event countdown, sets the claim timer, resets every day slot and
 * marks their states. OnRecvBtn claims the next day's reward, and OnReward saves the returned
 * time, count and currencies, then refreshes the timer and day slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ConnectEventPopup : DisappearPopupUI
{
	public UILabel	titleLb ;
	public MTimer	remainTimer ;
	public MTimer	recvTimer ;
	
	public UIPlayTween donemark ;

	public ChangeState[] days ;
	public GameObject recvbtnenabler ;
	public GameObject recvEffect ;
	

	public static void Create()
	{
		Singleton<GameEvent>.Instance.SendEventInfo(4, OnInfo) ;
	}

	static void OnInfo(string json, int ret)
	{
		if(ret == 1)
		{
			Dictionary<string, object> data = MUtil.GetDictionaryByJson(json);

			Singleton<GameEvent>.Instance.loginRewardTime 
				= MUtil.SafeGetValue<long>(data, "loginRewardTime") ;
			Singleton<GameEvent>.Instance.loginRewardCount 
				= MUtil.SafeGetValue<int>(data, "loginRewardCount") ;

			SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load()) ;
		}

	}
	
	static IEnumerator Load()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "ConnectEventPopup");
		yield return ar;
		GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab) ;
		go.GetComponent<ConnectEventPopup>().Init() ;
	}

	void SetRecvTimer()
	{
		// loginRewardTime is compared with the current UTC time in milliseconds; once it has
		// passed, the reward can be claimed. Until then the timer counts down and OnRecvOn
		// switches the view when it reaches zero.
		if(Singleton<GameEvent>.Instance.loginRewardTime < UtcTime.NowMillis)
		{
			recvbtnenabler.SetActive(false) ;
			recvEffect.SetActive(true) ;
			recvTimer.TimerLabel = Localization.Get("getreward") ;

		}
		else
		{
			recvbtnenabler.SetActive(true) ;
			recvEffect.SetActive(false) ;
			recvTimer.StartTimer(Singleton<GameEvent>.Instance.loginRewardTime, OnRecvOn, Timer_Display_Type.HOUR_MIN_SEC) ;
		}
	}

	void Init()
	{
		remainTimer.StartTimer(Singleton<GameEvent>.Instance.GetEventInfo(GameEventIDs.Connect).endTime, null, Timer_Display_Type.HOUR_MIN_SEC) ;
		
		SetRecvTimer() ;

		for(int i = 0; i < days.Length; ++i)
		{
			// Each slot is reset to state 0 before SetDay sets the real states, so slots from
			// earlier data do not carry over.
			days[i].Init(0) ;
		}

		SetDay() ;
		
		Open() ;
	}

	void OnRecvOn ()
	{
		recvbtnenabler.SetActive(false) ;
		recvEffect.SetActive(true) ;
		recvTimer.TimerLabel = Localization.Get("getreward") ;
	}

	void SetDay()
	{
		// With no days claimed, there is no slot to place the done mark on, so it is hidden.
		if(Singleton<GameEvent>.Instance.loginRewardCount == 0)
		{
			donemark.gameObject.SetActive(false) ;
		}

		for(int i = 0; i < days.Length; ++i)
		{
			//현재 레벨
			if(Singleton<GameEvent>.Instance.loginRewardCount-1 == i)
			{
				days[i].SetState(1) ;
				// The mark is reparented to the current day's slot and reset to zero position and
				// unit scale, so it sits in that slot whatever its old parent's transform was.
				donemark.transform.parent = days[i].transform ;
				donemark.transform.localPosition = Vector3.zero;
				donemark.transform.localScale = Vector3.one ;
				donemark.Play(true) ;
			}
			
			//완료
			else if(i < Singleton<GameEvent>.Instance.loginRewardCount)
			{
				days[i].SetState(2) ;
			}
			
			//미완료
			else
			{
				days[i].SetState(0) ;
			}
		}
	}

	public void OnRecvBtn()
	{
		// Asks for day loginRewardCount + 1, the next day after the ones already claimed.
		Singleton<GameEvent>.Instance.SendEventReward(4, Singleton<GameEvent>.Instance.loginRewardCount+1, OnReward) ;
	}



	void OnReward(string json, int ret)
	{
		if(ret == 1)
		{
			// This uses the count from before the reply overwrites it; e.g. with count 3 the
			// claimed day is day 4, which is slot 3.
			days[Singleton<GameEvent>.Instance.loginRewardCount].SetState(2) ;
			Dictionary<string, object> data = MUtil.GetDictionaryByJson(json);
			
			Singleton<GameEvent>.Instance.loginRewardTime 
				= MUtil.SafeGetValue<long>(data, "loginRewardTime") ;
			Singleton<GameEvent>.Instance.loginRewardCount 
				= MUtil.SafeGetValue<int>(data, "loginRewardCount") ;

			Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<ulong>(data, "userGold") ;
			Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<ulong>(data, "userJewel") ;

			SortID sortID = (SortID)MUtil.SafeGetValue<byte>(data, "getSortID") ;
			int itemID = MUtil.SafeGetValue<int>(data, "getItemID") ;
			uint amount = MUtil.SafeGetValue<uint>(data, "getAmount") ;
			
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(sortID, (uint)itemID, amount) ;

			SetRecvTimer() ;
			
			SetDay() ;
		}
	}

}
