/*
 * Shows one boss-battle entry in a list and sends the player's actions on it to the server.
 * SetBoss must run first, because it stores the BossBattleInfo whose bossIDX and areaID every
 * button handler reads. When isResult is set, a timer counts to the reward end time and reports to
 * BossUI. Otherwise a timer counts to the battle end and either an HP percentage or an in-battle
 * label is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossListItem : ListItem
{
    public UISprite fishIcon = null;
    public UILabel fishname = null;
    public UILabel findername = null;
    public FixedUILabel remainhp = null;
    public UISprite remainTimerIcon = null;
    public MTimer remainTimer = null;
    public UILabel licenseLb = null;
    public UILabel rewardAmountLb = null;
    /// <summary>
    /// Set before SetBoss. True shows the reward amount and reward end timer; false shows the
    /// battle end timer and HP.
    /// </summary>
    public bool isResult = false;
    
    private BossBattleInfo _boss = null;
    
    public void SetBoss(BossBattleInfo boss)
    {
        _boss = boss;
        
        ServerFishData fdata = GameManager.Instance.GetFishDataByID(boss.fishID);
        
        fishIcon.spriteName = ServerFishData.GetFishIconSpritename(boss.fishID);
        fishname.text = fdata.FishName;
        findername.text = boss.userName;
        // The license label shows the fish ID modulo 100, e.g. fishID 1203 gives 3.
        licenseLb.text = (fdata.fishID % 100).ToString();
        
        if (isResult)
        {
            rewardAmountLb.text = boss.amount.ToString();
            remainTimer.StartTimer(boss.rewardENDTime, OnRewardEnd, Timer_Display_Type.HOUR_MIN_SEC);
        }
        else
        {
            Color c = GameObjectUtil.CreateColor(0xff, 0x7d, 0x56);
            // Registers a second format and callback for when the remaining time falls under 60 ×
            // 30 = 1800. OnRemainTimeLess gives the icon the same color used in that format.
            remainTimer.SetRemainFormat(60 * 30, "[" + MUtil.ColorToHex(c) + "]" + MTimer.threeFormat, OnRemainTimeLess);
            
            c = GameObjectUtil.CreateColor(0x87, 0xc8, 0xff);
            remainTimerIcon.color = c;
            remainTimer.StartTimer(boss.battleEndTime, OnBossAppearEnd, Timer_Display_Type.HOUR_MIN_SEC, "[" + MUtil.ColorToHex(c) + "]" + MTimer.threeFormat);
            
            if (boss.battleEnd == 1)
            {
                // The percentage is truncated and then raised to at least 1, e.g. 3 of 500 HP
                // gives 0.6, then 0, then 1, so the label never reads 0.
                uint p = (uint)Mathf.Max((uint)((boss.fishHP * 1f / boss.fishHPMax) * 100), 1);
                remainhp.text = p;
            }
            else if (boss.battleUserEnd > UtcTime.NowMillis)
            {
                remainhp.uiLabel.text = Localization.Get("ingbattle");
            }
            else
            {
                uint p = (uint)Mathf.Max((uint)((boss.fishHP * 1f / boss.fishHPMax) * 100), 1);
                remainhp.text = p;
            }
        }
    }

    void OnRewardEnd()
    {
        BossUI.Instance.OnEndRefreshBtn();
    }
    
    void OnRemainTimeLess()
    {
        remainTimerIcon.color = GameObjectUtil.CreateColor(0xff, 0x7d, 0x56);
    }

    void OnBossAppearEnd()
    {
        BossUI.Instance.OnAppearRefreshBtn();
    }
    
    public void OnGoBattleBtn()
    {
        StageManager.Instance.currentStageNumber = _boss.areaID;

        Dictionary<string, object> param = new Dictionary<string, object>() { { "bossIDX", _boss.bossIDX } };

        NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 9200, 9229, OnBossBattle, param, true, true, PopupType.YES_NO);
    }

    void OnBossBattle(string json, int ret)
    {
        // Only on code 1 are the mode, battle JSON and boss info set, and this happens before the
        // scene load that follows.
        if (ret == 1)
        {
            GameManager.gameMode = GameMode.BOSS;

            Battle.bossJson = json;

            StageManager.Instance.currentBossInfo = _boss;
            
            UIManager.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_BATTLE, true);
        }
    }

    public void OnResultBtn()
    {
        Dictionary<string, object> param = new Dictionary<string, object>() { { "bossIDX", _boss.bossIDX } };

        NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 9200, 9235, OnResult, param, true, true, PopupType.OK);
    }

    void OnResult(string json, int ret)
    {
        BossResultPopup.Create(_boss, json);
    }

    public void OnRewardGetBtn()
    {
        Dictionary<string, object> param = new Dictionary<string, object>() { { "bossIDX", _boss.bossIDX } };
        
        NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 9200, 9228, OnReward, param, true, true, PopupType.YES_NO);
    }

    void OnReward(string json, int ret)
    {
        if (ret == 1)
        {
            Dictionary<string, object> resultDic = MUtil.GetDictionaryByJson(json);

            // The boss is removed from BossUI's ended list before the refresh, so the refreshed
            // list no longer holds it. The guild coin total is then taken from sum_amount.
            BossUI.endBossList.Remove(_boss.bossIDX);
            
            BossUI.Instance.OnEndRefreshBtn();

            UserData.Instance.GuildCoin = MUtil.SafeGetValue<uint>(resultDic, "sum_amount");
        }
        else if (ret == 2)
        {
            ToastManager.Instance.SetToast(Localization.Get("noreward"));
        }
    }
}
