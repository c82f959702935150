/*
 * Fills five reward rows from one reward list and opens. Row i gets step i+1 and is flagged when i
 * is at or past reward_step, so rewardInfo needs at least five entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardDetailPopup : PopupUI
{
    public UILabel lbTitle;
    public UILabel lbHelp;

    public List<CollectRewardInfo> rewardInfo;

    uint _questID;
    uint _rewardStep;

    public override void Back()
    {
        base.Back();
    }

    public void Init(List<CollectRewardData> rewardDataList, byte reward_step)
    {
        for (int i = 0; i < 5; i++)
        {
            rewardInfo[i].Init(rewardDataList, (byte)(i + 1), i >= reward_step);
        }

        Open();
    }
}
