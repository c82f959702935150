using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// A popup that lists the contest rewards for one event type. Create only starts a coroutine that
/// loads the prefab under the PopupManager. Init then sorts the rewards by starting rank and adds
/// one row per reward to the grid.
/// </summary>
public class ContestRewardPopup : DisappearPopupUI
{
	public GameObject listiteminfo ;
	public UIGrid grid ;

	static int SortReward(Contest.TournamentReward a, Contest.TournamentReward b)
	{
		// Sorts in ascending order of starting rank; e.g. a tier starting at 1 comes before one
		// starting at 4.
		return a.stRank.CompareTo(b.stRank) ;
	}
	public static void Create(int dp, byte etype)
	{
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(dp, etype)) ;
	}
	
	static IEnumerator Load(int dp, byte etype)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "ContestRewardPopup");
		yield return ar;
		GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab) ;
		go.GetComponent<ContestRewardPopup>().Init(dp, etype) ;
	}

	
	void Init(int depth, byte eventtype)
	{
		List<Contest.TournamentReward> rews = Singleton<Contest>.Instance.GetRewardByType(eventtype) ;
		rews.Sort(SortReward) ;
		for(int i = 0; i < rews.Count; ++i)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, listiteminfo) ;
			go.GetComponent<ContestRewardListItem>().Init(rews[i]) ;
			// Each row is named from its index by GetDecimalStringTwo, so the names follow the
			// sorted order.
			go.name = GameObjectUtil.GetDecimalStringTwo(i) ;
		}
		// repositionNow asks the grid to lay out the new rows on its next update, not right away.
		grid.repositionNow = true ;
		
		Open(depth);
	}
}
