/*
 * PvP battle log row. Both methods set the label from the fish name, weight and battle time, and
 * differ only in the dot color: green for a catch, red for a failure.
 */
using UnityEngine;
using static PvP;

public class LogListItem : MonoBehaviour
{
    public FixedUILabel logLb;
    public UISprite dotSpr;

    public void CatchLog(PvPBattleLog.FishBattleLog log) {
        logLb.SetText(GameManager.Instance.GetFishDataByID(log.fishID).FishName, log.fishWeight, log.battleTime);
        dotSpr.color = Color.green;
    }

    public void FailLog(PvPBattleLog.FishBattleLog log) {
        logLb.SetText(GameManager.Instance.GetFishDataByID(log.fishID).FishName, log.fishWeight, log.battleTime);
        dotSpr.color = Color.red;
    }
}
