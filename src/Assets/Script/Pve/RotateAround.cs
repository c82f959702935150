/*
 * Spins the shown fish around a target and responds to touches on it. StartRot starts a rotation
 * whose speed slows down each frame. Outside boss mode, the first StartRot after each enable also
 * sends one reward request and applies the reply to the user data and the reward display. OnTouch
 * starts the lens splash, stops the spin, pushes the rigidbody, plays the flop sound and
 * animation, then spins the fish again. Instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RotateAround : MonoBehaviour
{
	public Transform target;
	public Rigidbody rigid;
	public Camera resultCamera;
	
	private Collider col;
	private bool onTouch;

    /// <summary>
    /// Refers to the most recently awakened component.
    /// </summary>
    public static RotateAround Instance { get { return instance; } }
	static RotateAround instance;

	public float power;

	void Awake ()
    {
		instance = this;
		col = gameObject.GetComponent<Collider>();
	}

    void OnEnable()
    {
        // Resetting on enable allows one reward request each time the object is enabled.
        onTouch = false;
    }

	void OnDisable()
	{
	    if (SingletonMonoBehaviour<BattleUI>.Instance != null)
	    {
	        SingletonMonoBehaviour<BattleUI>.Instance.wetLens.StopWet();
	    }
	}

	void OnDestroy()
	{
		instance = null;
	}

	[ContextMenu("ROt")]
	public void StartRot()
	{
		if (GameManager.gameMode != GameMode.BOSS && !onTouch)
		{
			onTouch = true;
			// The server's reply is handled in OnAddedReward.
			SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 11002, 1202,
			                                        OnAddedReward, true, true, PopupType.YES_NO);
			SingletonMonoBehaviour<BattleUI>.Instance.pveResult.TouchFishTag = false;
		}
		// The spin starts on every call, whether or not a request was sent. OnTouch calls StopRot
		// before this.
		StartCoroutine(Rot());
	}
	
	void OnAddedReward(string json, int ret)
	{
		// Only a result of 1 is handled, and a rewardSortID of -1 means no reward is shown.
		if(ret == 1)
		{
			Dictionary<String, object> dicData = MUtil.GetDictionaryByJson(json);
			
			int rewardSortID = MUtil.SafeGetValue<int>(dicData, "rewardSortID");
			
			if(rewardSortID != -1)
			{
				uint rewardAmount = MUtil.SafeGetValue<uint>(dicData, "rewardAmount");
				
				// The server's values replace the local gold, jewels, energy, level and
				// experience.
				Singleton<UserData>.Instance.Gold		= MUtil.SafeGetValue<ulong>(dicData, "userGold");
				Singleton<UserData>.Instance.Jewel		= MUtil.SafeGetValue<ulong>(dicData, "userJewel");
				Singleton<UserData>.Instance.energyTime = MUtil.SafeGetValue<long>(dicData, "energyTime");
                Singleton<UserData>.Instance.Energy = MUtil.SafeGetValue<ushort>(dicData, "energy");

                Singleton<UserData>.Instance.Level = MUtil.SafeGetValue<byte>(dicData, "userLV");
                Singleton<UserData>.Instance.MaxExp = MUtil.SafeGetValue<ulong>(dicData, "userNextEXP");
                Singleton<UserData>.Instance.NowExp = MUtil.SafeGetValue<ulong>(dicData, "userEXP");
				
				if(rewardSortID == (int)SortID.GOLD)
				{
					SingletonMonoBehaviour<BattleUI>.Instance.winGetGoldLb.text = rewardAmount.ToString();
					SingletonMonoBehaviour<BattleUI>.Instance.winGetGoldPlayer.Play(true);
				}
				else if(rewardSortID == (int)SortID.EXP)
				{
					SingletonMonoBehaviour<BattleUI>.Instance.winGetXpLb.text = rewardAmount.ToString();
					SingletonMonoBehaviour<BattleUI>.Instance.winGetXpPlayer.Play(true);
				}
				else if(rewardSortID == (int)SortID.FISHMEAL)
				{
					uint itemId = MUtil.SafeGetValue<uint>(dicData, "rewardItemID");
					long invenIdx = MUtil.SafeGetValue<long>(dicData, "invenIDX");
					
					SingletonMonoBehaviour<BattleUI>.Instance.winGetFishmealInfo.SetFishmeal(itemId, rewardAmount);
					SingletonMonoBehaviour<BattleUI>.Instance.winGetFishmealPlayer.Play(true);

					// A fishmeal reward is shown in the display and also added to the inventory.
					Singleton<Inventory>.Instance.Add(SortID.FISHMEAL, invenIdx, itemId, rewardAmount);
				}
			}
		}
	}

	[ContextMenu("Stop Rot")]
	public void StopRot()
	{
		StopAllCoroutines();
	}

	IEnumerator Rot()
	{
		// The integer Range excludes its maximum, so the starting speed is 60 to 119.
		float angle = UnityEngine.Random.Range(60,120);
		
		while(true)
		{
			transform.RotateAround(target.position, Vector3.up, angle * Time.deltaTime / 2.0f);
			// Each frame the angle drops by exactly the amount turned. So the whole spin equals
			// the starting value minus the stop value, for example 100 - 5 = 95 degrees, slowing
			// down over about six seconds.
			angle -= angle * Time.deltaTime / 2.0f;
			
			if(angle <= 5)
				break;

			yield return null;
		}
	}

	public void OnTouch()
	{
		// Touches are ignored while the splash tween is already playing.
		if(SingletonMonoBehaviour<BattleUI>.Instance.wetPlay.isActiveAndEnabled)
			return;
		
		SingletonMonoBehaviour<BattleUI>.Instance.wetLens.StartWet();
		// Chooses one of the splash groups 0 to 4 at random.
		SingletonMonoBehaviour<BattleUI>.Instance.wetPlay.tweenGroup = UnityEngine.Random.Range(0,5);
		SingletonMonoBehaviour<BattleUI>.Instance.wetPlay.Stop();
		SingletonMonoBehaviour<BattleUI>.Instance.wetPlay.Play(true);
		// Stops every coroutine on this component before StartRot starts a new spin.
		StopRot();
		rigid.AddForce(Vector3.forward * power);
		SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleUI>.Instance.flopClip);
		SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.SetAnimatorBool("IsTouch", true);
		StartRot();
	}

}
