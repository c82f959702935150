/*
 * Shows the opponent's progress in a PvP match as a row of catch indicators plus a live indicator,
 * both read from SocketIOManager. SetFishCatch animates a change in the catch count, while
 * SetFishCatchForce syncs the row without tweens.
 */
using UnityEngine;

public class PvPBattleState : CachedMonoBehaviour
{
	public UITexture profilePicture;

	public GameObject[] fishCatchIndicator;
	public GameObject liveIndicator;

	public UIPlayTween catchTween;
	public UIPlayTween catchIndicatorTween;

	int currentCatchCount;

	void Awake ()
	{
		for (int i = 0; i < fishCatchIndicator.Length; i++) {
			fishCatchIndicator [i].SetActive (false);
		}

		SetLive (SingletonMonoBehaviour<SocketIOManager>.Instance.isLive);

		currentCatchCount = 0;
	}

	public void SetLive (bool value)
	{
		liveIndicator.SetActive (value);
	}

	public void SetFishCatch ()
	{
		int catchCount = SingletonMonoBehaviour<SocketIOManager>.Instance.pvpEnemyFishCatchCount;

		// Turns on indicators 0 to catchCount-1. When the count has changed, the indicator tween
		// is reparented to the newest one; for example, going from 1 to 2 moves it under indicator
		// 1.
		for (int i = 0; i < catchCount; i++) {
			fishCatchIndicator [i].SetActive (true);
		}

		if (currentCatchCount != catchCount) {
			catchTween.Play (true);
			catchIndicatorTween.transform.parent = fishCatchIndicator [catchCount - 1].transform;
			catchIndicatorTween.Play (true);
		}

		currentCatchCount = catchCount;
	}

	public void SetFishCatchForce ()
	{
		// Updates the stored count so a later SetFishCatch does not animate, and also switches off
		// any indicator past the count.
		currentCatchCount = SingletonMonoBehaviour<SocketIOManager>.Instance.pvpEnemyFishCatchCount;

		for (int i = 0; i < fishCatchIndicator.Length; i++) {
			fishCatchIndicator [i].SetActive (i < currentCatchCount);
		}
	}
}
