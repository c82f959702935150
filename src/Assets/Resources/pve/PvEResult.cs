/*
 * Drives the post-catch result screen for a PvE battle. SetResult reads the caught fish from the
 * battle singleton and builds one of two layouts: a prize panel for a can or chest, or the fish
 * panel with record, ranking and aquarium capacity. It also queues the daily and hidden quest
 * reports and sends them as one batch. Later steps are public methods called from outside:
 * SetTags, OnEndWeightTween and SetNew play the tag, star and record animations. The sell and
 * aquarium buttons send a HANDLEFISH request whose reply may lead to a tank expansion and a retry
 * before CloseResult ends the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class PvEResult : MonoBehaviour
{
	public GameObject newRecord;

	public UIPlayTween[] starPlayer;

	public UIPlayTween questPlayer;
	public Transform questPos;

	public UIPlayTween contestPlayer;
	public Transform contestPos;

	public UIPlayTween newPlayer;
	public Transform newPos;

	public UIPlayTween rarePlayer;
	public Transform rarePos;
	public UISprite appearStamp;

	public UIPlayTween whiteOutPlayer;

	public FishListItem fishInfo;
	public FixedUILabel battleTime;

	public FixedUILabel recordWeight;
	public UILabel recordUnit;

	public GameObject mainBody;

	public GameObject etcBody;
	public Transform canSpot;
	public Transform boxSpot;
	public Transform bootSpot;
	public UILabel etcNameLb;

	public AudioClip sndClip;
	public AudioClip stampClip;

	/// <summary>
	/// Set only for a non-prize catch, from the AddFishbook result; read by SetNew to decide
	/// whether the record banner plays.
	/// </summary>
	bool _bRecord;
	/// <summary>
	/// True when AddFishbook returned 0; forced false for prizes so no "new" tag is laid out in
	/// SetTags.
	/// </summary>
	bool _bNew;

	public GameObject goldBuff;
	public GameObject expBuff;

	public FishingRank ranker;
	public GameObject myRanking;
	public FixedUILabel txtMyRanking;

	public GameObject aquaButton;
	public UILabel txtAquaCapacity;
	public GameObject aquaFullTag;

	public GameObject tochFishTag;

	public UISprite openBtnIcon;
	public UILabel openBtnText;

	/// <summary>
	/// Write-only toggle for the fish tag object; SetResult turns it on for every non-prize catch.
	/// </summary>
	public bool TouchFishTag
	{
		set {
			tochFishTag.SetActive (value);
		}
	}

	public bool isNew {
		get {
			return _bNew;
		}
	}

	/// <summary>
	/// Which HANDLEFISH action is pending: 1 from the sell button, 2 from the aquarium button or
	/// the retry after an expansion. OnSellResult reads it to send the store daily quest only for a
	/// successful 2.
	/// </summary>
	byte processType;

	/// <summary>
	/// Cleared in SetResult and set in CloseResult, so the sell and aquarium buttons do nothing
	/// once the result has been closed.
	/// </summary>
	bool process;

	bool bTest;
  
	public void SetResult()
	{
		process = false;

		if (Singleton<UserData>.Instance.OnGuild) {
			// Each buff icon shows only while its guild buff end time, in milliseconds, is still
			// later than the current UTC time.
			goldBuff.SetActive (Singleton<Guild>.Instance.myGuildInfo.buff3EndTime > UtcTime.NowMillis);
			expBuff.SetActive (Singleton<Guild>.Instance.myGuildInfo.buff4EndTime > UtcTime.NowMillis);
		} else {
			goldBuff.SetActive (false);
			expBuff.SetActive (false);
		}

		SingletonMonoBehaviour<SoundManager>.Instance.PlayBg (null);

		SingletonMonoBehaviour<BattleUI>.Instance.resultBack.SetActive (true);

		whiteOutPlayer.Play (true);

		// All stars, tags and the new marker start hidden so that SetTags and OnEndWeightTween can
		// reveal only the ones that apply to this catch.
		for (int i = 0; i < starPlayer.Length; i++) {
			starPlayer [i].gameObject.SetActive (false);
		}

		questPlayer.gameObject.SetActive (false);

		rarePlayer.gameObject.SetActive (false);

		contestPlayer.gameObject.SetActive (false);

		newPlayer.gameObject.SetActive (false);

		// Reset before the quest checks below, because a hidden quest success sets it again and
		// SetTags reads it afterwards.
		hiddendone = false;
		// Prize catches (can or chest) skip the fishbook, ranking and aquarium; the open button's
		// icon and text are switched to match the prize type instead.
		if (SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Prize) {
			_bNew = false;
			switch (SingletonMonoBehaviour<Battle>.Instance.fd.attribute.AType) {
			case AppearType.CAN:
				etcNameLb.text = Localization.Get ("etccan");
				openBtnIcon.spriteName = "ico_recy";
				openBtnText.text = Localization.Get ("recycle");
				break;
			case AppearType.CHEST:
				etcNameLb.text = Localization.Get ("etcchest");
				openBtnIcon.spriteName = "ico_key";
				openBtnText.text = Localization.Get ("doopen");
				break;
			}

			etcBody.SetActive (true);
		} else {
			etcBody.SetActive (false);

			Collect.FishbookInfo data = new Collect.FishbookInfo ();
			data.bestStar = SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Star;
			data.bestWeight = SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Weight;
			data.fishID = SingletonMonoBehaviour<Battle>.Instance.fd.attribute.fishID;
			data.getReward = 0;
			data.appearID = (byte)SingletonMonoBehaviour<Battle>.Instance.fd.attribute.AType;

			uint beforeWeight = 0;

			// AddFishbook returns a byte and writes the previous best weight into beforeWeight. A
			// result of 0 marks a new entry and any other value marks a record, so for a fish
			// exactly one of the two flags is set.
			byte addFishbookResult = Singleton<Collect>.Instance.AddFishbook(data, ref beforeWeight);

			_bNew = addFishbookResult == 0;
			_bRecord = addFishbookResult > 0;

			// An area achievement is reported only on a newly added fish that completes the area's
			// fishbook, and only for the five world IDs listed.
			if (_bNew && Singleton<Collect>.Instance.CompleteFishbookOnArea((uint)Singleton<StageManager>.Instance.currentWorld)) {
				switch (Singleton<StageManager>.Instance.currentWorld) {
				case 100:
					UnityEngine.Social.ReportProgress ("ACHIEVEMENT_ID_AREA_100", 100.0, null);
					break;

				case 200:
					UnityEngine.Social.ReportProgress ("ACHIEVEMENT_ID_AREA_200", 100.0, null);
					break;

				case 300:
					UnityEngine.Social.ReportProgress ("ACHIEVEMENT_ID_AREA_300", 100.0, null);
					break;

				case 400:
					UnityEngine.Social.ReportProgress ("ACHIEVEMENT_ID_AREA_400", 100.0, null);
					break;

				case 500:
					UnityEngine.Social.ReportProgress ("ACHIEVEMENT_ID_AREA_500", 100.0, null);
					break;
				}
			}

			// The stored weight is in hundredths; for example, a beforeWeight of 1234 is shown as
			// 12.34.
			recordWeight.text = (float)beforeWeight * 0.01f;
			recordUnit.text = !ConfigUI.FeetOn ? "CM" : "FT";

			fishInfo.SetFish (SingletonMonoBehaviour<Battle>.Instance.fd.attribute);

			battleTime.text = SingletonMonoBehaviour<BattleUI>.Instance.battleTime;

			// In normal mode the aquarium button and the rank list are shown. In contest mode the
			// player's own rank line replaces them. Guild mode changes neither here.
			if (GameManager.gameMode == GameMode.NORMAL) {
				aquaButton.SetActive (true);
				myRanking.SetActive (false);

				ranker.SetRank (1, Battle.fishingResultInfo.bestRecord);
				ranker.gameObject.SetActive (true);
			} else if (GameManager.gameMode == GameMode.CONTEST) {
				aquaButton.SetActive (false);
				myRanking.SetActive (true);

				// A contestRank of -1 shows "none" instead of a number.
				if (SingletonMonoBehaviour<Battle>.Instance.contestRank == -1) {
					txtMyRanking.text = string.Format ("[54B1FF]" + Localization.Get ("current") + " " + Localization.Get ("myranking") + " [-]#" + Localization.Get ("none"));
				} else {
					// The change is the previous rank minus the new one, so a positive value means
					// the rank number went down. For example, contestRankTemp 10 and contestRank 7
					// gives "#7 (▲3)", while a previous rank of 0 counts as no change.
					int gRank = SingletonMonoBehaviour<Battle>.Instance.contestRankTemp - SingletonMonoBehaviour<Battle>.Instance.contestRank;
					if (SingletonMonoBehaviour<Battle>.Instance.contestRankTemp == 0)
						gRank = 0;

					if (gRank == 0) {
						txtMyRanking.text = string.Format ("[54B1FF]" + Localization.Get ("current") + " " + Localization.Get ("myranking") + " [-]#" + SingletonMonoBehaviour<Battle>.Instance.contestRank);
					} else if (gRank > 0) {
						txtMyRanking.text = string.Format ("[54B1FF]" + Localization.Get ("current") + " " + Localization.Get ("myranking") + " [-]#" + SingletonMonoBehaviour<Battle>.Instance.contestRank + " ([54B1FF]▲[-]" + gRank + ")");
					} else {
						txtMyRanking.text = string.Format ("[54B1FF]" + Localization.Get ("current") + " " + Localization.Get ("myranking") + " [-]#" + SingletonMonoBehaviour<Battle>.Instance.contestRank + " ([FF4500]▼[-]" + Math.Abs (gRank) + ")");
					}
				}
			}

			mainBody.SetActive (true);

			TouchFishTag = true;

			int currentAreaID = Singleton<StageManager>.Instance.currentWorld;
			var myFishtank = Aquarium.serverAqua.GetTankData (currentAreaID);

			// Compares the count of fish in this area's tank with the size of its current
			// expansion level. Below capacity it writes "total / max" in cyan, for example "5 /
			// 10". At or above capacity it turns the label red and shows the full tag.
			int total = Battle.fishingResultInfo.fishInTankCount;
			FishtankStoreGoods fsi = Shop.GetFishtankExpandInfo (currentAreaID, myFishtank.fishtankLV);

			int max = fsi.fishtankSize;

			if (total < max) {
				txtAquaCapacity.color = new Color (0, 1, 1, 1);
				txtAquaCapacity.text = "" + total + " / " + max;

				aquaFullTag.SetActive (false);
			} else {
				txtAquaCapacity.color = Color.red;
				aquaFullTag.SetActive (true);
			}
		}

		SingletonMonoBehaviour<TopUserInfo>.Instance.SetPanelDepth (1);
		SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive (true);

		gameObject.SetActive (true);

		// The queue must be initialised before the Enqueue calls below and is sent once by
		// SendQueue after all of them. This way every quest completion earned by this catch goes
		// out as one batch.
		SingletonMonoBehaviour<NetworkManager>.Instance.InitQueue (OnQuestCheckEnd);

		// In guild mode, daily quest 15 is reported only when guildCastingCount is 0. Normal and
		// contest modes report quest 1 on every result.
		if (GameManager.gameMode == GameMode.GUILD) {
			if (Singleton<StageManager>.Instance.guildCastingCount == 0) {
				Dictionary<string, object> parameter = new Dictionary<string, object> {
					{ "questID", 15 }
				};

				SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue (GameManager.GameIP, (int)NetworkPort.QUEST, (int)NetworkCommand.DAILYQUEST_DONE, Singleton<Quest>.Instance.DailyQuestDone, parameter, true, false);
			}
		} else if (GameManager.gameMode == GameMode.NORMAL || GameManager.gameMode == GameMode.CONTEST) {
			Dictionary<string, object> parameter = new Dictionary<string, object> {
				{ "questID", 1 }
			};

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue (GameManager.GameIP, (int)NetworkPort.QUEST, (int)NetworkCommand.DAILYQUEST_DONE, Singleton<Quest>.Instance.DailyQuestDone, parameter, true, false);
		}

		// Each fish attribute or battle counter that applies adds its own daily quest ID, so one
		// catch can report several quests.
		if (SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Rare) {
			Dictionary<string, object> parameter = new Dictionary<string, object> {
				{ "questID", 4 }
			};

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue (GameManager.GameIP, (int)NetworkPort.QUEST, (int)NetworkCommand.DAILYQUEST_DONE, Singleton<Quest>.Instance.DailyQuestDone, parameter, true, false);
		}

		if (SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Big) {
			Dictionary<string, object> parameter = new Dictionary<string, object> {
				{ "questID", 5 }
			};

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue (GameManager.GameIP, (int)NetworkPort.QUEST, (int)NetworkCommand.DAILYQUEST_DONE, Singleton<Quest>.Instance.DailyQuestDone, parameter, true, false);
		}

		if (SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Wild) {
			Dictionary<string, object> parameter = new Dictionary<string, object> {
				{ "questID", 10 }
			};

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue (GameManager.GameIP, (int)NetworkPort.QUEST, (int)NetworkCommand.DAILYQUEST_DONE, Singleton<Quest>.Instance.DailyQuestDone, parameter, true, false);
		}

		if (SingletonMonoBehaviour<Battle>.Instance.fd.feverCount > 0) {
			Dictionary<string, object> parameter = new Dictionary<string, object> {
				{ "questID", 2 }
			};

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue (GameManager.GameIP, (int)NetworkPort.QUEST, (int)NetworkCommand.DAILYQUEST_DONE, Singleton<Quest>.Instance.DailyQuestDone, parameter, true, false);
		}

		if (SingletonMonoBehaviour<Battle>.Instance.fd.stunCount > 0) {
			Dictionary<string, object> parameter = new Dictionary<string, object> {
				{ "questID", 9 }
			};

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue (GameManager.GameIP, (int)NetworkPort.QUEST, (int)NetworkCommand.DAILYQUEST_DONE, Singleton<Quest>.Instance.DailyQuestDone, parameter, true, false);
		}

		// A hidden quest success uses a separate command and callback and records hiddendone,
		// which suppresses the guild boss coin popup in SetTags.
		if (Singleton<Quest>.Instance.SuccessHidden) {
			hiddendone = true;
			Dictionary<string, object> parameter = new Dictionary<string, object> {
				{ "questID", Singleton<Quest>.Instance.questInfo.hiddenQuestID }
			};

			SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue (GameManager.GameIP, (int)NetworkPort.QUEST, (int)NetworkCommand.HIDDENQUEST_DONE, Singleton<Quest>.Instance.HiddenQuestDone, parameter, true, false);
		}

		SingletonMonoBehaviour<NetworkManager>.Instance.SendQueue ();

		SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect (sndClip);

		// The fish line and fish body are re-enabled one frame later; see SetFishLine.
		StartCoroutine (SetFishLine ());

		// The result tutorial is created only while base tutorial step 1 is not finished.
		if (!BaseTutorial.EndBaseTutorial (1)) {
			ResultTutorial.Create ();
		}
	}

	IEnumerator SetFishLine ()
	{
		// Waits until the current frame has rendered before showing the line and fish. Prize
		// catches show only the body, without the vector line.
		yield return new WaitForEndOfFrame ();

		if (!SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Prize) {
			SingletonMonoBehaviour<FishLineRenderer>.Instance.vectorLine.vectorObject.SetActive (true);
		}

		SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.fishBody.SetActive (true);
	}

	/// <summary>
	/// True only when the hidden quest succeeded during the last SetResult.
	/// </summary>
	public bool hiddendone { get; private set; }

	void OnQuestCheckEnd ()
	{
	}

	/// <summary>
	/// Sends processType 2 to HANDLEFISH; the reply is handled in OnSellResult, which may start the
	/// tank expansion flow.
	/// </summary>
	public void OnAquaBtn ()
	{
		if (process)
			return;
		
		processType = 2;

		Dictionary<string, object> parameter = new Dictionary<string, object> {
			{ "processType", 2 }
		};
			
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary (GameManager.GameIP, (int)NetworkPort.USER, (int)NetworkCommand.HANDLEFISH, OnSellResult, parameter, true, true, PopupType.OK);
	}

	public void OnSellBtn ()
	{
		if (process)
			return;
		
		// For a prize the same button opens the prize popup instead of selling.
		if (SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Prize) {
			OnOpenPrizeBtn ();
		} else {
			processType = 1;

			Dictionary<string, object> parameter = new Dictionary<string, object> {
				{ "processType", 1 }
			};

			SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary (GameManager.GameIP, (int)NetworkPort.USER, (int)NetworkCommand.HANDLEFISH, OnSellResult, parameter, true, true, PopupType.OK);
		}
	}

	void OnNextBtn ()
	{
		GetBossCoinPopup.Create ();
	}

	public void GoBossUI ()
	{
		MainMenuUI.directUI = MainMenuUI.Tab.BOSS;
        NGUITools.SetLayer(SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject, 5);
        SingletonMonoBehaviour<TopUserInfo>.Instance.thisPanel.Refresh();
		SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(false);

		SingletonMonoBehaviour<UIManager>.Instance.LoadScene (UIManager.SceneState.BATTLE_TO_LOBBY, true);
	}

	public void GoGuildFishery ()
	{
		SingletonMonoBehaviour<UIManager>.Instance.LoadScene (UIManager.SceneState.BATTLE_TO_LOBBY, true);
	}

	void OnSellResult (string json, int ret)
	{
		// Replies 1 and 2 are success. Input is blocked, the gold total is replaced with the
		// server value, and the gold fly-in plays only if the total changed. The exp fly-in always
		// plays and calls CloseResult when it finishes, so the screen closes only on success.
		if (ret == 1 || ret == 2) {
			SingletonMonoBehaviour<UIManager>.Instance.touchBlock = true;
			// Only a successful aquarium store (reply 1 with processType 2) also reports the store
			// daily quest.
			if (ret == 1 && processType == 2) {
				SingletonMonoBehaviour<NetworkManager>.Instance.SendDailyQuestDone (DailyQuest.Store, Singleton<Quest>.Instance.DailyQuestDone);
			}
			Dictionary<string, object> dic = MUtil.GetDictionaryByJson (json);

			var befGold = Singleton<UserData>.Instance.Gold;
			Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<ulong> (dic, "userGold");
			if (befGold != Singleton<UserData>.Instance.Gold) {
				SingletonMonoBehaviour<PopupManager>.Instance.PlayGoldIn (fishInfo.price.transform.position, SingletonMonoBehaviour<TopUserInfo>.Instance.goldIcon.position, null);
			}

            if (GameManager.gameMode == GameMode.GUILD) {
                SingletonMonoBehaviour<PopupManager>.Instance.PlayExpIn(fishInfo.exp.transform.position, SingletonMonoBehaviour<TopUserInfo>.Instance.expIcon.position, CloseResult);
            } else {
                SingletonMonoBehaviour<PopupManager>.Instance.PlayExpIn(fishInfo.exp.transform.position, SingletonMonoBehaviour<TopUserInfo>.Instance.expIcon.position, CloseResult);
            }
        } else if (ret == 3) {
            //expand aquarium
            if (Aquarium.IsFull(Singleton<StageManager>.Instance.currentWorld))
            {
                SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("aquafull"), PopupType.OK, SortID.GOLD, 0);
            }
            else
            {
                byte expandlv = Aquarium.serverAqua.TankLv(Singleton<StageManager>.Instance.currentWorld);
                FishtankStoreGoods myInfo = Shop.GetFishtankExpandInfo(Singleton<StageManager>.Instance.currentWorld, expandlv);
                string msg = string.Format(Localization.Get("askfishtankexpand"), Singleton<StageManager>.Instance.GetAreaName(Singleton<StageManager>.Instance.currentWorld));

                SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, msg, PopupType.CURRENCY, (SortID)myInfo.paySortID, myInfo.payAmount, OnYesExpandAquarium);
            }
		}
	}

	void OnYesExpandAquarium ()
	{
		// Sends the shop version with the area so the server can check the price table; a version
		// mismatch comes back as reply 91.
		Dictionary<string, object> parameter = new Dictionary<string, object> {
			{ "storeVer", Shop.fishtankStoreVersion },
			{ "fishtankAreaID", Singleton<StageManager>.Instance.currentWorld }
		};

		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary (GameManager.GameIP, (int)NetworkPort.USER, (int)NetworkCommand.EXPANDFISHTANK, OnExpand, parameter, true, true, PopupType.YES_NO);
	}

	void OnExpand (string json, int ret)
	{
		// On success the currency totals and the tank level are taken from the server reply. The
		// store request (processType 2) is then resent, and its reply goes back to OnSellResult.
		if (ret == 1) {
            //유저 재화 갱신 (어항 강화 비용)
            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);

            Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<ulong>(dic, "userGold");
            Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<ulong>(dic, "userJewel");

            Aquarium.serverAqua.SetTankLv(Singleton<StageManager>.Instance.currentWorld, MUtil.SafeGetValue<byte>(dic, "fishtankLV"));

            processType = 2;

			Dictionary<string, object> parameter = new Dictionary<string, object> {
				{ "processType", 2 }
			};

			SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary (GameManager.GameIP, (int)NetworkPort.USER, (int)NetworkCommand.HANDLEFISH, OnSellResult, parameter, true, true, PopupType.OK);
		} else if (ret == 2) { //max
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup (string.Empty, Localization.Get ("alreadymaxlv"), PopupType.OK, SortID.GOLD, 0);
		} else if (ret == 3) { //money
            byte tankLV = 0;
            uint price = 0;
            Aquarium.CheckExpandPrice(Singleton<StageManager>.Instance.currentWorld, Aquarium.serverAqua.TankLv(Singleton<StageManager>.Instance.currentWorld), ref tankLV, ref price);

        } else if (ret == 91) {
			// Reply 91 shows the update notice and then returns to the entry scene through
			// OnGoTitle.
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup (string.Empty, Localization.Get ("needshopupdate"), PopupType.OK, SortID.GOLD, 0, OnGoTitle);
		}
	}

	void OnGoTitle ()
	{
		// Chooses the transition from whichever scene is active; if neither lobby nor battle is
		// active, nothing loads.
		if (SingletonMonoBehaviour<UIManager>.Instance.onLobby) {
			SingletonMonoBehaviour<UIManager>.Instance.LoadScene (UIManager.SceneState.LOBBY_TO_ENTRY, true);
		} else if (SingletonMonoBehaviour<UIManager>.Instance.onBattle) {
			SingletonMonoBehaviour<UIManager>.Instance.LoadScene (UIManager.SceneState.BATTLE_TO_ENTRY, true);
		}
	}

	public void CloseResult ()
	{
		// Marks the screen as closed so later button presses are ignored, then hides both bodies
		// and the record banner before handing control back to BattleUI.
		process = true;

		SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect (sndClip);

		mainBody.SetActive (false);
        etcBody.SetActive(false);
        // Moves the top user info panel to layer 5 and refreshes it; GoBossUI does the same before
        // hiding it.
        NGUITools.SetLayer(SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject, 5);
        SingletonMonoBehaviour<TopUserInfo>.Instance.thisPanel.Refresh();
		newRecord.SetActive (false);

		playTween.Stop ();

		SingletonMonoBehaviour<BattleUI>.Instance.SetResultOK ();
	}

	/// <summary>
	/// Cached in Awake from newRecord; CloseResult and SetNew use it, so Awake must have run before
	/// either is called.
	/// </summary>
	UIPlayTween playTween;

	void Awake ()
	{
		playTween = newRecord.GetComponent<UIPlayTween> ();
	}

	/// <summary>
	/// Lays out the tags from the starting X position leftward in a fixed order: quest, contest,
	/// new, then rare or wild. Each tag shown moves the next one 86 units left and 0.5 s later. For
	/// example, quest and new give quest at x 0 with delay 0, and new at x -86 with delay 0.5.
	/// </summary>
	public void SetTags ()
	{
		int xPos = 0;
		float delay = 0;

		// Once base tutorial step 2 is finished, the quest info popup flag is set only for a quest
		// fish. Before that, the flag is set on every result.
		if (BaseTutorial.EndBaseTutorial (2)) {
			if (SingletonMonoBehaviour<Battle>.Instance.fd.attribute.QuestFish) {
				questPos.localPosition = new Vector3 (xPos, 0f, 0f);
				questPlayer.DelayPlay (true, delay);
                xPos -= 86;
				delay += 0.5f;

				CastingReadyUI.openQuestInfoPopup = true;
			}
		} else {
			CastingReadyUI.openQuestInfoPopup = true;
		}

		if (GameManager.gameMode == GameMode.CONTEST) {
			var ti = Singleton<Contest>.Instance.GetTournamentInfo (Singleton<StageManager>.Instance.contestIdx);
			bool bP = false;

			// A contest tag needs the tournament's fishID and a rule by tType. Type 1 needs a big
			// non-rare fish, type 2 a big rare fish, types 3 and 5 a non-rare fish, and types 4
			// and 6 a rare fish. Prizes and other tType values never match.
			if (!SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Prize) {
				if (ti.tType == 1) {
					bP = ti.fishID == SingletonMonoBehaviour<Battle>.Instance.fd.attribute.fishID && SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Big && !SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Rare;
				} else if (ti.tType == 2) {
					bP = ti.fishID == SingletonMonoBehaviour<Battle>.Instance.fd.attribute.fishID && SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Big && SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Rare;
				} else if (ti.tType == 3 || ti.tType == 5) {
					bP = ti.fishID == SingletonMonoBehaviour<Battle>.Instance.fd.attribute.fishID && !SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Rare;
				} else if (ti.tType == 4 || ti.tType == 6) {
					bP = ti.fishID == SingletonMonoBehaviour<Battle>.Instance.fd.attribute.fishID && SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Rare;
				}
			}

			if (bP) {
				contestPos.localPosition = new Vector3 (xPos, 0f, 0f);
				contestPlayer.DelayPlay (true, delay);
                xPos -= 86;
				delay += 0.5f;
			}
		} else if (GameManager.gameMode == GameMode.GUILD) {
			// In guild mode the boss coin popup opens here only when the fish is not new, no
			// hidden quest was done, and guildCastingCount is 0.
			if (!_bNew && !hiddendone) {
				if (Singleton<StageManager>.Instance.guildCastingCount == 0) {
					GetBossCoinPopup.Create ();
				}
			}
		}

		if (_bNew) {
			newPos.localPosition = new Vector3 (xPos, 0f, 0f);
			newPlayer.DelayPlay (true, delay);
            xPos -= 86;
			delay += 0.5f;
		}

		// Rare takes precedence: a fish that is both rare and wild gets the first stamp sprite.
		if (SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Rare || SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Wild) {
			if (SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Rare) {
				appearStamp.spriteName = Collect.stampName [0];
			} else {
				appearStamp.spriteName = Collect.stampName [1];
			}

			rarePos.localPosition = new Vector3 (xPos, 0f, 0f);
			rarePlayer.DelayPlay (true, delay);
            xPos -= 86;
			delay += 0.5f;
		}
	}

	/// <summary>
	/// Plays one star tween per star of the fish, spaced 0.1 s apart; for example, 3 stars start at
	/// 0, 0.1 and 0.2 s.
	/// </summary>
	public void OnEndWeightTween ()
	{
		int count = SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Star;
		for (int i = 0; i < count; i++) {
			starPlayer [i].DelayPlay (true, i * .1f);
		}
	}

	/// <summary>
	/// The record banner appears only when AddFishbook reported a record, not for a new entry or a
	/// prize.
	/// </summary>
	public void SetNew ()
	{
		if (_bRecord) {
			newRecord.SetActive (true);
			playTween.Play (true);
		}
	}

	public void OnOpenPrizeBtn ()
	{
		// Touch and key input are blocked before the prize popup opens, using the reward fields
		// that the battle stored for this prize.
		SingletonMonoBehaviour<UIManager>.Instance.touchBlock = true;

		SingletonMonoBehaviour<UIManager>.Instance.keyBlock = true;

		GetPrizePopup.Create (SingletonMonoBehaviour<Battle>.Instance.fd.attribute.AType, SingletonMonoBehaviour<Battle>.Instance.rewardsid,
			SingletonMonoBehaviour<Battle>.Instance.rewardidx, SingletonMonoBehaviour<Battle>.Instance.rewardiid, SingletonMonoBehaviour<Battle>.Instance.rewardamount);
	}

	public void PlayStampClip ()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect (stampClip);
	}
}
