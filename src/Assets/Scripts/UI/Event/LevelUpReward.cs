/*
 * One reward row shared by the level-up, relay-spend and PvP event popups. Each Init variant fills
 * the target label, amount and icon and sets Done, whose setter swaps the row between enabled and
 * a done mark. PvP rows also store their reward. After the claim button sends a request and the
 * server answers 1, the row is marked done, a toast is shown, gold or jewels are added locally and
 * the GameEvent PvP counters are refreshed from the reply.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUpReward : MonoBehaviour
{
	public UILabel destLv;
	public UISprite icon;
	public UILabel amount;

	public WidgetColor enabler;
	public GameObject doneMark;

	private int _destLv;
	private bool _done = false;

    /// <summary>
    /// Copy of the reward kept for a PvP row so the claim reply can show and apply it.
    /// </summary>
    private struct rewardInfo
    {
        public SortID sid;
        public uint itemid;
        public uint amount;

        public void Apply()
        {
            // Only GOLD and JEWEL change local data here; every other sort leaves it unchanged.
            switch (sid)
            {
                case SortID.NO_ITEM:              break;
                case SortID.GOLD:                 Singleton<UserData>.Instance.Gold += amount; break;
                case SortID.JEWEL:                Singleton<UserData>.Instance.Jewel += amount; break;
                case SortID.ENERGY:               break;
                case SortID.EXP:                  break;
                case SortID.NORMAL_GOTCHA:        break;
                case SortID.LUXURY_GOTCHA:        break;
                case SortID.RECIPE:               break;
                case SortID.GUILD_COIN:           break;
                case SortID.ROD:                  break;
                case SortID.LINE:                 break;
                case SortID.LURE:                 break;
                case SortID.BAIT:                 break;
                case SortID.FIBER:                break;
                case SortID.FLOUR:                break;
                case SortID.FISHMEAL:             break;
                case SortID.OPTIONCHG:            break;
                case SortID.OPTIONCNT:            break;
                case SortID.OPTIONUNDO:           break;
            }
        }
    }

    private rewardInfo rewardinfo;

    public bool Done {
		set { 
			_done = value;

			if (value) {
				enabler.SetEnable (false);
				doneMark.SetActive (true);
			} else {
				doneMark.SetActive (false);
				enabler.SetEnable (true);
			}
		}
	}

	public void Init(int dlv, byte sortid, uint itemid, uint am)
	{
		_destLv = dlv;
		destLv.text = dlv.ToString ();
		amount.text = am.ToString ();
		SpawnMonoBehaviour<AssetManager>.Instance.SetIcon (icon, (SortID)sortid, itemid, 40);

		// At -1 no row is done; otherwise rows up to the stored level count as done, so a stored
		// 15 marks rows 10 and 15 done but not 20.
		if (Singleton<GameEvent>.Instance.LevelUpReward == -1) {
			Done = false;
			return;
		}

		Done = _destLv <= Singleton<GameEvent>.Instance.LevelUpReward;
	}

	public void InitRelaySpend(int day, byte sortid, uint itemid, uint am)
	{
		_destLv = day;
		destLv.text = day.ToString ();
		amount.text = am.ToString ();
		SpawnMonoBehaviour<AssetManager>.Instance.SetIcon (icon, (SortID)sortid, itemid, 40);
		// Same rule by day: with RelaySpendDays 3, days 1 to 3 show as done.
		Done = day <= Singleton<GameEvent>.Instance.RelaySpendDays;
	}

	public void InitPvpCount(int times, SortID sid, uint itemid, uint am, bool done)
	{
		rewardinfo.sid = sid;
		rewardinfo.itemid = itemid;
		rewardinfo.amount = am;

		_destLv = times;
		destLv.text = times + Localization.Get("times");
		amount.text = am.ToString ();
		SpawnMonoBehaviour<AssetManager>.Instance.SetIcon (icon, sid, itemid, 40);
		Done = done;
	}

	#region clickhandler

	public void OnPvPRewardBtn()
	{
		// The claim is refused locally with a toast until the play count reaches the row's target.
		if (Singleton<GameEvent>.Instance.pvpPlayCount < _destLv) {
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast (Localization.Get("rewarderror"));
			return;
		}

		// Uses the same event number that PvPEventPopup sends for its info request.
		Singleton<GameEvent>.Instance.SendEventReward (9, _destLv, OnPvPReward);
	}

	private void OnPvPReward(string json, int ret)
	{
		// Any reply other than 1 leaves the row and the counters untouched.
		if (ret == 1) {
			Done = true;
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast (rewardinfo.sid, rewardinfo.itemid, rewardinfo.amount);
			rewardinfo.Apply ();

			Dictionary<string, object> dic = MUtil.GetDictionaryByJson (json);
			Singleton<GameEvent>.Instance.pvpPlayCount = MUtil.SafeGetValue<int> (dic, "PVPCount");
			Singleton<GameEvent>.Instance.pvp5Reward = MUtil.SafeGetValue<byte> (dic, "PVP5Reward") == 1;
			Singleton<GameEvent>.Instance.pvp10Reward = MUtil.SafeGetValue<byte> (dic, "PVP10Reward") == 1;
			Singleton<GameEvent>.Instance.pvp20Reward = MUtil.SafeGetValue<byte> (dic, "PVP20Reward") == 1;
		}
	}

	#endregion
}
