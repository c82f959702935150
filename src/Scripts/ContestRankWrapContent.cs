using UnityEngine;
using System.Collections.Generic;


public class ContestRankWrapContent : UIWrapContent
{
	List<Contest.TournamentRank> ranks ;
	Contest.TournamentInfo _info ;

	void Awake() {
		
		onInitializeItem = OnInitializeRewardItem;
	}
	
	public void Init(List<Contest.TournamentRank> list, Contest.TournamentInfo info)
	{
		_info = info;
		ranks = list ;
	}

	void OnInitializeRewardItem(GameObject go, int wrapIndex, int realIndex)
	{
		// realIndex can be negative, depending on which way the list scrolls, so its absolute
		// value is the list position; e.g. realIndex -2 gives n 2, shown as rank 3.
		int n = (realIndex >= 0 ? realIndex : -realIndex) ;
		
		if(ranks.Count == 0)
		{
			go.SetActive(false) ; 
			return;
		}
		
		// Rows past the end of the list are hidden rather than filled.
		if(ranks.Count <= n)
		{
			go.SetActive(false) ;
			return;
		}
		
		go.SetActive(true) ;

		go.GetComponent<ContestRankListItem>().SetRankListItem(ranks[n], n + 1, _info.tType, 
		                                                       Singleton<Contest>.Instance.GetReward(n + 1)) ;
	}

}
