/*
 * Logs the player into the game server after authentication. ServerLogin goes straight to request
 * 1105 when SocialType is 0, using a bundled profile icon, or first signs in through Unity's
 * Social API when it is 3. A ret of 1 from 1105 makes OnLoginSuccess parse the reply into
 * LoginInfo, copy it into UserData, Gotcha and GameManager, and queue the data-sync requests on
 * NetworkManager. When that queue ends, OnLoginProcessEnd sends the notice request and sets
 * LoginDone, which Main polls. A ret of 2 clears UserID and restarts Main's login flow.
 */
using JsonFx.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 서버 로그인
/// </summary>
public static class Login {
	/// <summary>
	/// ServerLogin resets this and only OnLoginProcessEnd sets it; Main's StartServerLogin polls it
	/// each frame before loading the lobby.
	/// </summary>
	public static bool LoginDone;

	#region Google Login
	/// <summary>
	/// One pending callback shared by SignIn and SingOut; a second call before the first result
	/// arrives replaces it, so only the latest caller is notified.
	/// </summary>
	static Action<bool> OnResultSign;

	#region Server Login

	public static void ServerLogin() {
		// Cleared first so a poller never sees true left over from an earlier login.
		LoginDone = false;

		// For any SocialType other than 0 or 3 nothing is sent, and LoginDone stays false.
		if(GameManager.SocialType == 0) {
			GameManager.UserProfile = AssetManager.LoadBundle<Texture2D>("uitexture", "ico_propic", "Assets/Contents/Texture/ui/ico_propic.png");
			
			OnServerLogin(true);
		} else if(GameManager.SocialType == 3) {
			// Signs in again so the Social user data is current; OnServerLogin then receives the
			// sign-in result.
			SignIn(OnServerLogin);
		}
	}
	static void OnServerLogin(bool success) {
		// On a failed sign-in nothing is sent and LoginDone stays false.
		if(success) {
			// 1105
			SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(
				GameManager.GameIP,
				11001, 1105,
				OnLoginSuccess,
				true, true, PopupType.YES_NO
			);
		}
	}

	#endregion Server Login

	public static void SignIn(Action<bool> onResult) {
		OnResultSign = onResult;
		if(!Social.localUser.authenticated) {
			// Authenticate reports back asynchronously; an already signed-in user gets the
			// callback at once, on the same call stack.
			Social.localUser.Authenticate(OnSingIn);
		} else {
			OnSingIn(true);
		}
	}
	static void OnSingIn(bool success) {
		if(success) {
			// Main sends these two values as socialID and socialIDX in its 1102 and 1103 requests.
			GameManager.GoogleID = Social.localUser.userName;
			GameManager.GoogleIDX = Social.localUser.id;
			GameManager.UserProfile = Social.localUser.image;
			GameManager.SocialType = (byte)SOCIAL_TYPE.GOOGLE;
			OnResultSign(true);
		} else {
			OnResultSign(false);
		}
	}
	public static void SingOut(Action<bool> onResult) {
		OnResultSign = onResult;
		if(Social.localUser.authenticated) {
			// Signs out only when authenticated; otherwise the callback gets false without any
			// call to Play Games.
			GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
			OnSingOut(true);
		} else {
			OnSingOut(false);
		}
	}
	static void OnSingOut(bool success) {
		OnResultSign(success);
	}
	
	#endregion Google Login

	/// <summary>
	/// Main calls this before SignIn. The configuration uses default builder settings, and Activate
	/// makes Play Games the Social platform, so Social.localUser goes through it.
	/// </summary>
	public static void Init() {
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames
			.BasicApi.PlayGamesClientConfiguration
			.Builder()
			.Build();
		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
		// recommended for debugging:
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		GooglePlayGames.PlayGamesPlatform.Activate();
	}

	/// <summary>
	/// JsonUtility matches fields by name, so each field name must equal its key in the 1105 reply;
	/// a missing key leaves the field at its default of zero.
	/// </summary>
	[Serializable]
	struct LoginInfo {
		public long serverTime;
		public long dayInitTime;

		public byte profileType; // 유저의 프로필 타입 0 정면, 1 후면, 2 오른쪽, 3 왼쪽
		public int pictureID; // 프로필 이미지
		
		public ulong userGold;
		public ulong userJewel;
		public byte userLV;
		public ulong userEXP;
		public ulong userNextEXP;
		public byte licenseID;

		public uint openAreaID;
		public long openAreaTime;

		public long onRodIDX; // 착용한 낚시대
		public long onLineIDX; // 착용한 낚시줄
		public long onLureIDX; // 착용한 루어

		public byte autoCount;
		public int combineBaitID; // 배합한 밑밥
		public long combineEndTime; // 밑밥을 적용하는 마지막 시간정보

		public int chargedAmount;
		public byte memberGrade;
		public long memberEndTime;
		public long nextRewardTime;

		public long normalCooltime;
		public long luxuryCooltime;
		public long adCooltime;
		public int bonusGage;	// 보너스 게이지
	}

	#region StaticFunction

	/// 로그인
	static void OnLoginSuccess(string json, int ret) {
		if(ret == 1) {
			// Only parsed for ret 1; the reply's time values are stored as raw numbers without
			// conversion.
			var info = JsonUtility.FromJson<LoginInfo>(json);

			UtcTime.ServerTime = info.serverTime;
			
			Singleton<UserData>.Instance.Level = info.userLV;
			Singleton<UserData>.Instance.Gold = info.userGold;
			Singleton<UserData>.Instance.Jewel = info.userJewel;
			Singleton<UserData>.Instance.LicenseID = info.licenseID;
			Singleton<UserData>.Instance.MaxExp = info.userNextEXP;
			Singleton<UserData>.Instance.NowExp = info.userEXP;
			
			Singleton<UserData>.Instance.equipRodIdx = info.onRodIDX;
			Singleton<UserData>.Instance.equipLineIdx = info.onLineIDX;
			Singleton<UserData>.Instance.equipLureIdx = info.onLureIDX;

			Singleton<UserData>.Instance.AutoCount = info.autoCount;
			Singleton<UserData>.Instance.combineBaitID = info.combineBaitID;
			Singleton<UserData>.Instance.combineEndTime = info.combineEndTime;

			Singleton<UserData>.Instance.openSubAreaID = info.openAreaID;
			Singleton<UserData>.Instance.openSubAreaTime = info.openAreaTime;
			Singleton<UserData>.Instance.chargedAmount = info.chargedAmount;

			// The byte is cast directly, so a value with no matching MembershipGrade member is
			// kept as is.
			Singleton<UserData>.Instance.MemberGrade = (UserData.MembershipGrade)info.memberGrade;
			Singleton<UserData>.Instance.MemberEndTime = info.memberEndTime;
			Singleton<UserData>.Instance.MemberNextRewardTime = info.nextRewardTime;

			GameManager.dayInitTime = info.dayInitTime;

			Singleton<UserData>.Instance.profileType = info.profileType;
			Singleton<UserData>.Instance.profileID = info.pictureID;

			Singleton<Gotcha>.Instance.normalCooltime = info.normalCooltime;
			Singleton<Gotcha>.Instance.luxuryCooltime = info.luxuryCooltime;
			Singleton<Gotcha>.Instance.adCooltime = info.adCooltime;
			Singleton<Gotcha>.Instance.bonusGage = info.bonusGage;

			SingletonMonoBehaviour<AdbrixManager>.Instance.SetClientPush(Singleton<Gotcha>.Instance.normalCooltime, Localization.Get("gotchafreetime"), ClientPushEventIDs.GOTCHA_FREE, false);

			// Registers OnLoginProcessEnd as the completion callback; the Enqueue calls below only
			// add requests, and none go out until SendQueue.
			SingletonMonoBehaviour<NetworkManager>.Instance.InitQueue(OnLoginProcessEnd);
			
			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP,
				11001, 1106,
				Singleton<UserData>.Instance.OnEnergySync,
				null, true, true, null
			);

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP,
				11003, 1300,
				Singleton<Inventory>.Instance.OnInvenSync,
				null, true, true, null
			);

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP,
				11001, 1110,
				GameManager.OnGameBaseInfoSync,
				null, true, true, null
			);

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP,
				11004, 1401,
				Shop.InitAquaShop,
				null, true, true, null
			);

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP,
				11004, 1400,
				Aquarium.SetServerAqua,
				null, true, true, null
			);

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP,
				11007, 1700,
				Shop.InitShop,
				null, true, true, null
			);
			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP,
				11007, 1702,
				Shop.InitFuncShop,
				null, true, true, null
			);

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP,
				11007, 1710,
				Shop.OnGotchaShopSync,
				null, true, true, null
			);

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP,
				11005, 1501,
				Singleton<Quest>.Instance.SetQuestInfo,
				null, true, true, null
			);
			
			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP,
				9100, 9101,
				Singleton<PvP>.Instance.OnPvpRankInfo,
				null, true, true, null
			);

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP,
				11007, 1720,
				Shop.InitSpecialShop,
				null, true, true, null
			);

			// 도감리스트
			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP,
				11003, 1320,
				Singleton<Collect>.Instance.SetFishBookList,
				null, true, false
			);

			// 컬렉션 리스트
			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP,
				11003, 1323,
				Singleton<Collect>.Instance.SetCollectList,
				null, true, false
			);
			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP,
				11001, 1111,
				Singleton<Tutorial>.Instance.OnTutorialState,
				null, true, false, null
			);

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP, 11006, 1600,
				MailUI.OnMailList,
				null, true, false
			);

			// Same call shape as the guild request below, with two extra trailing arguments.
			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP, 9100, 9100,
				Singleton<PvP>.Instance.OnPvPInfo,
				null, true, false, 1,2
			);

			// A combined delegate: Guild's OnGuildInfo runs first, then Login.OnGuildInfo, both
			// with the same reply.
			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP, 9200, 9200,
				new Action<string, int>(Singleton<Guild>.Instance.OnGuildInfo) + OnGuildInfo,
				null, true, false, 1,2
			);

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP, 9200, 9220,
				Singleton<Guild>.Instance.OnGuildUpgradeInfo,
				null, true, false
			);

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP,
				11008, 1800,
				Singleton<GameEvent>.Instance.OnEventInfo,
				null, true, false
			);

			// Sends everything queued since InitQueue.
			SingletonMonoBehaviour<NetworkManager>.Instance.SendQueue();
			
			SingletonMonoBehaviour<AdbrixManager>.Instance.Init();
		} else if(ret == 2) {
			// With UserID at -1, CheckAgreeNLogin takes the branch that fetches the region and
			// signs in again, restarting the whole login.
			GameManager.UserID = -1;
			SingletonMonoBehaviour<Main>.Instance.CheckAgreeNLogin();
		}
	}
	/// <summary>
	/// Only for ret 2, it adds a 9202 guild-detail request carrying the user's guild name, through
	/// the same Enqueue call as the login batch.
	/// </summary>
	public static void OnGuildInfo(string json, int ret) {
		if(ret == 2) {
			var dic = new Dictionary<string, object> {
				{ "guildName", Singleton<UserData>.Instance.GuildName}
			};
			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
				GameManager.GameIP, 9200, 9202,
				Singleton<Guild>.Instance.OnDetailGuildInfo,
				dic, true, false
			);
		}
	}

	/// <summary>
	/// NetworkManager calls this once the queued login requests are done.
	/// </summary>
	static void OnLoginProcessEnd() {
		Singleton<StageManager>.Instance.currentStageNumber = Singleton<Quest>.Instance.MaxSubAreaID;	// a new session fishes at the quest's area
		var dic = new Dictionary<string, object>();
		// The notice request sends the current Localization language, not the system language that
		// Main sends when joining.
		dic.Add("languageCode", Localization.language);

        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(
            GameManager.GameIP,
            11001, 1120,
            SingletonMonoBehaviour<GameManager>.Instance.OnServerNoticeData,
			dic, true, false, PopupType.YES_NO
        );

		// Set as the last step, after request 1120 is issued, so Main's StartServerLogin can load
		// the lobby.
		LoginDone = true;
	}

	#endregion
}
