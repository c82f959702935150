/*
 * Popup that changes one guild member's class. Create starts a coroutine on CoroutineManager,
 * because the popup does not exist yet. The coroutine loads the prefab asynchronously, adds it
 * under PopupManager's object and calls Init, which fills in the member's details and both class
 * icons and then opens the popup. OnChangeBtn sends the change request. On success, OnChange
 * requests the guild member list again through GuildMemberConfig.OnGuildMember, shows a toast and
 * closes the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildClassChangePopup : DisappearPopupUI
{
	public ProfileInfo profile;
	public UISprite license;
	public UILabel licenseLb;
	public UILabel nick;
	public FixedUILabel lvLb;
	public GameObject preClass;
	public GameObject afterClass;
	private GuildMember member;
	/// <summary>
	/// Target class, kept from Init until OnChangeBtn sends it as "chClass".
	/// </summary>
	private byte changeClass;

	public static void Create(GuildMember _member, byte afterclass)
	{
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(GuildClassChangePopup.Load(_member, afterclass));
	}

	private static IEnumerator Load(GuildMember _member, byte afterclass)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "GuildClassChangePopup");
		yield return ar;
		GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		go.GetComponent<GuildClassChangePopup>().Init(_member, afterclass);
		yield break;
	}

	private void Init(GuildMember _member, byte afterclass)
	{
		this.member = _member;
		this.changeClass = afterclass;
		// Class values above 4 share the Class4 prefab; for example, class 6 loads "Class4" from
		// the Class4.prefab path.
		NGUITools.AddChild(this.preClass, AssetManager.LoadPrefab("uiprefab", "Class" + Mathf.Min((int)_member.guildClass, 4), "Assets/Contents/Prefab/Lobby/Class" + Mathf.Min(4, (int)_member.guildClass) + ".prefab"));
		NGUITools.AddChild(this.afterClass, AssetManager.LoadPrefab("uiprefab", "Class" + Mathf.Min((int)afterclass, 4), "Assets/Contents/Prefab/Lobby/Class" + Mathf.Min(4, (int)afterclass) + ".prefab"));
		this.lvLb.text = this.member.userLV;
		this.nick.text = this.member.userName;
		// licenseColor is indexed by licenseID - 1, so license IDs are expected to start at 1.
		this.license.color = SingletonMonoBehaviour<UIManager>.Instance.licenseColor[_member.licenseID - 1];
		this.licenseLb.text = _member.licenseID.ToString();
		this.profile.SetOtherProfile(_member.socialType, _member.socialIDX, _member.profileType, _member.pictureID);
		this.Open();
	}

	public void OnChangeBtn()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("guildName", Singleton<UserData>.Instance.GuildName);
		dictionary.Add("chUserName", this.member.userName);
		dictionary.Add("chClass", this.changeClass);
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 9200, 9212, new Action<string, int>(this.OnChange), dictionary, true, true, PopupType.YES_NO);
	}

	private void OnChange(string json, int ret)
	{
		// ret 1 is success and ret 2 shows the rights warning toast. Any other value does nothing,
		// and the popup stays open.
		if (ret == 1)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("guildName", Singleton<UserData>.Instance.GuildName);
			// Fetches the member list again so that it shows the new class. The popup is closed
			// straight away and does not wait for this reply.
			SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 9200, 9203, new Action<string, int>(GuildMemberConfig.OnGuildMember), dictionary, true, true, PopupType.YES_NO);
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("classchanged"));
			this.Back();
		}
		else if (ret == 2)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("guildrightwarn2"));
		}
	}
}
