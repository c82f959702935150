/*
 * Fetches the PvP ranking from the server and then shows it in a popup. Create stores the
 * requested depth in a static property and sends a header-only request. The reply goes to a
 * multicast callback: the PvP singleton's own handler runs first, then OnRankInfo. On success code
 * 1, a coroutine loads the prefab asynchronously, attaches it under the current UI root and calls
 * Init. Init builds the player's own row from local user data, fills the list only when a rank
 * exists, and opens at the stored depth.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvpRankPopup : DisappearPopupUI
{
	public RankerListItem myInfo;
	public PvPRankWrapContent wrapContent;
	public UIPlayTween openTween;

	/// <summary>
	/// Static because Create and the static Load coroutine run before any instance exists, and Init
	/// reads this value later when it calls Open.
	/// </summary>
	private static int depth { get; set; }

    public static void Create(int dp)
	{
		depth = dp;
		// With +=, the PvP handler stays first in the invocation list, so it runs before
		// OnRankInfo on every reply.
		Action<string, int> callback = Singleton<PvP>.Instance.OnPvpRankInfo;
		callback += OnRankInfo;
        SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(
			GameManager.GameIP, 9100, 9101, callback, true, true, PopupType.YES_NO);
	}

    private static void OnRankInfo(string json, int ret)
	{
		if (ret == 1)
		{
            SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
		}
	}

	private static IEnumerator Load()
	{
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "PvPRankPopup");
		yield return ar;
		GameObject prefab = ar.asset as GameObject;

        UIManager um = SingletonMonoBehaviour<UIManager>.Instance;
		GameObject go = NGUITools.AddChild(um.currentUIRoot, prefab);
		PvpRankPopup rPopup = go.GetComponent<PvpRankPopup>();

		rPopup.Init();
	}

	private void Init()
	{
		PvP.PvPRankInfo info = Singleton<PvP>.Instance.rankinfo;

		PvPRanking mine = new PvPRanking();
		mine.userName = GameManager.NickName;
		mine.userLV = Singleton<UserData>.Instance.Level;
		mine.countryCode = string.Empty;
		mine.pvpPoint = Singleton<PvP>.Instance.pvpPoint;
		mine.socialIDX = string.Empty;
		mine.socialType = 0;
		mine.profileType = Singleton<UserData>.Instance.profileType;
		mine.pictureID = Singleton<UserData>.Instance.profileID;
		mine.licenseID = Singleton<UserData>.Instance.LicenseID;

		// myRanking comes from the PvP singleton's rankinfo, not from the locally built entry.
		myInfo.SetRankUser(mine, (int)info.myRanking, true);

		if(info.ExistRank)
			wrapContent.Init();
		else
			wrapContent.gameObject.SetActive(false);
        
        Open(depth);
	}

	private int openFrameCount;

	void OnEnable()
	{
		// StartOpenEffect yields once per frame until Time.frameCount equals this value, so it
		// finishes two frames after the object is enabled.
		openFrameCount = Time.frameCount + 2;
		StartCoroutine(StartOpenEffect());
	}

	private IEnumerator StartOpenEffect()
	{
		while (true)
		{
			yield return null;

			if (openFrameCount == Time.frameCount)
			{
				break;
			}
		}
	}
}
