/*
 * The guild search and recommendation screen. RecommendGuild and RecommendGuildList mirror the
 * server JSON. Init and OnRecommend store that list in a static field, and RefreshList rebuilds
 * the grid rows and the refresh cooldown display from it. The refresh button and the search box
 * both call SendRecommendGuild. The refresh button sends "0" and only does so after nextTime has
 * passed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class RecommendGuild
{
	public string guildName;

	public byte openState;

	public string guildMaster;
	public byte guildAmblem;
	public long delTime;
}
[Serializable]
public class RecommendGuildList
{
	/// <summary>
	/// A UTC time in milliseconds, compared with UtcTime.NowMillis, before which refresh requests
	/// are refused.
	/// </summary>
	public long nextTime;
	public List<RecommendGuild> guildList;
	public int Count { 
		get {
			if(guildList == null)
			{
				return 0;
			}
			else
			{
				return guildList.Count;
			}
		}
	}
	
	public RecommendGuild this[int idx]
	{
		
		get
		{
			return guildList[idx];
		}
	}
}

public class GuildSearchUI : StackableUI {

	public UIInput searchLb;
	public UIGrid grid;
	public AssetLoadInfo listIteminfo;
	public GameObject empty;
	public MTimer refreshTimer;
	public GameObject refreshIcon;

	private static RecommendGuildList guildList;
	
	public void Init(string json, int ret)
	{
		if(ret == 1)
		{
			guildList = JsonUtility.FromJson<RecommendGuildList>(json);
		}
		// If the request fails with no earlier list, an empty list keeps RefreshList from reading
		// null. Because the field is static, a failure with an earlier list shows that list again.
		if(guildList == null)
		{
			guildList = new RecommendGuildList();
		}
		cursor.SetActive(true);
		RefreshList();
		Open();
	}

	void OnRefreshExpire()
	{
		refreshIcon.SetActive(true);
		refreshTimer.cachedGameObject.SetActive(false);
	}
	
	void RefreshList()
	{
		// Removes the old rows before the timer and list are rebuilt.
		GameObjectUtil.ClearChild(grid.transform);

		// While the cooldown runs, the timer replaces the refresh icon. OnRefreshExpire swaps them
		// back when it ends.
		if(guildList.nextTime > UtcTime.NowMillis)
		{
			refreshIcon.SetActive(false);
			refreshTimer.cachedGameObject.SetActive(true);
			refreshTimer.StartTimer(guildList.nextTime, OnRefreshExpire, Timer_Display_Type.MIN_SEC, null, 1000f);
		} else
		{
			refreshIcon.SetActive(true);
			refreshTimer.cachedGameObject.SetActive(false);
		}
		
		if(guildList.Count>0)
		{
			empty.SetActive(false);
			var prefab = listIteminfo.LoadPrefab();
			for(int i = 0; i<guildList.Count;i++)
			{
				var go = NGUITools.AddChild(grid.gameObject, prefab);
				var comp = go.GetComponent<GuildListItem>();
				
				comp.SetGuild(guildList[i], null);
				
			}			
			grid.repositionNow = true;
		} else
		{
			empty.SetActive(true);
		}
	}
	
	public void OnRefreshBtn()
	{
		// Taps during the cooldown are ignored without any message.
		if(guildList.nextTime > UtcTime.NowMillis)
		{
			return;
		}
		SingletonMonoBehaviour<NetworkManager>.Instance.SendRecommendGuild("0",OnRecommend);
	}
	
	void OnRecommend(string json, int ret)
	{
		if(ret == 1)
		{
			// Refresh and search replies both replace the stored list, so the cooldown check then
			// uses the new nextTime.
			guildList = JsonUtility.FromJson<RecommendGuildList>(json);
			RefreshList();
		}
	}
	
	public void OnSearchBtnSubmit()
	{
		if(string.IsNullOrEmpty(searchLb.value))
		{
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty,Localization.Get("searchwarn"),PopupType.OK);
		} else
		{
			SingletonMonoBehaviour<NetworkManager>.Instance.SendRecommendGuild(searchLb.value,OnRecommend);
		}
	}

	public GameObject cursor;
	public void OnSearchChanged()
	{
		// Shows the cursor only while the search field is empty.
		cursor.SetActive(string.IsNullOrEmpty(UIInput.current.value));
	}
}
