/*
 * Keeps the player's PvP status, taken from server responses: points, tank weight, whether a PvP
 * tank is set, and the latest ranking list. OnPvPInfo and OnPvpRankInfo each take a JSON body and
 * a result code, and they change state only for the codes they check. Any other code leaves the
 * earlier values in place. The nested serializable types mirror the ranking and battle-log JSON so
 * that JsonUtility can fill them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvP : Singleton<PvP>
{
    public uint pvpPoint { get; set; }
    public float pvpTankWeight { get; set; }
    public PvPRankInfo rankinfo { get; private set; }

    public bool SetPvPTank { get; set; }

    public void OnPvPInfo(string json, int ret)
    {
        // Code 1 refreshes both the point and the tank weight and marks the tank as set.
        if (ret == 1) //pvp posible
        {
            var dic = MUtil.GetDictionaryByJson(json);
            pvpPoint = MUtil.SafeGetValue<uint>(dic, "pvp_point");
            pvpTankWeight = MUtil.SafeGetValue<float>(dic, "pvp_fish_tank_we");

            SetPvPTank = true;
        }
        else if (ret == 2) //impossible is setting
        {
            // Code 2 updates only the point, so pvpTankWeight keeps whatever value it held before.
            var dic = MUtil.GetDictionaryByJson(json);
            pvpPoint = MUtil.SafeGetValue<uint>(dic, "pvp_point");

            SetPvPTank = false;
        }
    }

    public void OnPvpRankInfo(string json, int ret)
    {
        if (ret == 1)
        {
            // JsonUtility maps JSON keys onto the public field names, so the keys must be
            // myRanking and rank_list. Because rankinfo is a struct, the whole value is replaced
            // at once.
            rankinfo = UnityEngine.JsonUtility.FromJson<PvPRankInfo>(json);
        }
    }

    [Serializable]
    public struct PvPRankInfo
    {
        public uint myRanking;
        public List<PvPRanking> rank_list;

        /// <summary>
        /// Returns false both when the list is absent and when it is empty.
        /// </summary>
        public bool ExistRank { get { return rank_list != null && rank_list.Count > 0; } }

        /// <summary>
        /// Returns 0 instead of throwing when rank_list was never filled.
        /// </summary>
        public int Count
        {
            get
            {
                if (rank_list == null)
                    return 0;

                return rank_list.Count;
            }
        }

        /// <summary>
        /// Has no null or range check, so callers keep idx below Count.
        /// </summary>
        public PvPRanking this[int idx] { get { return rank_list[idx]; } }
    }

    /// <summary>
    /// A serializable shape whose field names must match the battle-log JSON keys for
    /// deserialization.
    /// </summary>
    [Serializable]
    public class PvPBattleLog
    {
        public BattleResult battleResult;
        public BattleUserInfo battleUserInfo;
        public List<FishBattleLog> otherFishBattleLog;
        public List<FishBattleLog> myFishBattleLog;

        [Serializable]
        public class BattleResult
        {
            public string userName;
            public string socialID;
            public string socialIDX;
            public byte socialType;
            public byte profileType;
            public int pictureID;
        }

        [Serializable]
        public class BattleUserInfo
        {
            public byte winFlag;
            public byte myBattleSlot;
            public byte otherBattleSlot;
            public int getPoint;
            public int myBattleTime;
            public int otherBattleTime;
        }

        [Serializable]
        public class FishBattleLog
        {
            public byte slotNum;
            public uint fishID;
            public int fishHP;
            public float fishWeight;
            public int currentDamage;
            public int battleResult;
            public int battleTime;
        }
    }
}
