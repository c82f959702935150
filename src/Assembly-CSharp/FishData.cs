/*
 * Tracks one hooked fish through a fishing battle: its attribute data, current HP, accumulated
 * damage and its behaviour state (normal, rage, jump, crazy, stun). A cast callback sets the
 * attribute and calls PrepareFishData, which loads per-state tuning rows from the server formula.
 * ReadyBattle then sets the starting HP, and StartBattle launches a coroutine that keeps changing
 * the state. Damage and healing methods move currentHP and accumDamage and refresh the BattleUI
 * gauge; at zero HP they stop coroutines and report the death. The Get...Ratio methods pick a
 * tuning row from the stun, crazy and fever flags.
 */
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FishData : MonoBehaviour
{
	/// <summary>
	/// Tuning multipliers for one behaviour state, converted to float from the server formula; the
	/// fv-prefixed fields are read instead of the plain ones while isFever is set.
	/// </summary>
	private struct FishStateData
	{
		public float tensionInc;

		public float tensionDec;

		public float pull;

		public float escape;

		public float HPDec;

		public float fvTensionInc;

		public float fvTensionDec;

		public float fvPull;

		public float fvEscape;

		public float fvHPDec;

		public FishStateData(ServerFormulaData.FishStateData fs)
		{
			this.tensionInc = (float)fs.tensionInc;
			this.tensionDec = (float)fs.tensionDec;
			this.pull = (float)fs.pull;
			this.escape = (float)fs.escape;
			this.HPDec = (float)fs.HPDec;
			this.fvTensionInc = (float)fs.fvTensionInc;
			this.fvTensionDec = (float)fs.fvTensionDec;
			this.fvPull = (float)fs.fvPull;
			this.fvEscape = (float)fs.fvEscape;
			this.fvHPDec = (float)fs.fvHPDec;
		}
	}

	/// <summary>
	/// The Get...Ratio methods index this by casting FishBattleState to int, so the array order
	/// built in PrepareFishData has to line up with that enum's values; index 4 is read directly
	/// while stunned.
	/// </summary>
	private FishData.FishStateData[] serverData;

	public FishAttribute attribute;

	public Color dmgColor;

	public Color feverDmgColor;

	public FishBattleState state;

	/// <summary>
	/// State before the latest ChangeState; the ratio lookups fall back to it while a crazy wind-up
	/// has not yet taken effect.
	/// </summary>
	private FishBattleState prestate;

	[HideInInspector]
	public float currentHP;

	[HideInInspector]
	public bool goingCrazy;

	[HideInInspector]
	public bool isCrazy;

	[HideInInspector]
	public bool isFever;

	[HideInInspector]
	public bool isJump;

	[HideInInspector]
	public bool isStun;

	/// <summary>
	/// Set by each battle coroutine so that its first ChangeState does not send a directive to the
	/// fish renderer.
	/// </summary>
	private bool bfirst;

	/// <summary>
	/// Cleared by FeverTutorial and set by ResetFever, which lets FeverTutorial leave its 10-second
	/// wait early.
	/// </summary>
	private bool tutorialEnd;

	/// <summary>
	/// Starts at the hook damage in ReadyBattle; damage subtracts negative values from it so it
	/// grows, and healing lowers it, never below zero.
	/// </summary>
	[HideInInspector]
	public float accumDamage;

	[HideInInspector]
	public int feverCount;

	[HideInInspector]
	public int stunCount;
	public float baseDamage;

	/// <summary>
	/// Percentage of rolls (0 to 29 out of 0 to 99) in NextNormal and NextRage that keep the
	/// current state.
	/// </summary>
	private static uint notchangePer = 30u;

	/// <summary>
	/// Damage dealt, capped at the fish's HP, or at remainHP in PvP; for example HP 500 with
	/// accumDamage 620.4 gives 500.
	/// </summary>
	public uint TotalDamage
	{
		get
		{
			if (GameManager.gameMode == GameMode.PVP)
			{
				return (uint)Mathf.Min((float)this.attribute.remainHP, this.accumDamage);
			}
			return (uint)Mathf.Min((float)this.attribute.HP, this.accumDamage);
		}
	}
	/// <summary>
	/// Rebuilds the tuning table from the current formula data, clears the damage and counters,
	/// then has BattleUI enter its cast step.
	/// </summary>
	private void PrepareFishData()
	{
		this.serverData = new FishData.FishStateData[]
		{
			new FishData.FishStateData(SingletonMonoBehaviour<GameManager>.Instance.FormulaData.onCrazy),
			new FishData.FishStateData(SingletonMonoBehaviour<GameManager>.Instance.FormulaData.onRage),
			new FishData.FishStateData(SingletonMonoBehaviour<GameManager>.Instance.FormulaData.onNormal),
			new FishData.FishStateData(SingletonMonoBehaviour<GameManager>.Instance.FormulaData.onJump),
			new FishData.FishStateData(SingletonMonoBehaviour<GameManager>.Instance.FormulaData.onStun)
		};
		this.accumDamage = 0f;
		this.feverCount = 0;
		this.stunCount = 0;
		SingletonMonoBehaviour<BattleUI>.Instance.SetCast();
	}
	public void OnCastPvP(PvPFish.FishState fs)
	{
		this.attribute = new FishAttribute(fs);
		this.PrepareFishData();
	}
	/// <summary>
	/// A ret of 1 parses the fish from json and prepares the battle; 2 offers the all-repair popup
	/// with its price; 2, 3 and 4 reset the bow controller, and 4 also shows a warning popup; any
	/// other value does nothing.
	/// </summary>
	public void OnCastGuild(string json, int ret)
	{
		if (ret == 1)
		{
			this.attribute = new FishAttribute(json);
			this.PrepareFishData();
			return;
		}
		if (ret == 2)
		{
			uint allRepairPrice = Singleton<UserData>.Instance.AllRepairPrice;
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("needrepair") + "\n" + Localization.Get("askallrepair"), PopupType.CURRENCY, SortID.GOLD, allRepairPrice, new Action(SingletonMonoBehaviour<BattleUI>.Instance.castingReady.OnAllRepairBtn), null);
			SingletonMonoBehaviour<BowController>.Instance.Init();
		}
		else if (ret == 3)
		{
			SingletonMonoBehaviour<BowController>.Instance.Init();
		}
		else if (ret == 4)
		{
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("guildfisherywarn4"), PopupType.OK, SortID.GOLD, 0u, null, null);
			SingletonMonoBehaviour<BowController>.Instance.Init();
		}
	}
	public void OnCastBoss()
	{
		this.PrepareFishData();
	}
	public void SetBoss()
	{
		this.attribute = new FishAttribute(Battle.bossJson);
	}
	public void SetTutorialFish()
	{
		this.attribute = new FishAttribute(1u);
	}
	/// <summary>
	/// A ret of 1 parses the fish and prepares the battle; 2 offers all-repair; 3 asks about the
	/// energy shop; 4 acts only in contest mode, where the popup's OK exits; 0 clears the
	/// attribute. Each of 2, 3 and 0 resets the bow controller.
	/// </summary>
	public void OnCast(string json, int ret)
	{
		if (ret == 1)
		{
			this.attribute = new FishAttribute(json);
			this.PrepareFishData();
			return;
		}
		if (ret == 2)
		{
			uint allRepairPrice = Singleton<UserData>.Instance.AllRepairPrice;
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("needrepair") + "\n" + Localization.Get("askallrepair"), PopupType.CURRENCY, SortID.GOLD, allRepairPrice, new Action(SingletonMonoBehaviour<BattleUI>.Instance.castingReady.OnAllRepairBtn), null);
			SingletonMonoBehaviour<BowController>.Instance.Init();
			return;
		}
		if (ret == 3)
		{
			Shop.ShowAskEnergyShopPopup();
			SingletonMonoBehaviour<BowController>.Instance.Init();
			return;
		}
		if (ret == 4)
		{
			if (GameManager.gameMode == GameMode.CONTEST)
			{
				SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("contestend"), PopupType.OK, SortID.GOLD, 0u, new Action(SingletonMonoBehaviour<BattleUI>.Instance.castingReady.GuildExit), null);
				return;
			}
		}
		else if (ret == 0)
		{
			this.attribute = null;
			SingletonMonoBehaviour<BowController>.Instance.Init();
		}
	}
	/// <summary>
	/// Starting fever while a crazy wind-up is pending makes BattleUI break the crazy.
	/// </summary>
	public void SetFever()
	{
		this.feverCount++;
		this.isFever = true;
		if (this.goingCrazy)
		{
			SingletonMonoBehaviour<BattleUI>.Instance.OnBreakCrazy();
		}
	}
	/// <summary>
	/// Also sets tutorialEnd, so FeverTutorial stops waiting once fever ends.
	/// </summary>
	public void ResetFever()
	{
		this.isFever = false;
		this.tutorialEnd = true;
	}
	public void SetJumpAndRage()
	{
		this.isJump = false;
		this.ChangeState(FishBattleState.RAGE);
	}
	public void SetJumpAndCrazy()
	{
		this.isJump = false;
		this.ChangeState(FishBattleState.CRAZY);
	}
	/// <summary>
	/// The state stays JUMP; isStun switches the ratio lookups to row 4 and pauses NormalAlgorithm
	/// until EndStun runs after stunDuration seconds. Invoke finds EndStun by its name string, so
	/// renaming that method breaks the stun.
	/// </summary>
	public void SetJumpAndStun()
	{
		this.isJump = false;
		this.isStun = true;
		SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.SetFishState(FishBattleState.STUN);
		base.Invoke("EndStun", SingletonMonoBehaviour<Battle>.Instance.stunDuration);
	}
	private void EndStun()
	{
		this.isStun = false;
		this.ChangeState(FishBattleState.NORMAL);
	}
	/// <summary>
	/// Starting HP is the full HP (or remainHP in PvP and boss) minus the hook damage; for example
	/// HP 1000 and hook damage 300 give 700 and a gauge of 0.7. If the hook damage is larger, HP is
	/// set to 1 in PvP and boss and to 10 in other modes; tutorials skip the hook damage.
	/// </summary>
	public void ReadyBattle()
	{
		this.accumDamage = (float)SingletonMonoBehaviour<BattleUI>.Instance.hook.HookDamage;
		if (GameManager.gameMode == GameMode.PVP || GameManager.gameMode == GameMode.BOSS)
		{
			if (SingletonMonoBehaviour<BattleUI>.Instance.hook.HookDamage > this.attribute.remainHP)
			{
				this.currentHP = 1f;
			}
			else
			{
				this.currentHP = (float)(this.attribute.remainHP - SingletonMonoBehaviour<BattleUI>.Instance.hook.HookDamage);
			}
		}
		else if (GameManager.gameMode == GameMode.TUTORIAL)
		{
			this.currentHP = (float)this.attribute.HP;
		}
		else if (SingletonMonoBehaviour<BattleUI>.Instance.hook.HookDamage > this.attribute.HP)
		{
			this.currentHP = 10f;
		}
		else
		{
			this.currentHP = (float)(this.attribute.HP - SingletonMonoBehaviour<BattleUI>.Instance.hook.HookDamage);
		}
		this.isFever = false;
		// The gauge always divides by the full HP, so in PvP and boss it can start below the
		// current remaining share.
		SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.HPGauge = this.currentHP / (float)this.attribute.HP;
		this.isCrazy = false;
		this.state = FishBattleState.NORMAL;
		SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.SetFishState(this.state);
	}
	/// <summary>
	/// baseDamage comes from the fish's STR and rarity. Tutorials run the scripted coroutine for
	/// their type and a type not listed starts nothing; every other mode runs NormalAlgorithm.
	/// </summary>
	public void StartBattle()
	{
		this.baseDamage = Singleton<UserData>.Instance.BaseDamage(this.attribute.STR, this.attribute.Rare);
		if (GameManager.gameMode == GameMode.TUTORIAL)
		{
			if (Singleton<StageManager>.Instance.tutorialType == TutorialType.Jump)
			{
				base.StartCoroutine(this.JumpTutorial());
			}
			else if (Singleton<StageManager>.Instance.tutorialType == TutorialType.Crazy)
			{
				base.StartCoroutine(this.CrazyTutorial());
			}
			else if (Singleton<StageManager>.Instance.tutorialType == TutorialType.Fever)
			{
				base.StartCoroutine(this.FeverTutorial());
			}
			else if (Singleton<StageManager>.Instance.tutorialType == TutorialType.Spot)
			{
				base.StartCoroutine(this.SpotTutorial());
			}
		}
		else
		{
			base.StartCoroutine(this.NormalAlgorithm());
		}
	}
	/// <summary>
	/// Waits the opening delay in ticks, then 10 unscaled seconds, then forces HP to 0, ends the
	/// battle as FAIL_TENSION, waits for Battle to reach FAIL, and reinitialises the battle.
	/// </summary>
	private IEnumerator SpotTutorial()
	{
		this.bfirst = true;
		this.tutorialEnd = false;
		this.ChangeState(FishBattleState.NORMAL);
		float normaldelay = SingletonMonoBehaviour<GameManager>.Instance.FormulaData.normalAlgorithmDelay;
		yield return new WaitForSeconds(normaldelay * SingletonMonoBehaviour<Battle>.Instance.oneTick);
		float dtime = 10f;
		while (dtime > 0f)
		{
			// Unscaled time keeps the countdown running even when Time.timeScale is changed.
			dtime -= Time.unscaledDeltaTime;
			yield return null;
		}
		this.currentHP = 0f;
		SingletonMonoBehaviour<Battle>.Instance.EndBattle(Battle.BattleResult.FAIL_TENSION);
		for (;;)
		{
			if (SingletonMonoBehaviour<Battle>.Instance.battleState == Battle.BattleState.FAIL)
			{
				break;
			}
			yield return null;
		}
		SingletonMonoBehaviour<Battle>.Instance.Init();
		yield break;
	}
	/// <summary>
	/// Same sequence as SpotTutorial, except that tutorialEnd, set by ResetFever, cuts the
	/// 10-second wait short.
	/// </summary>
	private IEnumerator FeverTutorial()
	{
		this.bfirst = true;
		this.tutorialEnd = false;
		this.ChangeState(FishBattleState.NORMAL);
		float normaldelay = SingletonMonoBehaviour<GameManager>.Instance.FormulaData.normalAlgorithmDelay;
		yield return new WaitForSeconds(normaldelay * SingletonMonoBehaviour<Battle>.Instance.oneTick);
		float dtime = 10f;
		while (dtime > 0f)
		{
			if (this.tutorialEnd)
			{
				break;
			}
			dtime -= Time.unscaledDeltaTime;
			yield return null;
		}
		this.currentHP = 0f;
		SingletonMonoBehaviour<Battle>.Instance.EndBattle(Battle.BattleResult.FAIL_TENSION);
		for (;;)
		{
			if (SingletonMonoBehaviour<Battle>.Instance.battleState == Battle.BattleState.FAIL)
			{
				break;
			}
			yield return null;
		}
		SingletonMonoBehaviour<Battle>.Instance.Init();
		yield break;
	}
	/// <summary>
	/// Asks for CRAZY five times, 3 seconds apart, then ends the battle the same way as the other
	/// tutorials; ChangeState ignores a request once HP or distance is zero.
	/// </summary>
	private IEnumerator CrazyTutorial()
	{
		this.bfirst = true;
		this.ChangeState(FishBattleState.NORMAL);
		float normaldelay = SingletonMonoBehaviour<GameManager>.Instance.FormulaData.normalAlgorithmDelay;
		yield return new WaitForSeconds(normaldelay * SingletonMonoBehaviour<Battle>.Instance.oneTick);
		int crazycnt = 5;
		while (crazycnt > 0)
		{
			crazycnt--;
			this.ChangeState(FishBattleState.CRAZY);
			yield return new WaitForSeconds(3f);
		}
		this.currentHP = 0f;
		SingletonMonoBehaviour<Battle>.Instance.EndBattle(Battle.BattleResult.FAIL_TENSION);
		for (;;)
		{
			if (SingletonMonoBehaviour<Battle>.Instance.battleState == Battle.BattleState.FAIL)
			{
				break;
			}
			yield return null;
		}
		SingletonMonoBehaviour<Battle>.Instance.Init();
		yield break;
	}
	/// <summary>
	/// Same as CrazyTutorial, but asks for JUMP five times.
	/// </summary>
	private IEnumerator JumpTutorial()
	{
		this.bfirst = true;
		this.ChangeState(FishBattleState.NORMAL);
		float normaldelay = SingletonMonoBehaviour<GameManager>.Instance.FormulaData.normalAlgorithmDelay;
		yield return new WaitForSeconds(normaldelay * SingletonMonoBehaviour<Battle>.Instance.oneTick);
		int jumpcnt = 5;
		while (jumpcnt > 0)
		{
			jumpcnt--;
			this.ChangeState(FishBattleState.JUMP);
			yield return new WaitForSeconds(3f);
		}
		this.currentHP = 0f;
		SingletonMonoBehaviour<Battle>.Instance.EndBattle(Battle.BattleResult.FAIL_TENSION);
		for (;;)
		{
			if (SingletonMonoBehaviour<Battle>.Instance.battleState == Battle.BattleState.FAIL)
			{
				break;
			}
			yield return null;
		}
		SingletonMonoBehaviour<Battle>.Instance.Init();
		yield break;
	}
	/// <summary>
	/// Tutorial coroutines are left running; each one ends itself after calling Battle.Init.
	/// </summary>
	public void EndGame()
	{
		if (GameManager.gameMode == GameMode.TUTORIAL)
		{
			return;
		}
		base.StopAllCoroutines();
	}
	/// <summary>
	/// A negative value is damage: it lowers currentHP and raises accumDamage. The popup shows the
	/// truncated magnitude, so -250.7 displays as 250. Color.clear suppresses the popup, which
	/// critical hits use because they have their own display.
	/// </summary>
	private void SetDirectDamage(float value, Color color)
	{
		this.currentHP += value;
		this.accumDamage -= value;
		if (value != 0f && !color.Equals(Color.clear))
		{
			string colorHex = MUtil.ColorToHex(color);
			string format = string.Format("[{0}]{1}", colorHex, (int)value * -1);
			Vector3 localPosition = SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.cachedTransform.localPosition;
			SingletonMonoBehaviour<DamagePool>.Instance.ShowDamage(localPosition, format);
		}
		// At zero HP, stopping all coroutines also ends NormalAlgorithm or a running tutorial
		// before BattleUI is told the fish died.
		if (this.currentHP <= 0f)
		{
			this.currentHP = 0f;
			base.StopAllCoroutines();
			SingletonMonoBehaviour<BattleUI>.Instance.OnFishDie();
		}
		SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.HPGauge = this.currentHP / (float)this.attribute.HP;
	}
	/// <summary>
	/// Ignored once the fish is dead or while it jumps. Damage is the UserData damage scaled by the
	/// current state's HPDec, plus a bonus of 0 to 5 percent of at least 1. For example, 400 with a
	/// roll of 30 gives 400 + 12 = 412, which is applied as -412.
	/// </summary>
	public void SetDamage(Color color)
	{
		if (this.currentHP == 0f || this.isJump)
		{
			return;
		}
		bool critical;
		float damage = Singleton<UserData>.Instance.Damage(this.attribute.STR, this.attribute.Rare, this.isFever, out critical) * this.GetHPDecRatio();
		float bonusRate = (float)UnityEngine.Random.Range(0, 51) * 0.001f;
		if (bonusRate != 0f)
		{
			damage += Mathf.Max(1f, damage * bonusRate);
		}
		// Values below 20 are replaced by a random 15 to 19, because the integer Range excludes
		// its upper bound.
		if (damage < 20f)
		{
			damage = (float)(UnityEngine.Random.Range(15, 20) * -1);
		}
		else
		{
			damage *= -1f;
		}
		if (critical)
		{
			if ((int)damage < 0)
			{
				SingletonMonoBehaviour<DamagePool>.Instance.ShowCritical(((int)damage).ToString());
				SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.SetCritical();
				this.SetDirectDamage(damage, Color.clear);
			}
		}
		else
		{
			this.SetDirectDamage(damage, color);
		}
	}
	/// <summary>
	/// Uses the same formula as SetDamage, but the value stays positive, there is no HP or jump
	/// check, and the integer goes to spotGenerator instead of to this fish.
	/// </summary>
	public void AddSpotDamage()
	{
		bool critical;
		float damage = Singleton<UserData>.Instance.Damage(this.attribute.STR, this.attribute.Rare, this.isFever, out critical) * this.GetHPDecRatio();
		float bonusRate = (float)UnityEngine.Random.Range(0, 51) * 0.001f;
		if (bonusRate != 0f)
		{
			damage += Mathf.Max(1f, damage * bonusRate);
		}
		if (damage < 20f)
		{
			damage = (float)UnityEngine.Random.Range(15, 20);
		}
		SingletonMonoBehaviour<BattleUI>.Instance.spotGenerator.AddSpotDamage((int)damage);
	}
	/// <summary>
	/// Lowers HP without touching accumDamage and without showing a popup; it uses the same zero-HP
	/// handling as SetDirectDamage.
	/// </summary>
	public void SetSpotDamage(int value)
	{
		this.currentHP -= (float)value;
		if (this.currentHP <= 0f)
		{
			this.currentHP = 0f;
			base.StopAllCoroutines();
			SingletonMonoBehaviour<BattleUI>.Instance.OnFishDie();
		}
		SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.HPGauge = this.currentHP / (float)this.attribute.HP;
	}
	/// <summary>
	/// Heals, and does nothing once HP is zero. In boss mode the heal is cut so HP does not pass
	/// Battle's fish remainHP; for example remainHP 800, current 700 and a heal of 250 give a heal
	/// of 100. HP is then also clamped to the full HP, and the green popup shows the trimmed value.
	/// </summary>
	private void AddHp(float value)
	{
		if (this.currentHP == 0f)
		{
			return;
		}
		if (GameManager.gameMode == GameMode.BOSS && this.currentHP + value > (float)SingletonMonoBehaviour<Battle>.Instance.fd.attribute.remainHP)
		{
			value = (float)SingletonMonoBehaviour<Battle>.Instance.fd.attribute.remainHP - this.currentHP;
		}
		this.currentHP += value;
		this.accumDamage -= value;
		if (this.accumDamage < 0f)
		{
			this.accumDamage = 0f;
		}
		if (this.currentHP > (float)this.attribute.HP)
		{
			this.currentHP = (float)this.attribute.HP;
		}
		string colorHex = MUtil.ColorToHex(Color.green);
		string format = string.Format("[{0}]{1}", colorHex, (int)value);
		Vector3 localPosition = SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.cachedTransform.localPosition;
		SingletonMonoBehaviour<DamagePool>.Instance.ShowDamage(localPosition, format);
		SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.HPGauge = this.currentHP / (float)this.attribute.HP;
	}
	/// <summary>
	/// A roll from 0 to 99 picks the next state. With RageRatio 20 and JumpRatio 10: 0 to 29 keep
	/// the state and re-send its directive, 30 to 49 go RAGE, 50 to 59 fall in the jump band, and
	/// 60 to 99 go CRAZY.
	/// </summary>
	private void NextNormal()
	{
		int roll = UnityEngine.Random.Range(0, 100);
		if (roll < FishData.notchangePer)
		{
			SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.SetBattleDirective(this.state);
		}
		else if (roll < (FishData.notchangePer + this.attribute.RageRatio))
		{
			this.ChangeState(FishBattleState.RAGE);
		}
		else if (roll < (FishData.notchangePer + this.attribute.RageRatio + this.attribute.JumpRatio))
		{
			// A prize fish never jumps: the choice is made again, weighted by NormalRatio against
			// RageRatio. Before base tutorial 2 ends, the fish stays in its current state instead.
			if (this.attribute.Prize)
			{
				uint ratioSum = this.attribute.NormalRatio + this.attribute.RageRatio;
				float pick = UnityEngine.Random.Range(0f, (float)ratioSum);
				if (pick < (float)this.attribute.NormalRatio)
				{
					SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.SetBattleDirective(this.state);
				}
				else
				{
					this.ChangeState(FishBattleState.RAGE);
				}
			}
			else if (!BaseTutorial.EndBaseTutorial(2))
			{
				SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.SetBattleDirective(this.state);
			}
			else
			{
				this.ChangeState(FishBattleState.JUMP);
			}
		}
		else
		{
			this.ChangeState(FishBattleState.CRAZY);
		}
	}
	/// <summary>
	/// Same bands as NextNormal, but the second band uses NormalRatio and switches to NORMAL. In
	/// the prize branch, a pick below NormalRatio keeps the current state and the rest switch to
	/// NORMAL.
	/// </summary>
	private void NextRage()
	{
		int roll = UnityEngine.Random.Range(0, 100);
		if (roll < FishData.notchangePer)
		{
			SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.SetBattleDirective(this.state);
		}
		else if (roll < (FishData.notchangePer + this.attribute.NormalRatio))
		{
			this.ChangeState(FishBattleState.NORMAL);
		}
		else if (roll < (FishData.notchangePer + this.attribute.NormalRatio + this.attribute.JumpRatio))
		{
			if (this.attribute.Prize)
			{
				uint ratioSum = this.attribute.NormalRatio + this.attribute.RageRatio;
				float pick = UnityEngine.Random.Range(0f, (float)ratioSum);
				if (pick < (float)this.attribute.NormalRatio)
				{
					SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.SetBattleDirective(this.state);
				}
				else
				{
					this.ChangeState(FishBattleState.NORMAL);
				}
			}
			else if (!BaseTutorial.EndBaseTutorial(2))
			{
				SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.SetBattleDirective(this.state);
			}
			else
			{
				this.ChangeState(FishBattleState.JUMP);
			}
		}
		else
		{
			this.ChangeState(FishBattleState.CRAZY);
		}
	}
	/// <summary>
	/// After the opening delay, the first state is chosen by weight; RageRatio 30 and NormalRatio
	/// 70 give a 30 percent chance of RAGE, and a zero sum yields NORMAL. Each later cycle waits
	/// out fever and stun, stops at zero HP, rolls the next state, and then waits one hold delay.
	/// </summary>
	private IEnumerator NormalAlgorithm()
	{
		this.bfirst = true;
		this.ChangeState(FishBattleState.NORMAL);
		float normaldelay = SingletonMonoBehaviour<GameManager>.Instance.FormulaData.normalAlgorithmDelay;
		float normalhold = SingletonMonoBehaviour<GameManager>.Instance.FormulaData.normalAlgorithmHoldDelay;
		yield return new WaitForSeconds(normaldelay * SingletonMonoBehaviour<Battle>.Instance.oneTick);
		uint ratiosum = this.attribute.RageRatio + this.attribute.NormalRatio;
		float randValue = UnityEngine.Random.Range(0f, (float)ratiosum);
		if (randValue < (float)this.attribute.RageRatio)
		{
			this.ChangeState(FishBattleState.RAGE);
		}
		else
		{
			this.ChangeState(FishBattleState.NORMAL);
		}
		yield return new WaitForSeconds(normalhold * SingletonMonoBehaviour<Battle>.Instance.oneTick);
		for (;;)
		{
			while (this.isFever || this.isStun)
			{
				yield return null;
			}
			if (this.currentHP <= 0f)
			{
				break;
			}
			if (this.state == FishBattleState.NORMAL)
			{
				this.NextNormal();
			}
			else if (this.state == FishBattleState.RAGE)
			{
				this.NextRage();
			}
			// JUMP and CRAZY are left only through outside calls such as SetJumpAndRage, EndCrazy,
			// BreakCrazy or EndStun, so the loop idles until one of them changes the state.
			while (this.state == FishBattleState.JUMP || this.state == FishBattleState.CRAZY)
			{
				yield return null;
			}
			yield return new WaitForSeconds(normalhold * SingletonMonoBehaviour<Battle>.Instance.oneTick);
		}
		yield break;
	}
	/// <summary>
	/// A crazy spell always ends in RAGE, after the camera effect is stopped.
	/// </summary>
	public void EndCrazy()
	{
		SingletonMonoBehaviour<CameraMovement>.Instance.StopCrazy();
		this.isCrazy = false;
		this.ChangeState(FishBattleState.RAGE);
	}
	/// <summary>
	/// A crazy wind-up that was cancelled returns the fish to NORMAL.
	/// </summary>
	public void BreakCrazy()
	{
		this.goingCrazy = false;
		this.ChangeState(FishBattleState.NORMAL);
	}
	/// <summary>
	/// Called when crazy takes effect. It heals by CrazyHPRecover of remainHP in boss mode or full
	/// HP otherwise, and sets isCrazy so the ratio lookups switch to the crazy row.
	/// </summary>
	public void OnCrazy()
	{
		SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.SetFishState(FishBattleState.CRAZY);
		SingletonMonoBehaviour<CameraMovement>.Instance.StartCrazy();
		float recovered = 0f;
		if (GameManager.gameMode == GameMode.BOSS)
		{
			recovered = Singleton<UserData>.Instance.CrazyHPRecover((float)this.attribute.remainHP);
		}
		else
		{
			recovered = Singleton<UserData>.Instance.CrazyHPRecover((float)this.attribute.HP);
		}
		this.AddHp(recovered);
		this.goingCrazy = false;
		this.isCrazy = true;
	}
	/// <summary>
	/// Ignored at zero HP or zero distance. The first call after bfirst, and any call during jump
	/// practice, skips the renderer directive. JUMP sets isJump, which blocks SetDamage. CRAZY
	/// right after JUMP takes effect at once; otherwise it starts a wind-up and leaves the state
	/// indicator for OnCrazy to update.
	/// </summary>
	public void ChangeState(FishBattleState state)
	{
		if (this.currentHP <= 0f)
		{
			return;
		}
		if (SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.currentDistance <= 0f)
		{
			return;
		}
		this.prestate = this.state;
		this.state = state;
		bool showState = true;
		if (this.bfirst)
		{
			this.bfirst = false;
		}
		else if (!JumpIndicator.OnJumpPractice)
		{
			SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.SetBattleDirective(state);
		}
		if (state == FishBattleState.JUMP)
		{
			this.isJump = true;
			SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.SetJump();
		}
		else if (state == FishBattleState.CRAZY)
		{
			if (this.prestate == FishBattleState.JUMP)
			{
				this.goingCrazy = false;
				this.isCrazy = true;
				SingletonMonoBehaviour<BattleUI>.Instance.crazyIndicator.SetCrazy();
			}
			else
			{
				this.goingCrazy = true;
				this.isCrazy = false;
				SingletonMonoBehaviour<BattleUI>.Instance.crazyIndicator.StartCrazy();
				showState = false;
			}
		}
		if (showState)
		{
			SingletonMonoBehaviour<BattleUI>.Instance.fishStateIndicator.SetFishState(state);
		}
	}
	/// <summary>
	/// The stun row comes first. During a crazy wind-up (CRAZY with isCrazy false) the previous
	/// state's row is used; otherwise the current state's row is used. Fever selects the fv field.
	/// </summary>
	public float GetTensionRatio()
	{
		if (this.isFever)
		{
			if (this.isStun)
			{
				return this.serverData[4].fvTensionInc;
			}
			if (this.state == FishBattleState.CRAZY && !this.isCrazy)
			{
				return this.serverData[(int)this.prestate].fvTensionInc;
			}
			return this.serverData[(int)this.state].fvTensionInc;
		}
		else
		{
			if (this.isStun)
			{
				return this.serverData[4].tensionInc;
			}
			if (this.state == FishBattleState.CRAZY && !this.isCrazy)
			{
				return this.serverData[(int)this.prestate].tensionInc;
			}
			return this.serverData[(int)this.state].tensionInc;
		}
	}
	/// <summary>
	/// Same row selection as GetTensionRatio, reading the tension decrease fields.
	/// </summary>
	public float GetTensionMinusRatio()
	{
		if (this.isFever)
		{
			if (this.isStun)
			{
				return this.serverData[4].fvTensionDec;
			}
			if (this.state == FishBattleState.CRAZY && !this.isCrazy)
			{
				return this.serverData[(int)this.prestate].fvTensionDec;
			}
			return this.serverData[(int)this.state].fvTensionDec;
		}
		else
		{
			if (this.isStun)
			{
				return this.serverData[4].tensionDec;
			}
			if (this.state == FishBattleState.CRAZY && !this.isCrazy)
			{
				return this.serverData[(int)this.prestate].tensionDec;
			}
			return this.serverData[(int)this.state].tensionDec;
		}
	}
	/// <summary>
	/// Same row selection as GetTensionRatio, reading the pull fields.
	/// </summary>
	public float GetDistanceRatio()
	{
		if (this.isFever)
		{
			if (this.isStun)
			{
				return this.serverData[4].fvPull;
			}
			if (this.state == FishBattleState.CRAZY && !this.isCrazy)
			{
				return this.serverData[(int)this.prestate].fvPull;
			}
			return this.serverData[(int)this.state].fvPull;
		}
		else
		{
			if (this.isStun)
			{
				return this.serverData[4].pull;
			}
			if (this.state == FishBattleState.CRAZY && !this.isCrazy)
			{
				return this.serverData[(int)this.prestate].pull;
			}
			return this.serverData[(int)this.state].pull;
		}
	}
	/// <summary>
	/// Returns 0 once the fish is dead; otherwise it uses the same row selection, reading the
	/// escape fields.
	/// </summary>
	public float GetRunawayRatio()
	{
		if (this.currentHP <= 0f)
		{
			return 0f;
		}
		if (this.isFever)
		{
			if (this.isStun)
			{
				return this.serverData[4].fvEscape;
			}
			if (this.state == FishBattleState.CRAZY && !this.isCrazy)
			{
				return this.serverData[(int)this.prestate].fvEscape;
			}
			return this.serverData[(int)this.state].fvEscape;
		}
		else
		{
			if (this.isStun)
			{
				return this.serverData[4].escape;
			}
			if (this.state == FishBattleState.CRAZY && !this.isCrazy)
			{
				return this.serverData[(int)this.prestate].escape;
			}
			return this.serverData[(int)this.state].escape;
		}
	}
	/// <summary>
	/// Same row selection; the result scales the damage in SetDamage and AddSpotDamage.
	/// </summary>
	public float GetHPDecRatio()
	{
		if (this.isFever)
		{
			if (this.isStun)
			{
				return this.serverData[4].fvHPDec;
			}
			if (this.state == FishBattleState.CRAZY && !this.isCrazy)
			{
				return this.serverData[(int)this.prestate].fvHPDec;
			}
			return this.serverData[(int)this.state].fvHPDec;
		}
		else
		{
			if (this.isStun)
			{
				return this.serverData[4].HPDec;
			}
			if (this.state == FishBattleState.CRAZY && !this.isCrazy)
			{
				return this.serverData[(int)this.prestate].HPDec;
			}
			return this.serverData[(int)this.state].HPDec;
		}
	}
}
