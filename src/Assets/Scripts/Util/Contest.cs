/*
 * Keeps the current tournament list, the finished tournament list and the reward table. Each is
 * parsed by JsonUtility from a server reply handed to one of the Set callbacks along with its
 * result code, and the structs are Serializable so JsonUtility can fill them. Lookups then search
 * these lists by tournament index, rank or event type.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using System;

public sealed class Contest : Singleton<Contest>
{

    public TournamentList currentList { get; private set; }
    public TournamentList resultList { get; private set; }
    public TournamentRewardList rewardList { get; private set; }

    [Serializable]
    public struct TournamentInfo
    {
        public int tIndex;
        public long stTime;
        public long endTime;
        public uint fishID;

        public byte tType;
        public uint tArea;
        public byte eventType;

        public float topScore;
        public float myScore;

        public string topUser;
        public string topSocialIDX;
        public byte topSocialType;
        public byte topProfileType;
        public int topPictureID;

        public int myRank;

        /// <summary>
        /// Looks the fish up in GameManager on every read.
        /// </summary>
        public bool wild
        {
            get
            {
                ServerFishData fdata = GameManager.Instance.GetFishDataByID(fishID);
                return fdata.isWild;
            }
        }
    }

    [Serializable]
    public struct TournamentList
    {
        public byte letterAlarm;
        public List<TournamentInfo> list;
        public TournamentInfo this[int idx] => list[idx];
        /// <summary>
        /// A default struct has a null list, so Count reports 0 rather than throwing.
        /// </summary>
        public int Count => list == null ? 0 : list.Count;
    }

    [Serializable]
    public struct TournamentRankList
    {
        public int myRank;
        public float myScore;
        public List<TournamentRank> list;
    }

    [Serializable]
    public struct TournamentRank
    {
        public string userName;
        public int userLV;
        public string socialIDX;
        public byte socialType;
        public string countryCode;
        public float score;
        public byte licenseID;
        public byte profileType;
        public int pictureID; 
    }

    [Serializable]
    public struct TournamentReward
    {
        public int stRank;
        public int endRank;
        public byte sortID;
        public uint amount;
        public byte eventType;
    }

    [Serializable]
    public struct TournamentRewardList
    {
        public List<TournamentReward> reward_list;
    }

    static Comparison<TournamentInfo> SortStartTime = (a, b) =>
    {
        if (a.stTime < b.stTime)
            return -1;
        else
            return 1;
    };

    public void SetContestList(string json, int ret)
    {
        // Result codes 1 and 2 both replace the list; any other code keeps the previous one.
        if (ret == 1 || ret == 2)
        {
            currentList = JsonUtility.FromJson<TournamentList>(json);

            if (currentList.Count > 0)
                currentList.list.Sort(SortStartTime);
        }
    }
    public void SetResultList(string json, int ret)
    {
        if (ret == 1 || ret == 2)
        {
            resultList = JsonUtility.FromJson<TournamentList>(json);
        }
    }
    public void SetRewardList(string json, int ret)
    {
        // Only code 1 replaces the reward table.
        if (ret == 1)
        {
            rewardList = JsonUtility.FromJson<TournamentRewardList>(json);
        }
    }


    public TournamentInfo GetTournamentInfo(int idx)
    {
        // Reads currentList.list directly, so SetContestList must have filled it before the first
        // call.
        int index = currentList.list.FindIndex((t) => t.tIndex == idx);
        // When the index is not current, the finished list is searched; if neither has it, Find
        // returns a default TournamentInfo with zero and null fields.
        if (index < 0)
        {
            //기간만료 대회는 정보가 다르니까...
            return resultList.list.Find((t) => t.tIndex == idx);
        }
        else
            return currentList.list[index];
    }

    public TournamentReward GetReward(int rank)
    {
        // Ranks match inclusively, so a row with stRank 4 and endRank 10 matches ranks 4 through
        // 10 and the first matching row wins. With no match, a default reward with zero fields
        // comes back.
        return rewardList.reward_list.Find((t) => t.stRank == rank || t.endRank == rank || (t.stRank < rank && t.endRank > rank));
    }

    public List<TournamentReward> GetRewardByType(byte etype)
    {
        // Returns every reward row of that event type, possibly an empty list.
        return rewardList.reward_list.FindAll((t) => t.eventType == etype);
    }
}
