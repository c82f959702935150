/*
 * Serializable struct of guild state. It holds timers, counters, buff levels, upgrade cost entries
 * and attendance rewards.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

[Serializable]
public struct GuildInfo
{
    public uint guildCoin;
    public long nextTime;
    public byte waitCount;
    public int inviteCount;
    public long blackTime;
    public string myGuild;
    public string greeting;
    public string sendMSGTime;
    public byte guildUpgradeCount;
    public byte guildSpotCount;
    public uint buff3Lv;
    public long buff3EndTime;
    public long buff3WaitTime;
    public uint buff4Lv;
    public long buff4EndTime;
    public long buff4WaitTime;
    public long guildUpgradeCountResetTime;
    public List<GuildUpgradeCost> upgrade_cost;
    public List<GuildAttReward> guild_att_reward_list;

    /// <summary>
    /// Each of these four properties searches upgrade_cost by sortID: the first two use 1 and 2,
    /// and the last two use the same 1 and 2. All of them need upgrade_cost to be set, since
    /// calling Find on a null list throws.
    /// </summary>
    public GuildUpgradeCost NormalUpgradeInfo
    {
        get
        {
            return upgrade_cost.Find(t => t.sortID == 1);
        }
    }

    public GuildUpgradeCost LuxuryUpgradeInfo
    {
        get
        {
            return upgrade_cost.Find(t => t.sortID == 2);
        }
    }

    public GuildUpgradeCost GoldToGuildCoinInfo
    {
        get
        {
            return upgrade_cost.Find(t => t.sortID == 1);
        }
    }

    public GuildUpgradeCost JewelToGuildCointInfo
    {
        get
        {
            return upgrade_cost.Find(t => t.sortID == 2);
        }
    }    
}
