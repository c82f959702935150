/*
 * A ranking popup for one tournament. Create saves the tournament index, end time and layer in
 * static fields, then sends request 9302 with tIndex. A successful reply loads the prefab under
 * the current UI root, and Init parses it with JsonUtility. Init fills the player's own row, the
 * empty-list placeholder and the scrolling list, and shows the remaining time only while the
 * contest is still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ContestRankPopup : DisappearPopupUI
{
	
	public GameObject remainTimeTag ;
	public MTimer	remainTimer ;
	
	public ContestRankWrapContent wrapcontent ;
	
	public ContestRankListItem myinfo ;
	public GameObject myinfoempty ;

	public GameObject empty ;

	Contest.TournamentRankList ranks ;
	/// <summary>
	/// Static fields carry Create's arguments through the network callback and coroutine, which
	/// receive only the JSON; a second Create overwrites them.
	/// </summary>
	static Contest.TournamentInfo tinfo ;

	static int _tindex ;
	static long _endtime ;

	static int _layer ;

	public static void Create(int tindex, long endtime, int layer = 10)
	{
		_layer = layer ;
		_tindex = tindex;
		_endtime = endtime ;

		Dictionary<string, object> data ;
		data = new Dictionary<string, object>();
		data.Add("tIndex", tindex) ;

		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 9300, 
		                                                                   9302, OnContestRank, data, true, true, PopupType.OK) ;
	}

	static void OnContestRank(string json, int ret)
	{
		if(ret == 1)
		{
			SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(json)) ;
		}
	}

	static IEnumerator Load(string json)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "ContestRankPopup");
		yield return ar;
		GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.currentUIRoot, prefab) ;
		go.GetComponent<ContestRankPopup>().Init(json) ;
		// The layer is applied after Init, so it also covers any child objects that Init turned
		// on.
		NGUITools.SetLayer(go, _layer) ;
	}

	void Init(string json)
	{
		ranks = JsonUtility.FromJson<Contest.TournamentRankList>(json) ;

		// True while the contest has not yet ended, so the remaining-time tag and countdown appear
		// only then.
		bool hasend = UtcTime.NowMillis < _endtime;
		
		tinfo = Singleton<Contest>.Instance.GetTournamentInfo(_tindex) ;

		remainTimeTag.SetActive(hasend) ;

		if(hasend)
		{
			remainTimer.StartTimer(_endtime, OnContestEnd, Timer_Display_Type.MIN_SEC) ;
		}

		// A myRank of -1 means the player has no rank; the placeholder row is shown instead of the
		// player's row.
		if(ranks.myRank == -1)
		{
			myinfoempty.SetActive(true) ;
			myinfo.gameObject.SetActive(false) ;
		}
		else
		{
			myinfoempty.SetActive(false) ;
			myinfo.gameObject.SetActive(true) ;
			myinfo.SetRanking(ranks.myRank, true) ;
			myinfo.profile.SetProfile(Singleton<UserData>.Instance.profileType, 
			                              Singleton<UserData>.Instance.profileID, false) ;

			myinfo.SetBasicInfo(GameManager.NickName, 
			                    Singleton<UserData>.Instance.Level, 
			                    ranks.myScore,
			                    tinfo.tType, (byte)Singleton<UserData>.Instance.LicenseID, 
			                    Singleton<Contest>.Instance.GetReward(ranks.myRank)) ;
		}

		if(ranks.list == null || ranks.list.Count == 0)
		{
			empty.SetActive(true) ;
		}
		else
		{
			empty.SetActive(false) ;
		}

		wrapcontent.Init(ranks.list, tinfo) ;

		Open(4) ;
	}

	void OnContestEnd()
	{
		//시간 뷰 등록 지우기
		remainTimeTag.SetActive(false) ;
	}

}
