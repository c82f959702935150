using UnityEngine;

/// Rewarded ads for the ad gacha (adGotcha): after an ad is watched it draws adGotcha and shows the result.
/// The ad service is a plain stand-in: it has an ad ready and reports it watched at once.
public class AdsManager : SingletonMonoBehaviour<AdsManager>
{
	public GotchaData adGotcha;

	private System.Action onEnd;

	public bool IsInitialized { get { return true; } }

	/// An ad is ready once the ad gacha's cool time has passed.
	public bool IsReady { get { return adGotcha != null && Singleton<Gotcha>.Instance.adCooltime <= UtcTime.NowMillis; } }

	/// Shows an ad if one is ready and draws the ad gacha; then calls onEnd.
	public void ShowAd(System.Action onEnd)
	{
		if (!IsReady)
		{
			if (onEnd != null) onEnd();
			return;
		}
		this.onEnd = onEnd;
		OnAdWatched();
	}

	void OnAdWatched()
	{
		SingletonMonoBehaviour<UIManager>.Instance.touchBlock = true;
		NetworkManager.Instance.SendGotchaBuy(adGotcha.gachaID, true, OnAdGotcha);
	}

	void OnAdGotcha(string json, int ret)
	{
		if (ret == 1 || ret == 4 || ret == 5)
		{
			GotchaResult result = JsonUtility.FromJson<GotchaResult>(json);
			Singleton<UserData>.Instance.Gold = result.userGold;
			Singleton<UserData>.Instance.Jewel = result.userJewel;
			Singleton<UserData>.Instance.Energy = result.energy;
			Singleton<UserData>.Instance.energyTime = result.energyTime;
			Singleton<Gotcha>.Instance.normalCooltime = result.normalCooltime;
			Singleton<Gotcha>.Instance.luxuryCooltime = result.luxuryCooltime;
			Singleton<Gotcha>.Instance.adCooltime = result.adCooltime;
			Singleton<Gotcha>.Instance.bonusGage = result.bonusGage;

			if (ret == 1 && (result.sortID == SortID.ROD || result.sortID == SortID.LINE || result.sortID == SortID.LURE))
				Singleton<Inventory>.Instance.AddEquip(result.sortID, result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, result.itemAmount, 1);

			GotchaResultUI.Create(0, result, 0);
		}
		else
		{
			SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
			if (ret == 2)
				PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("freegotchawarn"), PopupType.OK, SortID.GOLD);
		}

		if (onEnd != null) onEnd();
	}
}
