/*
 * A confirmation popup used both for leaving the guild and for removing another member. Create
 * instantiates the prefab under the popup root, and Init picks the warning text by mode. The yes
 * button sends either a leave request or a class-change request that sets class 0 for the named
 * user. Each reply handler reacts only to result codes 1 and 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMemberOutPopup : DisappearPopupUI {

	public UILabel text;
	private string _username;
	bool isExit;
	/// <summary>
	/// username is read only when exit is false. GuildManagerUI calls this with true and no name.
	/// </summary>
	public static void Create(bool exit , string username = null)
	{
		var prefab = AssetManager.LoadPrefab("uiprefab","GuildMemberOutPopup","Assets/Contents/Prefab/Lobby/GuildMemberOutPopup.prefab");
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);

		go.GetComponent<GuildMemberOutPopup>().Init(exit, username);
	}

	void Init(bool exit, string username)
	{
		_username = username;
		isExit = exit;
		
		if(isExit)
		{
			text.text = Localization.Get("guildmemberoutwarn2");
		} else
		{
			text.text = Localization.Get("guildmemberoutwarn");
		}
		Open();
	}


	public void OnYesBtn()
	{
		if(isExit)
		{
			Dictionary<string, object> param = new Dictionary<string, object>
			{
				{"guildName", Singleton<UserData>.Instance.GuildName}
			};
			SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP,9200,9213,OnUnregist,param,true,true,PopupType.YES_NO);
		} else
		{
			// Removal is sent as a class change for the named user, and it carries the guild name.
			Dictionary<string, object> param = new Dictionary<string, object>
			{
				{"guildName", Singleton<UserData>.Instance.GuildName},
				{"chUserName", _username},
				{"chClass", (byte)0}
			};
			SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP,9200,9212,OnChangeClass,param,true,true,PopupType.YES_NO);
		}
	}

	void OnUnregist(string json, int ret)
	{
		if(ret == 1)
		{
			// The guild name is cleared before the done popup, whose callback returns to the main
			// UI.
			Singleton<UserData>.Instance.GuildName = string.Empty;
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("guildunregistdone"), PopupType.OK, SortID.GOLD, 0, GoMainUI);
		} else if(ret == 2)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("unregistwarn"));
		}
	}

	void GoMainUI()
	{
		// Passed as the popup callback, it pops the UI stack back to StackableUI.mainUI.
		UIManager.PopStackableTo(StackableUI.mainUI);
	}

	void OnChangeClass(string json, int ret)
	{
		if(ret == 1)
		{
			// Drops the member from the static member list, and the member tab rebuilds on its
			// next Update. This needs GuildManagerUI.Instance to be alive.
			GuildManagerUI.Instance.memberconfig.RemoveMember(_username);
			Back();
			
		} else if(ret == 2)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("guildrightwarn2"));
			// The popup closes on code 2 as well as on code 1.
			Back();
		}
	}
}
