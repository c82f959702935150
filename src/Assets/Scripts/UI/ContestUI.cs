/*
 * Lists contests with one shared list item prefab: today's contests on tab 0 and the results of
 * ended ones on tab 1. SetTab rebuilds the grid from Singleton<Contest>, and currentTab remembers
 * which tab to redraw after RefreshContest reloads both lists.
 */
using UnityEngine;
using System.Collections.Generic;

// The contest screen: the contests of today (tab 0) and the results of the ended ones (tab 1)
public class ContestUI : StackableUI
{
	public UIGrid grid;
	public UIScrollView scrollView;
	public GameObject listItemPrefab;
	public GameObject empty;

	private int currentTab;

	public void OpenContestUI(int tab)
	{
		SetTab(tab);
		Open();
	}

	public void OnContestTabBtn()
	{
		SetTab(0);
	}

	public void OnResultTabBtn()
	{
		SetTab(1);
	}

	/// <summary>
	/// Every call clears the grid and rebuilds it from scratch. The empty marker shows when the
	/// chosen list has no entries.
	/// </summary>
	private void SetTab(int tab)
	{
		currentTab = tab;
		GameObjectUtil.ClearChild(grid.transform);

		Contest contest = Singleton<Contest>.Instance;
		Contest.TournamentList list = tab == 0 ? contest.currentList : contest.resultList;
		for (int i = 0; i < list.Count; i++)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, listItemPrefab);
			// Children are named by index so the grid keeps the list order.
			go.name = GameObjectUtil.GetDecimalStringTwo(i);
			ContestListItem item = go.GetComponent<ContestListItem>();
			item.contestUI = this;
			// On tab 0 the second argument is true once the contest's start time is at or before
			// now.
			if (tab == 0)
				item.SetContest(list[i], list[i].stTime <= UtcTime.NowMillis);
			else
				item.SetResult(list[i]);
		}

		empty.SetActive(list.Count == 0);
		grid.repositionNow = true;
		scrollView.ResetPosition();
	}

	// A contest started or ended: the lists again
	public void RefreshContest()
	{
		// Both type 1 and type 2 requests go into one queue, and OnRefreshEnd runs after the queue
		// is sent, then redraws the current tab.
		NetworkManager.Instance.InitQueue(OnRefreshEnd);
		var data = new Dictionary<string, object>();
		data.Add("type", 1);
		NetworkManager.Instance.Enqueue(GameManager.GameIP, 9300, 9300, Singleton<Contest>.Instance.SetContestList, data, true, false, new int[] { 1, 2 });
		data = new Dictionary<string, object>();
		data.Add("type", 2);
		NetworkManager.Instance.Enqueue(GameManager.GameIP, 9300, 9300, Singleton<Contest>.Instance.SetResultList, data, true, false, new int[] { 1, 2 });
		NetworkManager.Instance.SendQueue();
	}

	private void OnRefreshEnd()
	{
		SetTab(currentTab);
	}
}
