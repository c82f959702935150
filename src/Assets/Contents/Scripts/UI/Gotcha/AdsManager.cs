using UnityEngine;

/// Rewarded ads for the ad gacha (adGotcha). No ad service runs here: never an ad ready, none shown.
public class AdsManager : SingletonMonoBehaviour<AdsManager>
{
	public GotchaData adGotcha;

	public bool IsInitialized { get { return true; } }

	public bool IsReady { get { return false; } }

	/// Shows an ad if one is ready, then calls onEnd.
	public void ShowAd(System.Action onEnd)
	{
		if (onEnd != null) onEnd();
	}
}
