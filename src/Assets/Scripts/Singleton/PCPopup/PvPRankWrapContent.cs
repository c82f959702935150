/*
 * Feeds PvP ranking entries into a UIWrapContent whose item indices run from 0 downward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvPRankWrapContent : UIWrapContent
{
	private List<PvPRanking> rankList;

	private void Awake()
	{
		this.onInitializeItem = new UIWrapContent.OnInitializeItem(this.OnInitializeRankItem);
	}

	private void OnDestroy()
	{
		this.rankList.Clear();
		this.rankList = null;
	}

	public void Init()
	{
		this.rankList = Singleton<PvP>.Instance.rankinfo.rank_list;
		this.minIndex = Singleton<PvP>.Instance.rankinfo.Count * -1;
	}

	/// <summary>
	/// realIndex -4 maps to list index 4 and rank 5; minIndex from Init stops scrolling at the last
	/// entry, and Init must run first.
	/// </summary>
	private void OnInitializeRankItem(GameObject go, int wrapIndex, int realIndex)
	{
		int index = realIndex * -1;
		if (index < this.rankList.Count)
		{
			go.SetActive(true);
			RankerListItem component = go.GetComponent<RankerListItem>();
			component.SetRankUser(this.rankList[index], index + 1, false);
		}
		else
		{
			go.SetActive(false);
		}
	}
}
