/*
 * Shows the PvP result screen. SetResult records whether a fish was caught and fills three result
 * slots from the enemy fish list. OpenResult then shows the top info and result animation,
 * requests the final result once the battle has ended, and at the end of that frame shows the fish
 * line and body if a fish was caught. OnContinueBtn puts the top info back, then either returns to
 * the lobby or lets BattleUI continue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PvPResult : MonoBehaviour
{
    public UIPlayTween whiteOutPlayer;
    public Animation resultAni;
    public AssetLoadInfoList winPopup;

    private bool bCatchFish;
    
    public void OpenResult()
    {
        // Moves the top info to layer 9 for the result. OnContinueBtn puts it back on layer 5.
        NGUITools.SetLayer(SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject, 9);

        SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(true); 
        SingletonMonoBehaviour<BattleUI>.Instance.resultBack.SetActive(true);

        whiteOutPlayer.Play(true);
        resultAni.Play("RESULTPVP_ON");

        gameObject.SetActive(true);

        OpenFinalResult();
        StartCoroutine(SetFishLine());
    }
    
    IEnumerator SetFishLine()
    {
        // Waiting for the end of the frame lets SetResult set bCatchFish before it is read.
        yield return new WaitForEndOfFrame();

        if(!bCatchFish)
            yield break;

        // The line is shown only for fish that are not prizes.
        if(!SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Prize)
            SingletonMonoBehaviour<FishLineRenderer>.Instance.vectorLine.vectorObject.SetActive(true);

        SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.fishBody.SetActive(true);
    }

    public PvPFishListItem[] resultFishs;
    
    public void OpenFinalResult()
    {
        if (SingletonMonoBehaviour<SocketIOManager>.Instance.endBattle)
        {
            SingletonMonoBehaviour<NetworkManager>.Instance.InitQueue();
            // Both requests are queued and sent together by SendQueue. The result reply goes to
            // OnPvPResult, and the quest reply goes to DailyQuestDone with the PvP quest ID in its
            // header.
            SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
                GameManager.GameIP, 9100, 9108,
                OnPvPResult, null, true, false);
            
            var header = new Dictionary<String, object>
            {
                {"questID", (int)QuestType.PVP}
            };
            SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(
                GameManager.GameIP, 11005, 1503, Singleton<Quest>.Instance.DailyQuestDone, header);
            SingletonMonoBehaviour<NetworkManager>.Instance.SendQueue();
        }
    }
    
    void OnPvPResult(string json, int ret)
    {
        if (ret == 1)
        {
            var pvpBattleLog = MUtil.Deserialize<PvP.PvPBattleLog>(json);

            // The points won are added to the local PvP total before the win popup opens.
            Singleton<PvP>.Instance.pvpPoint += (uint) pvpBattleLog.battleUserInfo.getPoint;

            PvPWinPopup.Create(pvpBattleLog);
        }
        else if (2 == ret)
        {
            // A result of 2 means the server has no battle log, and a popup reports this.
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, "not exist battlelog", PopupType.OK, SortID.GOLD);
        }
    }

    public void SetResult(bool catchFish, int lastslot = 0)
    {
        bCatchFish = catchFish;
        List<PvPFish.FishState> fishList = SingletonMonoBehaviour<SocketIOManager>.Instance.enemyFishs;
        // Slots 0 to 2 each get the enemy fish with the same slot number. Because lastslot
        // defaults to 0, a catch passed without it marks slot 0.
        for (int i = 0; i < 3; i++)
        {
            PvPFish.FishState fish = fishList.Find(t => t.slotNum == i);

            resultFishs[i].SetFish(fish);
            if (catchFish && lastslot == fish.slotNum)
            {
                resultFishs[i].SetGettingEffect();
            }
        }
    }
    
    public void OnContinueBtn()
    {
        NGUITools.SetLayer(SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject, 5);
        SingletonMonoBehaviour<TopUserInfo>.Instance.thisPanel.Refresh();
        SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(false);

        // Once the battle has ended, the result screen closes and the scene returns to the lobby.
        // Otherwise BattleUI carries on.
        if (SingletonMonoBehaviour<SocketIOManager>.Instance.endBattle)
        {
            SingletonMonoBehaviour<FishingResult>.Instance.SetResultEnable(false);
            SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.EndBattle();
            SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_LOBBY, true);
        }
        else
        {
            SingletonMonoBehaviour<BattleUI>.Instance.SetResultOK();
        }
    }
}
