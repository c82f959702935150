/*
 * Shows the player's fish lineup in a PvP match as a row of PvPFishState slots. _catchCount tracks
 * the index of the slot currently in battle: caught slots are cleared, the next slot is set on
 * battle, and HP updates are routed to that slot. It also shows the opponent's name and profile
 * and plays the VS tween while the match is live.
 */
using UnityEngine;

public class PvPOtherState : CachedMonoBehaviour
{
	public ProfileInfo userProfile;
	public UILabel userName;

	public PvPFishState[] fishState;

	public UIPlayTween playVS;

	private int _catchCount;

	void Awake ()
	{
		SetPvPTeamInfo ();
	}

	public void SetPvPTeamInfo ()
	{
		try {
			// Slot i is filled from ourFishs[i] of SocketIOManager.
			for (int i = 0; i < fishState.Length; i++) {
				fishState [i].SetFishInfo (SingletonMonoBehaviour<SocketIOManager>.Instance.ourFishs [i]);
			}
		} catch (System.Exception) {
		}

		_catchCount = SingletonMonoBehaviour<SocketIOManager>.Instance.pvpEnemyFishCatchCount;
		// The slot at the current catch count is the fish now being fought; for example, after 2
		// catches slot 2 is highlighted.
		fishState [_catchCount].SetOnBattle ();

		SetLive (SingletonMonoBehaviour<SocketIOManager>.Instance.isLive);
	}

	public void SetOtherProfile (byte social_tpye, string social_idx, byte profile_type, int profile_id, string nick_name)
	{
		userProfile.SetOtherProfile (social_tpye, social_idx, profile_type, profile_id);
		userName.text = nick_name;
	}

	public void SetLive (bool value)
	{
		if (value) {
			playVS.Play (true);
		} else {
			playVS.Stop ();
		}
	}

	public void SetFishCatch ()
	{
		int current = SingletonMonoBehaviour<SocketIOManager>.Instance.pvpEnemyFishCatchCount;
		// Acts only when the count changed. It clears every slot below the new count and
		// highlights the next slot when one remains.
		if (current != _catchCount) {
			for (int i = 0; i < current; i++) {
				fishState [i].SetOnClear ();
			}

			if (current < fishState.Length) {
				fishState [current].SetOnBattle ();
			}

			_catchCount = current;
		}
	}

	/// <summary>
	/// Syncs the cleared slots without highlighting a next slot.
	/// </summary>
	public void SetFishCatchForce ()
	{
		_catchCount = SingletonMonoBehaviour<SocketIOManager>.Instance.pvpEnemyFishCatchCount;

		for (int i = 0; i < _catchCount; i++) {
			fishState [i].SetOnClear ();
		}
	}

	/// <summary>
	/// Sends the HP to the slot at _catchCount, which is the one SetFishCatch last highlighted.
	/// </summary>
	public void SetFishHP (uint hp)
	{
		fishState [_catchCount].UpdateHPGage (hp);
	}
}
