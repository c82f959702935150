/*
 * Defines the guild member record and the list wrappers parsed from server JSON, plus the member
 * tab that lays them out. OnGuildMember parses and sorts the static list, stores the local
 * player's entry in Guild, and raises the static refreshList flag. Update on the live component
 * sees the flag, rebuilds the rows with SetList and replays the staggered entry tween.
 * RemoveMember edits the same static list and raises the same flag, so every list change shows on
 * a later frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public struct GuildMember
{
	public string userName;
	public byte guildClass;
	public uint guildWeekCoin;
	public uint userLV;
	public byte licenseID;
	public string socialIDX;
	public byte socialType;
	public byte profileType;
	public int pictureID;
	public string countryCode;

	/// <summary>
	/// Copies every field of gm except guildClass, which is replaced by gclass.
	/// </summary>
	public GuildMember(GuildMember gm, byte gclass)
	{
		userName = gm.userName;
		guildClass = gclass;
		guildWeekCoin = gm.guildWeekCoin;
		userLV = gm.userLV;
		licenseID = gm.licenseID;
		socialIDX = gm.socialIDX;
		socialType = gm.socialType;
		profileType = gm.profileType;
		pictureID = gm.pictureID;
		countryCode = gm.countryCode;
	}
}

[System.Serializable]
public struct GuildConfirmList
{
	public List<GuildMember> list;

	/// <summary>
	/// Returns 0 when the list was never filled, so Count is safe to read on a default struct.
	/// </summary>
	public int Count { 
		get {
			if(list == null || list.Count == 0)
			{
				return 0;
			}
			else
			{
				return list.Count;
			}
		}
	}

	public GuildMember this[int idx]
	{
		get
		{
			return list[idx];
		}
	}

	public void RemoveMember(string name)
	{
		// Removes every entry with that name, so duplicates are removed too.
		list.RemoveAll (t=>t.userName.Equals(name));
	}
}

[System.Serializable]
public struct GuildMemberList
{
	public List<GuildMember> guild_member_list;

	public int Count { 
		get {
			if(guild_member_list == null || guild_member_list.Count == 0)
			{
				return 0;
			}
			else
			{
				return guild_member_list.Count;
			}
		}
	}

	public GuildMember this[int idx]
	{
		
		get
		{
			return guild_member_list[idx];
		}
	}


	/// <summary>
	/// List.Find on a struct list returns a default GuildMember when nothing matches, not null. So
	/// only an empty list gives a result without a value.
	/// </summary>
	public GuildMember? GetMember(string name)
	{
		if(Count == 0)
		{
			return null;
		}
		return guild_member_list.Find(t=>t.userName.Equals(name));
	}

	public void AddMember(GuildMember member)
	{
		guild_member_list.Add(new GuildMember(member, 4));
	}

	public void RemoveMember(string name)
	{
		guild_member_list.RemoveAll (t=>t.userName.Equals(name));
	}
}

public class GuildMemberConfig : MonoBehaviour {

	public GameObject[] listitems;
	public UIGrid grid;
	public UIScrollView scrollview;
	public Transform classFocus;

	TweenPosition gridTween;


	List<GuildMemberListItem> members = new List<GuildMemberListItem>();

	/// <summary>
	/// Leaves only listitems[0] active. The others stay hidden as templates that SetList clones.
	/// </summary>
	void Awake()
	{
		for(int i=1;i<listitems.Length;i++)
		{
			listitems[i].SetActive(false);
		}
		gridTween = grid.GetComponent<TweenPosition>();
		SetList();
	}
	
	int delayedFrame = 0;
	void OnEnable()
	{
		refreshList = false;
		grid.repositionNow = true;
		scrollview.ResetPosition();
		// TweenPlay waits until this frame, two frames ahead, with touch blocked.
		delayedFrame = Time.frameCount + 2;
		StartCoroutine(TweenPlay());

	}

	IEnumerator TweenPlay()
	{
		SingletonMonoBehaviour<UIManager>.Instance.touchBlock = true;
		
		// Yields one frame at a time until the target frame arrives.
		while (delayedFrame != Time.frameCount)
		{
			yield return null;
		}
		SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
		
		gridTween.ResetToBeginning();
		gridTween.PlayForward();
		for(int i=0;i<members.Count;i++)
		{
			// Staggers each row by 0.1 seconds, so row 3 starts 0.3 seconds after the grid tween.
			members[i].PlayTween(i*0.1f);
		}
		
	}
	
	void OnDisable()
	{
		// Moves the class focus marker out of the grid, so row cleanup cannot carry it along.
		classFocus.parent = scrollview.transform.parent;
		for(int i = 0; i<members.Count; i++)
		{
			members[i].TweenReset();
		}
	}

	public void RemoveMember(string uname)
	{
		list.RemoveMember(uname);
		refreshList = true;
	}


	public static GuildMemberList list;
	
	public void SetList()
	{
		// The focus marker is lifted out first because cloned rows are destroyed below.
		classFocus.parent = scrollview.transform.parent;

		for(int i = 0; i<members.Count; i++)
		{
			// Destroys cloned rows and keeps the template objects in listitems for reuse.
			if(!listitems.Contain(members[i].cachedGameObject))
			NGUITools.Destroy(members[i].cachedGameObject);
		}

		members.Clear();

		for(int i=0; i<list.Count;i++)
		{
			GameObject gitem=null;
			var comp = list[i];
			// The master row reuses listitems[0] in place. Any other class clones
			// listitems[guildClass-1] under the grid, so class 3 clones listitems[2].
			if(comp.guildClass == 1)//guildmaster
			{
				gitem = listitems[0];
			} else
			{
				gitem = NGUITools.AddChild(grid.gameObject, listitems[list[i].guildClass-1]);
			}
			var item = gitem.GetComponent<GuildMemberListItem>();
			members.Add(item);
			item.SetMember(list[i],i+1);

			gitem.SetActive(true);
			gitem.name = GameObjectUtil.GetDecimalStringThree(i);
			// Hides the config button on the player's own row and on rows whose class value is not
			// above the player's. With an own class of 2, only rows of class 3 and up get the
			// button.
			if(list[i].userName.Equals(GameManager.NickName)
			   || list[i].guildClass <= Singleton<Guild>.Instance.myInfo.guildClass)
			{
				item.configbtn.SetActive(false);
			} else{
				item.configbtn.SetActive(true);
			}
			
			item.appearTween.delay = i*0.1f;
			item.TweenReset();
		}
		classFocus.gameObject.SetActive(false);
	}

	/// <summary>
	/// 멤버 리스트에서 방장 선임 결과받기
	/// </summary>
	/// <param name="json">Json.</param>
	/// <param name="ret">Ret.</param>
	public void OnChangeClass(string json, int ret)
	{
		// After a successful class change, requests the member list again. The reply goes to
		// OnGuildMember, which triggers the rebuild.
		if(ret == 1)
		{
			//방장 선임완료
			Dictionary<string, object> param = new Dictionary<string, object>
			{
				{"guildName", Singleton<UserData>.Instance.GuildName}
			};
			SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 9200, 9203, OnGuildMember, param, true, true, PopupType.YES_NO);				
		} else if(ret == 2)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("guildrightwarn2"));
		}
	}

	/// <summary>
	/// Sorts by guildWeekCoin, highest first, then by guildClass, lowest first. For coins 100
	/// against 300, the result is 300-100=200, so the 300 row comes first. For a tie between class
	/// 1 and class 3, the result is -2, so class 1 comes first.
	/// </summary>
	static int SortMember(GuildMember a, GuildMember b)
	{
		if(a.guildWeekCoin == b.guildWeekCoin)
		{
			return a.guildClass - b.guildClass;
		}
		return (int)(b.guildWeekCoin - a.guildWeekCoin);
	}

	public static void OnGuildMember(string json, int ret)
	{
		if(ret == 1)
		{
			list  = JsonUtility.FromJson<GuildMemberList>(json);
			list.guild_member_list.Sort(SortMember);
			var myInfo = list.GetMember(GameManager.NickName);

			// Stores the local player's entry, or an empty record when the list is empty.
			Singleton<Guild>.Instance.myInfo = myInfo.HasValue ? myInfo.Value : new GuildMember();
			
			refreshList = true;

		}
	}

	/// <summary>
	/// Static so that the static OnGuildMember and the instance RemoveMember can both ask the live
	/// tab to rebuild.
	/// </summary>
	static bool refreshList = false;

	void Update()
	{
		// After rebuilding, repeats the grid reset and delayed tween from OnEnable.
		if(refreshList)
		{
			refreshList = false;
			SetList();
			grid.repositionNow = true;
			scrollview.ResetPosition();
			delayedFrame = Time.frameCount + 2;
			StartCoroutine(TweenPlay());
		}
	}
}
