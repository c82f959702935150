/*
 * Shows the hook result at a jump's peak unless startGame is set.
 */
using UnityEngine;

public class FishJumpState : MonoBehaviour
{
	public void OnJumpHighest()
	{
		if (SingletonMonoBehaviour<Battle>.Instance.startGame)
		{
			return;
		}
		SingletonMonoBehaviour<BattleUI>.Instance.hook.ShowHookResult();
	}
}
