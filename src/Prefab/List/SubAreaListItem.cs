/*
 * Shows one sub-area on the map list and drives its unlock flow. Setting subAreaID asks Guild or
 * Quest for a state code, depending on whether guild map selection is active, and applies one of
 * four looks: 0 locked, 3 unlocking, 1 playable, 2 open. Each look sets isLock, which
 * OnTouchSubArea checks before opening the map detail. The unlocking look counts down to
 * UserData.openSubAreaTime. The free and boost buttons send unlock requests, and their replies
 * store the new open area and time in UserData and switch the item to the playable look.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubAreaListItem : ListItem {
	public GameObject unlockState;
	public UISprite img_map;
	public GameObject allClear;
	public TogleObject pointState;
    public GameObject lockIcon;

    public MTimer unlockTimer;
	public UISprite timeFillGage;
	public GameObject boostBtn;
	public GameObject freeBtn;

	public UILabel subAreaNameLb;
	private uint _subAreaID;
	/// <summary>
	/// Starts true, so a touch before subAreaID is set shows the toast instead of opening a detail
	/// popup.
	/// </summary>
	private bool isLock = true;

	public string subAreaName {
		set {
			if (subAreaNameLb == null)
				return;
			subAreaNameLb.text = value;
		}
	}

	public uint subAreaID {
		get {
			return _subAreaID;
		}

		set {
			_subAreaID = value;

            // Codes other than 0 to 3 leave the item showing whatever it showed before.
            int checkstate = 0;
			if (StageManager.Instance.inGuildMapSelect)	checkstate = Guild.Instance.CanPlaySubArea (value);
			else checkstate = Quest.Instance.CanPlaySubArea (value);

			if (checkstate == 0) SetLock ();
			else if (checkstate == 3) SetUnlock ();
            else if (checkstate == 1) SetPlay ();
            else if (checkstate == 2) SetOpen();
		}
	}

	private void SetLock () {
        // In guild map selection only the lock icon and point state change; unlockState and
        // allClear keep their previous state.
        if (StageManager.Instance.inGuildMapSelect) {
            lockIcon.SetActive(true);
            pointState.SetTogleObject ((int)TogleObject.State.LOCK);
        } else {
            lockIcon.SetActive(true);
            pointState.SetTogleObject((int)TogleObject.State.LOCK);
            unlockState.SetActive(false);
            allClear.SetActive(false);
        }

		isLock = true;
        subAreaNameLb.enabled = true;
		img_map.spriteName = "mini" + subAreaID.ToString ();
		img_map.color = AreaListItem.mapLockColor;
		img_map.applyGradient = true;
	}

	private void SetUnlock () {
        // The area being opened with an openSubAreaTime of 0 is shown as playable instead.
        if ((subAreaID == Singleton<UserData>.Instance.openSubAreaID) && (Singleton<UserData>.Instance.openSubAreaTime == 0)) {
            SetPlay();
            return;
        }

		unlockState.SetActive (true);
		allClear.SetActive (false);
        pointState.SetTogleObject ((int)TogleObject.State.LOCK);

		isLock = true;

		img_map.spriteName = "mini" + subAreaID.ToString ();
		img_map.color = AreaListItem.mapLockColor;
		img_map.applyGradient = true;

        // Only the area matching openSubAreaID shows a timer. If that time has already passed,
        // OnUnlockTimer switches straight to the free button.
        if (subAreaID == Singleton<UserData>.Instance.openSubAreaID) {
            unlockTimer.cachedGameObject.SetActive(true);
            if (UtcTime.NowMillis < Singleton<UserData>.Instance.openSubAreaTime) {
                lockIcon.SetActive(true);
                unlockTimer.StartTimer(Singleton<UserData>.Instance.openSubAreaTime, OnUnlockTimer, Timer_Display_Type.HOUR_MIN_SEC, null);
                boostBtn.SetActive(true);
                freeBtn.SetActive(false);
            } else {
                OnUnlockTimer();
            }
        } else {    
            unlockTimer.cachedGameObject.SetActive(false);
        }
	}

	private void SetOpen () {
        lockIcon.SetActive(false);
        unlockState.SetActive(false);

        int CollectCount = Singleton<Collect>.Instance.GetCountFishbookOnArea(_subAreaID);
        int TotalFishbookCount = Singleton<Collect>.Instance.GetTotalFishbookOnArea(_subAreaID);

        // allClear is shown when every fishbook entry of the area is collected; it is not hidden
        // here otherwise.
        if (TotalFishbookCount == CollectCount) {
            allClear.SetActive(true);
        } 

        pointState.SetTogleObject ((int)TogleObject.State.OPEN);
        subAreaNameLb.enabled = true;
		isLock = false;

		img_map.spriteName = "mini" + subAreaID.ToString ();
		img_map.color = AreaListItem.mapOpenColor;
		img_map.applyGradient = false;
	}

	private void SetPlay () {
        if (StageManager.Instance.inGuildMapSelect) {
            lockIcon.SetActive(false);
            pointState.SetTogleObject((int)TogleObject.State.ACTIVE);
        } else {
            lockIcon.SetActive(false);
            unlockState.SetActive(false);
            allClear.SetActive(false);
            pointState.SetTogleObject((int)TogleObject.State.ACTIVE);
        }

		subAreaNameLb.enabled = true;
		isLock = false;

		img_map.spriteName = "mini" + subAreaID.ToString ();
		img_map.color = AreaListItem.mapOpenColor;
		img_map.applyGradient = true;
	}

	/// <summary>
	/// Runs when the countdown ends. It swaps the boost button for the free one, but isLock stays
	/// true until a server reply calls SetPlay.
	/// </summary>
	private void OnUnlockTimer () {
		lockIcon.SetActive(false);
		subAreaNameLb.enabled = true;

		boostBtn.SetActive (false);
		freeBtn.SetActive (true);
	}

	public void OnUnlockBtn () {
		Dictionary<string, object> dic = new Dictionary<string, object> ();
		dic.Add ("areaID", subAreaID);
		
		NetworkManager.Instance.SendWithDictionary (GameManager.GameIP, 11003, 1308, OnOpen, dic, true, true, PopupType.YES_NO);
	}

	public void OnBoostUnlockBtn () {
		var data = GameManager.Instance.GetSubAreaDataByID (subAreaID);
		if (data == null)
			return;
		// The cost is charged per started block of ten minutes: 0 gives 1 block, 5 gives 1, 10
		// gives 2 and 25 gives 3 (25/10 = 2, plus 1). The price payAmount × blocks is multiplied
		// in ulong, then cast to uint.
		int leastMinute = unlockTimer.GetRemainMinutes ();
		if (leastMinute == 0) leastMinute = 1;
		else {
            leastMinute /= 10;
			leastMinute++;
		}
		PopupManager.Instance.ShowPopup (string.Empty, Localization.Get ("askcompletenow"), PopupType.CURRENCY, (SortID)data.paySortID, (uint)((ulong)data.payAmount * (ulong)leastMinute), OnBoostYes);
	}

	private void OnBoostYes () {
		Dictionary<string, object> dic = new Dictionary<string, object> ();
		dic.Add ("areaID", subAreaID);

		NetworkManager.Instance.SendWithDictionary (GameManager.GameIP, 11003, 1309, OnBoost, dic, true, true, PopupType.YES_NO);
	}

	private void OnOpen (string json, int ret) {
		// Only code 1 is handled. The new open area and time are stored, and the item turns
		// playable once the unlock popup finishes.
		if (ret == 1) {
			Dictionary<string, object> dic = MUtil.GetDictionaryByJson (json);
			Singleton<UserData>.Instance.openSubAreaID = MUtil.SafeGetValue<uint>(dic, "openAreaID");
			Singleton<UserData>.Instance.openSubAreaTime = MUtil.SafeGetValue<long> (dic, "openAreaTime");

			unlockState.SetActive (false);

            MapUnlockPopup.Create (subAreaID, () => {
                SetPlay();
            });
		}
	}

	private void OnBoost (string json, int ret) {
        // Balances and open-area data are stored for every positive code before branching.
        if (ret <= 0) return;

        Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
        Singleton<UserData>.Instance.openSubAreaID = MUtil.SafeGetValue<uint>(dic, "openAreaID");
        Singleton<UserData>.Instance.openSubAreaTime = MUtil.SafeGetValue<long>(dic, "openAreaTime");
        Singleton<UserData>.Instance.Gold = MUtil.SafeGetValue<ulong>(dic, "userGold");
        Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<ulong>(dic, "userJewel");

        if (ret == 1 || ret == 2) {
            unlockState.SetActive(false);

            MapUnlockPopup.Create(subAreaID, unlockState.transform.position, () => {
                SetPlay();
            });
        } else if (ret == 3) {
            var data = GameManager.Instance.GetSubAreaDataByID(subAreaID);
            if (data.paySortID == 1) {
                Shop.ShowAskGoldShopPopup();
            } else if (data.paySortID == 2) {
                Shop.ShowAskJewelShopPopup();
            }
        }
	}

	public void OnTouchSubArea () {
	    // The panel on this item's own game object is passed to the detail popup.
	    if (!isLock) MapDetailPopup.CreateWithTargetPanel (gameObject.GetComponent<UIPanel> (), (int)DetailMapType.SUBAREA, _subAreaID);
        else ToastManager.Instance.SetToast(Localization.Get("needclearpre"));
    }
}
