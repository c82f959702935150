/*
 * Runs the pre-cast battle screen. It shows the equipped rod, line and lure, and sets up the
 * energy, bait, quest, contest, boss and guild-buff widgets for the current GameManager.gameMode.
 * Init sets the layout for the mode and, in NORMAL and CONTEST, subscribes to StageManager's
 * casting-energy event, which OnDestroy removes. OnEnable refreshes equipment, buffs and contest
 * data on every show and defers popups to a coroutine. Back acts by Battle.battleState. Repair
 * buttons check gold and confirm through a popup, and server callbacks then update gold and the
 * equipment display.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class CastingReadyUI : StackableUI
{
	public SimpleRodListItem equippedRodInfo;
	public SimpleRodListItem equippedLineInfo;
	public SimpleLureListItem equippedLureInfo;
	public FixedUILabel txtNeedEnergy;
	public QuickMainQuestInfo quickMainQuestInfo;	
	public GameObject baitUseMenu;
	public GameObject baitUseInfo;
	public GameObject baitUseBtn;
	public BaitListItem useBaitListItem;
	public UIPlayTween baitEffect;
	public FixedUILabel baitEffectCountLb;
	public UISprite baitEffectFillGage;
	public GameObject needEnergy;
	public GameObject bossInfo;
	public MTimer bossTimer;
	public FixedUILabel bossHpRate;
	public GameObject goldBuff;
	public GameObject xpBuff;
	public MTimer goldBuffRemainTimer;
	public MTimer xpBuffRemainTimer;
	public WidgetColor[] goldBuffEnabler;
	public WidgetColor[] xpBuffEnabler;
	/// <summary>
	/// Backing store for BaitEffectCount. Write through the property so the label and the gauge
	/// stay in sync.
	/// </summary>
	private byte _baitEffectCount;
	
	/// <summary>
	/// Static flag read in OnEnable and consumed once in CheckEnableState, which clears it after
	/// opening the quest info popup.
	/// </summary>
	public static bool openQuestInfoPopup = false;
	//contest
	public GameObject contestBtn;
	public MTimer remainTimer;
	public UISprite icoFish;
	/// <summary>
	/// Assigned only in OnEnable's CONTEST branch, and OnContestBtn relies on it having been set
	/// there.
	/// </summary>
	private Contest contest;
	/// <summary>
	/// CONTEST mode hides entries 2 and 3, so the array needs at least four elements. PVP mode
	/// hides every entry.
	/// </summary>
	public GameObject[] btnBottoms;
	
    public AudioClip baitEffectClip;
	
	/// <summary>
	/// Remaining bait-effect count. It is shown as count/total and as a gauge that fills as the
	/// count drops.
	/// </summary>
	public byte BaitEffectCount
	{
		get{ return _baitEffectCount; }
		set
		{
			this._baitEffectCount = value;
			this.baitEffectCountLb.SetText (this._baitEffectCount, GameManager.baitEffectTotalCount);
			// The gauge is 1 minus the remaining fraction. With a total of 10 and 3 remaining,
			// fillAmount is 1 - 0.3 = 0.7, and with 0 remaining the gauge is full.
			this.baitEffectFillGage.fillAmount = 1 - (float)this._baitEffectCount / (float)(byte)GameManager.baitEffectTotalCount;
		}
	}
	
	/// <summary>
	/// Runs every time the screen becomes active, so equipment, buff timers and contest data are
	/// refreshed even after Init.
	/// </summary>
	void OnEnable()
	{	
		// Blocks touch while a quest info popup is pending. CheckEnableState releases the block in
		// its level-up and default branches.
		if (SingletonMonoBehaviour<BattleUI>.Instance.onlicensequestMap && openQuestInfoPopup)
		{
			SingletonMonoBehaviour<UIManager>.Instance.touchBlock = true;
		}
		
		this.equippedRodInfo.SetRod(Singleton<UserData>.Instance.EquippedRod);
		SingletonMonoBehaviour<Battle>.Instance.SetRod();
		this.equippedLineInfo.SetLine(Singleton<UserData>.Instance.EquippedLine);
		this.equippedLureInfo.SetLure(Singleton<UserData>.Instance.EquippedLure);

		SetBuffIcon();

		if (GameManager.gameMode == GameMode.CONTEST)
		{
			this.btnBottoms[2].SetActive(false);
			this.btnBottoms[3].SetActive(false);
			this.contest = Singleton<Contest>.Instance;
			Contest.TournamentInfo ti = contest.GetTournamentInfo(Singleton<StageManager>.Instance.contestIdx);
			// Tournaments with an even tType pass true to the icon lookup, and odd ones pass
			// false.
			if(ti.tType % 2 ==0) {
				this.icoFish.spriteName = ServerFishData.GetFishIconSpritename((uint)ti.fishID, true);
			}
			else {
				this.icoFish.spriteName = ServerFishData.GetFishIconSpritename((uint)ti.fishID, false);
			}
			// Counts down to the tournament end. When it expires, OnContestEnd hides the timer.
			this.remainTimer.StartTimer(ti.endTime, this.OnContestEnd, Timer_Display_Type.MIN_SEC, null, 1000f);
		}
		else if(GameManager.gameMode == GameMode.PVP)
		{
			for(int i = 0; i < btnBottoms.Length; i++) {
				btnBottoms[i].SetActive(false);
			}
		}

		// Popups are deferred until the end of the frame through CheckEnableState.
		StartCoroutine(CheckEnableState());
	}
	
	/// <summary>
	/// Marks this UI as current. The background music and reactivation happen only while the battle
	/// is still in SETTING.
	/// </summary>
	public override void OnTop()
	{
		current = this;
		if (SingletonMonoBehaviour<Battle>.Instance.battleState == Battle.BattleState.SETTING)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBg();
			cachedGameObject.SetActive(true);
		}
	}
			
	/// <summary>
	/// Handles the back action by battle state. CEREMONY ignores it, and RESULT in BOSS mode does
	/// nothing.
	/// </summary>
	public override void Back()
	{
		Battle ins = SingletonMonoBehaviour<Battle>.Instance;
		
		switch (ins.battleState) {
			case Battle.BattleState.WAIT_CAST:
				if (GameManager.gameMode == GameMode.PVP)
				{
					SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("pvpexit"), PopupType.YES_NO, SortID.GOLD, 0, delegate {GoPvpExit();}, null);
				}
				else if (GameManager.gameMode == GameMode.GUILD)
				{
					SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("guildfisherywarn5"), PopupType.YES_NO, SortID.GOLD, 0, delegate {GuildExit();}, null);
				}
				else if (GameManager.gameMode == GameMode.BOSS)
				{
					// The lobby tab is chosen before the popup is shown, so it is already set when
					// GuildExit loads the lobby.
					MainMenuUI.directUI = MainMenuUI.Tab.BOSS;
					SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("bossbattlewarn"), PopupType.YES_NO, SortID.GOLD, 0, delegate {GuildExit();}, null);
				}
				else if (GameManager.gameMode == GameMode.NORMAL ||  GameManager.gameMode == GameMode.CONTEST || GameManager.gameMode == GameMode.TUTORIAL) 
				{
					// An open help panel takes the back press first, and only a later press
					// reaches the exit logic.
					if (SingletonMonoBehaviour<BattleUI>.Instance.castingReadyHelp.isActiveAndEnabled)
					{
						SingletonMonoBehaviour<BattleUI>.Instance.castingReadyHelp.OnBackBtn();
					}
					else
					{	
						// Leaving while bait effect remains asks for confirmation first. With none
						// left, the scene changes immediately.
						if (BaitEffectCount > 0) {
							SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("askexit"), PopupType.YES_NO, SortID.GOLD, 0, delegate {GuildExit();}, null);
						}
						else {
							GuildExit();
						}
					}
				}
				break;
				
			case Battle.BattleState.BATTLE:
				// Back during a fight pauses the game instead of leaving.
				OnPauseBattle();
				break;
				
			case Battle.BattleState.CEREMONY:
				break;
				
			case Battle.BattleState.RESULT:
				if (GameManager.gameMode == GameMode.PVP)
				{
					SingletonMonoBehaviour<BattleUI>.Instance.pvpResult.OnContinueBtn();
				}
				else if (GameManager.gameMode == GameMode.NORMAL || GameManager.gameMode == GameMode.CONTEST ||  GameManager.gameMode == GameMode.GUILD) 
				{
					SingletonMonoBehaviour<BattleUI>.Instance.pveResult.OnSellBtn();
				}	
				else if (GameManager.gameMode == GameMode.BOSS)
				{
				}
				break;
			}
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		// Removes the handler that Init adds in NORMAL and CONTEST modes, so StageManager stops
		// calling into this destroyed object.
		Singleton<StageManager>.Instance.onCastingEnergy -= OnCastingEnergyChanged;
	}
	
	/// <summary>
	/// Resets the bait count to 0 and hides the quest, contest and boss widgets. Each mode branch
	/// then re-enables only what it uses, and modes not listed keep that hidden baseline.
	/// </summary>
	public void Init()
	{
		this.BaitEffectCount = 0;
		
		this.equippedRodInfo.SetRod(Singleton<UserData>.Instance.EquippedRod);
		this.equippedLineInfo.SetLine(Singleton<UserData>.Instance.EquippedLine);
		this.equippedLureInfo.SetLure(Singleton<UserData>.Instance.EquippedLure);
		this.quickMainQuestInfo.gameObject.SetActive(false);
		this.contestBtn.SetActive(false);
		this.bossInfo.SetActive(false);
			
		
		if(GameManager.gameMode == GameMode.NORMAL)
		{
			needEnergy.SetActive(true);
			baitUseMenu.SetActive(true);
			SingletonMonoBehaviour<TopUserInfo>.Instance.SetPanelDepth(1);
			SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(true);
			this.txtNeedEnergy.text = Singleton<StageManager>.Instance.castingEnergy;
			
			// Keeps txtNeedEnergy current when casting energy changes. It is paired with the
			// removal in OnDestroy.
			Singleton<StageManager>.Instance.onCastingEnergy += OnCastingEnergyChanged;
			
			// The quest shortcut is shown only off the license quest map.
			if (!SingletonMonoBehaviour<BattleUI>.Instance.onlicensequestMap)
			{
				this.quickMainQuestInfo.gameObject.SetActive(true);
				this.quickMainQuestInfo.SetShortcut();
			}
		}
		else if(GameManager.gameMode == GameMode.CONTEST)
		{
			this.contestBtn.SetActive(true);
			this.needEnergy.SetActive(true);
			this.baitUseMenu.SetActive(true);
			SingletonMonoBehaviour<TopUserInfo>.Instance.SetPanelDepth(1);
			SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(true);
			
			this.txtNeedEnergy.text = Singleton<StageManager>.Instance.castingEnergy;
			Singleton<StageManager>.Instance.onCastingEnergy += OnCastingEnergyChanged;
		}
		else if (GameManager.gameMode == GameMode.PVP)
		{
			needEnergy.SetActive(false);
			baitUseMenu.SetActive(false);
			
			SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(false);
		}
		else if (GameManager.gameMode == GameMode.GUILD)
		{
			baitUseMenu.SetActive(true);
			needEnergy.SetActive(false);
			SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(false);
			// Loads the GuildCastInfo prefab and attaches an instance under this UI's GameObject.
			GameObject holdMe = AssetManager.LoadPrefab("uiprefab", "GuildCastInfo", "Assets/Contents/Prefab/Battle/GuildCastInfo.prefab");
			NGUITools.AddChild(cachedGameObject, holdMe);
		}
		//boss
		else if (GameManager.gameMode == GameMode.BOSS)
		{
			baitUseMenu.SetActive(false);
			SingletonMonoBehaviour<Battle>.Instance.fd.SetBoss();
			needEnergy.SetActive(false);
			SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(false);
			
			bossInfo.SetActive(true);
			// When this countdown reaches its target, OnBossBattleEnd ends the battle with
			// BOSS_TIME_OUT.
			bossTimer.StartTimer(SingletonMonoBehaviour<Battle>.Instance.bossBattleEndTime - 30000L, OnBossBattleEnd, Timer_Display_Type.MIN_SEC, null, 1000f);
			uint tempHp = 0;
			tempHp = Singleton<StageManager>.Instance.currentBossInfo.fishHP;
			uint maxHp = Singleton<StageManager>.Instance.currentBossInfo.fishHPMax;
			// Remaining HP as a whole percentage, truncated and never below 1. For example, 750 of
			// 1000 shows 75, while 5 of 1000 gives 0.5, which truncates to 0 and is raised to 1.
			this.bossHpRate.text = Math.Max((uint)((float)tempHp/(float)maxHp*100),1).ToString();
		}
		else if(GameManager.gameMode==GameMode.TUTORIAL)
		{
			baitUseMenu.SetActive(false);
			needEnergy.SetActive(false);
			SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(false);
			bossInfo.SetActive(false);
			SingletonMonoBehaviour<Battle>.Instance.fd.SetTutorialFish();
			
		}
	}
	
	/// <summary>
	/// Shows the quest shortcut for the given quest, overriding the hidden state Init may have set.
	/// </summary>
	public void SetQuickMainQuestInfo(QuestData quest_data)
	{
		this.quickMainQuestInfo.gameObject.SetActive(true);
		this.quickMainQuestInfo.SetQuest(quest_data);
	}
	void OnContestEnd()
	{
		this.remainTimer.cachedGameObject.SetActive(false);
	}
	/// <summary>
	/// Runs when the gold buff's active time ends. It greys out the icon widgets, then restarts the
	/// same timer as a cooldown countdown if buff3WaitTime is still in the future, and otherwise
	/// hides the timer.
	/// </summary>
	void OnGoldBuffExpire()
	{
		for(int i = 0; i <goldBuffEnabler.Length;i++)
		{
			goldBuffEnabler[i].SetEnable(false);
		}
		
		if(Singleton<Guild>.Instance.myGuildInfo.buff3WaitTime > UtcTime.NowMillis)
		{
			goldBuffRemainTimer.cachedGameObject.SetActive(true);
			goldBuffRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff3WaitTime,OnGoldBuffCoolExpire, Timer_Display_Type.HOUR_MIN_SEC, null, 1000f);
		}
		else
		{
			goldBuffRemainTimer.cachedGameObject.SetActive(false);
		}
	}	
	/// <summary>
	/// The gold buff cooldown has ended, so the timer is simply hidden.
	/// </summary>
	void OnGoldBuffCoolExpire()
	{
		goldBuffRemainTimer.cachedGameObject.SetActive(false);
	}
	/// <summary>
	/// Same as OnGoldBuffExpire for the XP buff, using buff4WaitTime.
	/// </summary>
	void OnXpBuffExpire()
	{
		for(int i = 0; i <xpBuffEnabler.Length;i++)
		{
			xpBuffEnabler[i].SetEnable(false);
		}
		if(Singleton<Guild>.Instance.myGuildInfo.buff4WaitTime > UtcTime.NowMillis)
		{
			xpBuffRemainTimer.cachedGameObject.SetActive(true);
			xpBuffRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff4WaitTime,OnXpBuffCoolExpire, Timer_Display_Type.HOUR_MIN_SEC, null, 1000f);
		}
		else
		{
			xpBuffRemainTimer.cachedGameObject.SetActive(false);
		}
	}
	void OnXpBuffCoolExpire()
	{
		xpBuffRemainTimer.cachedGameObject.SetActive(false);
	}

	/// <summary>
	/// Each buff icon ends up in one of three displays. Active enables the widgets, and the timer
	/// counts to the buff's EndTime and then chains to its expire handler. Cooldown disables the
	/// widgets, and the timer counts to WaitTime. Idle disables the widgets and hides the timer.
	/// Both icons are hidden in PVP, BOSS and TUTORIAL, and outside a guild.
	/// </summary>
	void SetBuffIcon()
	{
		if(GameManager.gameMode== GameMode.PVP || GameManager.gameMode == GameMode.BOSS || GameManager.gameMode == GameMode.TUTORIAL
			|| !Singleton<UserData>.Instance.OnGuild)
		{
			goldBuff.SetActive(false);
			xpBuff.SetActive(false);
		}
		else if(Singleton<UserData>.Instance.OnGuild)
		{
			goldBuff.SetActive(true);
			if(Singleton<Guild>.Instance.myGuildInfo.buff3EndTime > UtcTime.NowMillis )//enable
			{
				for(int i = 0; i <goldBuffEnabler.Length;i++)
				{
					goldBuffEnabler[i].SetEnable(true);
				}
				goldBuffRemainTimer.cachedGameObject.SetActive(true);
				goldBuffRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff3EndTime,OnGoldBuffExpire, Timer_Display_Type.HOUR_MIN_SEC, null, 1000f);
			}
			else
			{
				for(int i = 0; i <goldBuffEnabler.Length;i++)
				{
					goldBuffEnabler[i].SetEnable(false);
				}
				if(Singleton<Guild>.Instance.myGuildInfo.buff3WaitTime > UtcTime.NowMillis )//cooltime
				{
					goldBuffRemainTimer.cachedGameObject.SetActive(true);
					goldBuffRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff3WaitTime,OnGoldBuffCoolExpire, Timer_Display_Type.HOUR_MIN_SEC, null, 1000f);
				}
				else
				{
					goldBuffRemainTimer.cachedGameObject.SetActive(false);
				}
			}
			
			// The XP buff uses the same three-way logic with the buff4 times.
			xpBuff.SetActive(true);
			if(Singleton<Guild>.Instance.myGuildInfo.buff4EndTime > UtcTime.NowMillis )//enable
			{
				for(int i = 0; i <xpBuffEnabler.Length;i++)
				{
					xpBuffEnabler[i].SetEnable(true);
				}
				xpBuffRemainTimer.cachedGameObject.SetActive(true);
				xpBuffRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff4EndTime,OnXpBuffExpire, Timer_Display_Type.HOUR_MIN_SEC, null, 1000f);
			}
			else
			{
				for(int i = 0; i <xpBuffEnabler.Length;i++)
				{
					xpBuffEnabler[i].SetEnable(false);
				}
				if(Singleton<Guild>.Instance.myGuildInfo.buff4WaitTime > UtcTime.NowMillis )//cooltime
				{
					xpBuffRemainTimer.cachedGameObject.SetActive(true);
					xpBuffRemainTimer.StartTimer(Singleton<Guild>.Instance.myGuildInfo.buff4WaitTime,OnXpBuffCoolExpire, Timer_Display_Type.HOUR_MIN_SEC, null, 1000f);
				}
				else
				{
					xpBuffRemainTimer.cachedGameObject.SetActive(false);
				}
			}
		}
	}


	/// <summary>
	/// Opens the guild upgrade screen on its USE tab. It does nothing outside a guild.
	/// </summary>
	public void OnBuffBtn()
	{
		if(Singleton<UserData>.Instance.OnGuild)
		{
			SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI("guildupgradeui",GuildUpgradeUI.Tab.USE.ToString());
		}
	}
    
	/// <summary>
	/// Runs at the end of the frame after OnEnable, and a level change takes priority. On a level
	/// change it records the new level in BattleUI.preLv, opens the level-up popup and releases
	/// touch. Otherwise a pending quest info popup opens once and the flag is cleared, and touch is
	/// not released here. In the remaining case touch is released.
	/// </summary>
	private IEnumerator CheckEnableState()
	{
		yield return new WaitForEndOfFrame();
		if (SingletonMonoBehaviour<BattleUI>.Instance.preLv != Singleton<UserData>.Instance.Level)
		{	
			SingletonMonoBehaviour<BattleUI>.Instance.preLv = Singleton<UserData>.Instance.Level;
			LevelupPopup.Create();
			SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
		}
		else if (SingletonMonoBehaviour<BattleUI>.Instance.onlicensequestMap && openQuestInfoPopup)
		{
			openQuestInfoPopup = false;
			QuestInfoPopup.Create();
		}
		else
		{
			SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
		}
	}
	
	/// <summary>
	/// Stops the reel sound, freezes scaled time and pauses the indicator. It then shows an OK
	/// popup whose callback, OffPauseBattle, undoes all three.
	/// </summary>
	public void OnPauseBattle()
	{
		SingletonMonoBehaviour<BattleUI>.Instance.reelController.StopReelClip();
		// A timeScale of 0 halts everything driven by scaled time until OffPauseBattle sets it
		// back to 1.
		Time.timeScale = 0;
		SingletonMonoBehaviour<BattleUI>.Instance.crazyIndicator.Pause = true;
		
		SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("pause"), PopupType.OK, SortID.GOLD, 0, delegate {OffPauseBattle();}, null);
	}
	
	public void OffPauseBattle()
	{
		SingletonMonoBehaviour<BattleUI>.Instance.reelController.ResumeReelClip();
		SingletonMonoBehaviour<BattleUI>.Instance.crazyIndicator.Pause = false;
		Time.timeScale = 1;
	}
	void OnBossBattleEnd()
	{
		SingletonMonoBehaviour<Battle>.Instance.EndBattle(Battle.BattleResult.BOSS_TIME_OUT);
	}
	
	/// <summary>
	/// Shared lobby exit for the guild, boss, normal, contest and tutorial back actions. It resets
	/// the top info bar's layer, refreshes and hides the bar, then loads BATTLE_TO_LOBBY.
	/// </summary>
	public void GuildExit()
	{
		NGUITools.SetLayer(SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject, 5);
		SingletonMonoBehaviour<TopUserInfo>.Instance.thisPanel.Refresh();
		SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(false);
		SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_LOBBY, true);
	}
	
	/// <summary>
	/// Prepares the top bar the same way as GuildExit and sets BattleUI.exitPvp. With no connected
	/// socket it loads the lobby directly. Otherwise it only closes the socket and does not load a
	/// scene here.
	/// </summary>
	private void GoPvpExit()
	{
		NGUITools.SetLayer(SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject, 5);
		SingletonMonoBehaviour<TopUserInfo>.Instance.thisPanel.Refresh();
		SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(false);
		SingletonMonoBehaviour<BattleUI>.Instance.exitPvp = true;
		
		if(!SingletonMonoBehaviour<SocketIOManager>.Instance.socketio.IsConnected)
		{
			SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_LOBBY, true);
		}
		else
		{
			SingletonMonoBehaviour<SocketIOManager>.Instance.CloseSocket();
		}
	}
	
	/// <summary>
	/// Handler for StageManager.onCastingEnergy that shows the new energy value.
	/// </summary>
	private void OnCastingEnergyChanged(byte value)
	{
		this.txtNeedEnergy.text = value;
	}
	
	/// <summary>
	/// Returns the bait panel to its unused state, with the button shown and the info panel and map
	/// bait effect hidden.
	/// </summary>
	public void InitBaitUse()
	{
		baitUseInfo.SetActive(false);
		baitUseBtn.SetActive(true);
		SingletonMonoBehaviour<BattleMap>.Instance.baitEffect.SetActive(false);
	}
	
	/// <summary>
	/// Switches the bait panel to its in-use state and sets the remaining effect count, which
	/// updates the label and gauge. It plays the effect tween and sound, then reports a daily quest
	/// completion.
	/// </summary>
	public void SetBaitUse(uint bait_id, uint bait_amount, byte remain_effect)
	{
		baitUseInfo.SetActive(true);
		baitUseBtn.SetActive(false);
		SingletonMonoBehaviour<BattleMap>.Instance.baitEffect.SetActive(true);

		this.BaitEffectCount = remain_effect;
		this.useBaitListItem.SetBait(bait_id, 10);
		this.baitEffect.Play(true);
		
		SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(baitEffectClip);

        SingletonMonoBehaviour<NetworkManager>.Instance.SendDailyQuestDone(6u, Singleton<Quest>.Instance.DailyQuestDone);
	}
	
	/// <summary>
	/// Acts only when the rod is broken. If CheckCharge fails, it returns without a popup.
	/// Confirming sends the request with OnRodRepair as its callback.
	/// </summary>
	public void OnRodRepairBtn()
	{
		if (Singleton<UserData>.Instance.EquippedRod.Broken)
		{
			uint price = Singleton<UserData>.Instance.EquippedRod.RepairPrice;
			
			if (!Singleton<UserData>.Instance.CheckCharge(SortID.GOLD, price)) {return;}
			
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("askrodrepair"), PopupType.CURRENCY, SortID.GOLD, price, delegate {OnYesRodRepair();}, null);
		}
	}

	private void OnYesRodRepair()
	{
		Dictionary<string, object> sendObj = new Dictionary<string, object>() { {"sortID", 11}, {"invenIDX", Singleton<UserData>.Instance.equipRodIdx} };
		
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11003, 1307, OnRodRepair, sendObj, true, true, PopupType.YES_NO);
	}
	
	/// <summary>
	/// Same flow as OnRodRepairBtn, applied to the equipped line.
	/// </summary>
	public void OnLineRepairBtn()
	{
		if (Singleton<UserData>.Instance.EquippedLine.Broken)
		{
			uint price = Singleton<UserData>.Instance.EquippedLine.RepairPrice;
			
			if (!Singleton<UserData>.Instance.CheckCharge(SortID.GOLD, price)) {return;}
			
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("asklinerepair"), PopupType.CURRENCY, SortID.GOLD, price, delegate {OnYesLineRepair();}, null);
		}
	}
	
	private void OnYesLineRepair()
	{
		Dictionary<string, object> sendObj = new Dictionary<string, object>() { {"sortID", 12}, {"invenIDX", Singleton<UserData>.Instance.equipLineIdx} };
		
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11003, 1307, OnLineRepair, sendObj, true, true, PopupType.YES_NO);
	}
	
	/// <summary>
	/// Offered when either the rod or the line is broken, and priced at AllRepairPrice.
	/// </summary>
	public void OnAllRepairBtn()
	{
		if (Singleton<UserData>.Instance.EquippedRod.Broken || Singleton<UserData>.Instance.EquippedLine.Broken)
		{
			uint price =  Singleton<UserData>.Instance.AllRepairPrice;
			
			if (!Singleton<UserData>.Instance.CheckCharge(SortID.GOLD, price)) {return;}
			
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("askallrepair"), PopupType.CURRENCY, SortID.GOLD, price, delegate {OnYesAllRepair();}, null);
		}
	}
	
	/// <summary>
	/// Return codes 1 and 3 count as success. Gold is then set from the response's userGold, the
	/// rod is marked repaired, and its display and a toast are updated. Other codes change nothing
	/// here.
	/// </summary>
	private void OnRodRepair(string json, int ret)
	{
		if (ret == 1 || ret == 3)
		{
			Dictionary<string, object> jsonDic = MUtil.GetDictionaryByJson(json);
			
			Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<ulong>(jsonDic, "userGold");
			Singleton<UserData>.Instance.EquippedRod.Repair();
			
			this.equippedRodInfo.SetRod(Singleton<UserData>.Instance.EquippedRod);
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("completerepair"));
		}
	}
	
	/// <summary>
	/// Line counterpart of OnRodRepair.
	/// </summary>
	private void OnLineRepair(string json, int ret)
	{
		if (ret == 1 || ret == 3)
		{
			Dictionary<string, object> jsonDic = MUtil.GetDictionaryByJson(json);
			
			Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<ulong>(jsonDic, "userGold");
			Singleton<UserData>.Instance.EquippedLine.Repair();
			
			this.equippedLineInfo.SetLine(Singleton<UserData>.Instance.EquippedLine);
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("completerepair"));
		}
	}
	
	/// <summary>
	/// Clears the network queue and queues the rod and line repair requests, with 1 and 3 as
	/// accepted codes, then sends them. Each response goes to its own callback.
	/// </summary>
	private void OnYesAllRepair()
	{	
		SingletonMonoBehaviour<NetworkManager>.Instance.InitQueue(null);
		
		Dictionary<string, object> sendObjA = new Dictionary<string, object>() { {"sortID", 11}, {"invenIDX", Singleton<UserData>.Instance.equipRodIdx} };
		SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(GameManager.GameIP, 11003, 1307, OnRodRepair, sendObjA, true, false, new int[] { 1, 3 });
		
		Dictionary<string, object> sendObjB = new Dictionary<string, object>() { {"sortID", 12}, {"invenIDX", Singleton<UserData>.Instance.equipLineIdx} };
		SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(GameManager.GameIP, 11003, 1307, OnLineRepair, sendObjB, true, false, new int[] { 1, 3 });
		
		SingletonMonoBehaviour<NetworkManager>.Instance.SendQueue();
	}
	
	public void OnBaitListBtn()
	{
		BaitListUI.Create();
	}
	
	/// <summary>
	/// Depends on the contest field that OnEnable sets in CONTEST mode.
	/// </summary>
	public void OnContestBtn()
	{
		Contest.TournamentInfo ti = contest.GetTournamentInfo(Singleton<StageManager>.Instance.contestIdx);
		ContestRankPopup.Create(ti.tIndex, ti.endTime, 5);
	}
}
