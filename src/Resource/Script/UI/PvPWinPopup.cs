/*
 * Shows the end-of-battle result panel. It picks the win, lose or draw prefab from winFlag,
 * attaches it under the battle UI's pvpResult object on layer 10, and calls SetWinInfo. SetWinInfo
 * fills both player rows, the battle time and the experience and point labels, and counts the
 * total PvP point up or down. Closing stays blocked until touchWaitTime has passed, and then
 * continues the battle UI's result flow.
 */
using System.Collections;
using UnityEngine;

public class PvPWinPopup : PopupUI
{
	public PvPResultUserListItem myInfo;
	public PvPResultUserListItem enemyInfo;
	public UILabel battleTime;
	public FixedUILabel getExp;

	public FixedUILabel getPvpPoint;
	public NumberCounter totalPvpPoint;

    public float touchWaitTime;
    public GameObject closeTouch;
	private bool touchOn;


	/// <summary>
	/// Kept so the two log buttons can open each side's fish battle log after setup.
	/// </summary>
	private PvP.PvPBattleLog log;


	public static void Create(PvP.PvPBattleLog plog)
	{
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(plog));
	}

	private static IEnumerator Load(PvP.PvPBattleLog plog)
	{
        GameObject prefab = null;

        //win
        if(plog.battleUserInfo.winFlag == 1)
        {
            AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "PvPWinPopup");
            yield return ar;
            prefab = ar.asset as GameObject;            
        }
        //lose
		else if(plog.battleUserInfo.winFlag == 0)
        {
            AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "PvPLosePopup");
            yield return ar;
            prefab = ar.asset as GameObject;            
        }
        //draw
        else 
        {
            AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "PvPDrawPopup");
            yield return ar;
            prefab = ar.asset as GameObject;
        }

        GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<BattleUI>.Instance.pvpResult.gameObject, prefab);
		NGUITools.SetLayer(go, 10);
		PvPWinPopup win = go.GetComponent<PvPWinPopup>();

		win.SetWinInfo(plog);
	}

	public void SetWinInfo(PvP.PvPBattleLog pvplog)
	{
		log = pvplog;

		int time = log.battleUserInfo.myBattleTime;
		myInfo.SetInfo(time, log.battleUserInfo.myBattleSlot,
					   GameManager.NickName, GameManager.SocialType, GameManager.SocialIDX, UserData.Instance.profileType, UserData.Instance.profileID);
		enemyInfo.SetInfo(log.battleUserInfo.otherBattleTime, log.battleUserInfo.otherBattleSlot,
						  log.battleResult.userName, log.battleResult.socialType, log.battleResult.socialIDX, 
						  log.battleResult.profileType, log.battleResult.pictureID);
		// The time in seconds is shown as minutes.seconds with two digits each, so 125 becomes
		// "02.05".
		battleTime.text = string.Format("{0:d2}.{1:d2}", time / 60, time % 60);
		// Skipped when this label is not assigned on the loaded prefab.
		if (getPvpPoint != null)
		{
			getPvpPoint.text = log.battleUserInfo.getPoint;
		}
		getExp.text = SingletonMonoBehaviour<SocketIOManager>.Instance.totalPvpExp;

        // With no point change, the label shows the current total directly, without a counting
        // animation.
        if (log.battleUserInfo.getPoint == 0)
        {
        	totalPvpPoint.label.text = PvP.Instance.pvpPoint;
		}
		else
        {
            uint endpoint = PvP.Instance.pvpPoint;
            // The count starts from the total before this battle. For example, a final 1200 with a
            // gain of 30 starts at 1170 and counts up in green, and a loss of 20 starts at 1220
            // and counts down in red.
            int startPoint = (int) endpoint + log.battleUserInfo.getPoint * -1;
            

            if(log.battleUserInfo.getPoint < 0)
                totalPvpPoint.StartCount(startPoint, (int) endpoint, 2, 2, Color.red);
            else
                totalPvpPoint.StartCount(startPoint, (int) endpoint, 2, 2, Color.green);
		}      

        closeTouch.SetActive(false);
        touchOn = false;
        // Until OnTouch runs after touchWaitTime seconds, Back returns early and the close area
        // stays hidden.
        Invoke("OnTouch", touchWaitTime);
        Open();
	}

    private void OnTouch()
    {
        touchOn = true;
        closeTouch.SetActive(true);
    }

	public override void Back()
	{
        if (touchOn == false)
            return;

		base.Back();
        // After the popup closes, control passes to the battle UI's continue handler.
        SingletonMonoBehaviour<BattleUI>.Instance.pvpResult.OnContinueBtn();
	}

	public void ShowMyLog()
	{
		PvPBattleLogPopup.Create(GameManager.NickName, log.myFishBattleLog);
	}

	public void ShowOtherLog()
	{
		PvPBattleLogPopup.Create(log.battleResult.userName, log.otherFishBattleLog);
	}
}
