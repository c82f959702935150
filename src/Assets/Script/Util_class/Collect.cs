/*
 * Holds the player's fish book and collection quest progress as loaded from server JSON, and
 * answers completion and reward questions from them. A fish book entry is keyed by fish ID plus
 * appear ID: 0 and 1 are the normal and rare forms of a non-wild fish, and 2 is the wild form,
 * matching APPEAR_TYPE. Catches are merged through AddFishbook, which keeps the best values per
 * entry. Collection quests read fish book star ratings, and a quest step can be claimed only when
 * every listed fish has a better star than the current step.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class Collect : Singleton<Collect> 
{
    public enum APPEAR_TYPE { NORMAL = 0, RARE = 1, WILD = 2 }
    public static string unknownName = "???";
    public static string[] stampName = new string[]{ "bad_rare", "bad_wild" };
    
    [System.Serializable]
    public class FishbookInfo
    {
        public uint fishID;
        public byte appearID;
        public float bestWeight;
        public byte bestStar;
        /// <summary>
        /// The code treats 1 as a reward waiting to be claimed (CanReward, Reward), and merging
        /// keeps 1 if either side has it.
        /// </summary>
        public byte getReward; //보상 획득여부 0획득 1미획득

        public FishbookInfo()
        {
            fishID = 0;
            appearID = 0;
            bestWeight = 0;
            bestStar = 0;
            getReward = 0;
        }
    }

    [System.Serializable]
    public class FishbookList
    {
        public List<FishbookInfo> fishbookData;

        public FishbookList()
        {
        }

        /// <summary>
        /// Returns 0 for a new entry, 1 when the new catch beats the stored best, and -1 otherwise.
        /// wei receives the weight to show, converted by Fish.GetWeight or Fish.GetFeet depending
        /// on ConfigUI.FeetOn. The comparison uses the converted values, so catches that are equal
        /// after conversion count as no record. Star, raw weight and reward flag are each merged by
        /// maximum whatever the outcome.
        /// </summary>
        public int AddFishBook(FishbookInfo info, ref int wei)
        {
            FishbookInfo temp = GetFishbook(info.fishID, info.appearID);
            if (temp == null)
            {
                fishbookData.Add(info);
                wei = (!ConfigUI.FeetOn) ? Fish.GetWeight(info.bestWeight) : Fish.GetFeet(info.bestWeight);
                return 0;
            }
            
            int before = (!ConfigUI.FeetOn) ? Fish.GetWeight(temp.bestWeight) : Fish.GetFeet(temp.bestWeight);
            int now = (!ConfigUI.FeetOn) ? Fish.GetWeight(info.bestWeight) : Fish.GetFeet(info.bestWeight);

            temp.bestStar = (byte)Mathf.Max(temp.bestStar, info.bestStar);
            temp.bestWeight = Mathf.Max(temp.bestWeight, info.bestWeight);
            temp.getReward = (byte)Mathf.Max(temp.getReward, info.getReward);
            if (before >= now)
            {
                wei = before;
                return -1;
            }
            else
            {
                wei = now;
                return 1;
            }
        }

        public bool Exist(uint fid)
        {
            if (fishbookData == null || fishbookData.Count == 0)
                return false;
            // Matches any appear ID of the fish.
            return fishbookData.Find(t => t.fishID == fid) != null;
        }

        public FishbookInfo GetFishbook(uint fish_id, uint appear_id)
        {
            if (fishbookData == null || fishbookData.Count == 0)
                return null;
            return fishbookData.Find(t => t.fishID == fish_id && t.appearID == appear_id);
        }

        public bool CanReward(uint fid)
        {
            if (fishbookData == null || fishbookData.Count == 0)
                return false;
            // True if any form of the fish has a reward waiting.
            return fishbookData.Find(t => t.fishID == fid && t.getReward == 1) != null;
        }

        public bool Reward
        {
            get
            {
                if (fishbookData == null || fishbookData.Count == 0)
                    return false;
                return fishbookData.Find(t => t.getReward == 1) != null;
            }
        }
    }

    [System.Serializable]
    public class CollectInfo
    {
        public uint questID;
        public byte rewardStep;
    }

    [System.Serializable]
    public class CollectList
    {
        public List<CollectInfo> collectData;

        public CollectList()
        {
        }

        /// <summary>
        /// Inserts a new record, or overwrites the step of the existing one with the given value.
        /// </summary>
        public void AddCollectInfo(uint quest_id, byte reward_step)
        {
            CollectInfo temp = GetCollectInfo(quest_id);
            if (temp == null)
            {
                CollectInfo info = new CollectInfo();
                info.questID = quest_id;
                info.rewardStep = reward_step;
                collectData.Add(info);
            }
            else
                temp.rewardStep = reward_step;
        }

        public CollectInfo GetCollectInfo(uint quest_id)
        {
            if (collectData == null || collectData.Count == 0)
                return null;
            return collectData.Find(t => t.questID == quest_id);
        }

        public bool CanReward(uint quest_id)
        {
            CollectInfo temp = GetCollectInfo(quest_id);
            // A quest with no record counts as step 0, and step 5 is treated as fully claimed.
            byte step = (temp == null) ? (byte)0 : temp.rewardStep;
            if (step == 5)
                return false;
            
            CollectQuestData qdata = SingletonMonoBehaviour<GameManager>.Instance.GetCollectQuestData(quest_id);
            // Each quest lists up to three fish, and CheckFishbookStar passes any slot whose fish
            // ID is 0.
            bool check1 = CheckFishbookStar(qdata.fish1ID, qdata.fish1AppearID, step);
            bool check2 = CheckFishbookStar(qdata.fish2ID, qdata.fish2AppearID, step);
            bool check3 = CheckFishbookStar(qdata.fish3ID, qdata.fish3AppearID, step);
            return (check1 && check2 && check3);
        }

        private bool CheckFishbookStar(uint fish_id, byte appear_id, byte reward_step)
        {
            if (fish_id == 0) return true;

            FishbookInfo info = Singleton<Collect>.Instance.fishbooklist.GetFishbook(fish_id, appear_id);
            if (info == null)
                return false;
            // The star must exceed the step: at step 2, a best star of 3 passes and 2 fails.
            if (info.bestStar <= reward_step)
                return false;
            return true;
        }
    }

    public FishbookList fishbooklist;
    public CollectList collectlist;

    public bool NewCollect { set; get; }

    /// <summary>
    /// Replaces the whole fish book only when ret is 1; any other result keeps the previous list.
    /// </summary>
    public void SetFishBookList(string json, int ret)
    {
        if (ret == 1)
        {
            fishbooklist = JsonUtility.FromJson<FishbookList>(json);
            // Raised when any entry has a reward waiting after the list loads.
            NewCollect = fishbooklist.Reward;
        }
            
    }

    /// <summary>
    /// Adapter for uint weights. The result is cast to byte, so -1 becomes 255 while 0 and 1 are
    /// kept.
    /// </summary>
    public byte AddFishbook(FishbookInfo fish_info, ref uint fish_weight)
    {
        int w = (int)fish_weight;
        int r = AddFishbook(fish_info, ref w);
        fish_weight = (uint)w;
        return (byte)r;
    }

    public int AddFishbook(FishbookInfo fish_info, ref int fish_weight)
    {
        return fishbooklist.AddFishBook(fish_info, ref fish_weight);
    }

    /// <summary>
    /// Counts the fish book slots for a sub-area, bosses excluded: one for a wild fish and two for
    /// any other (normal and rare). Three normal fish and one wild fish give 3 x 2 + 1 = 7.
    /// </summary>
    public int GetTotalFishbookOnArea(uint subarea_id)
    {
        List<ServerFishData> sdata = SingletonMonoBehaviour<GameManager>.Instance.GetSubAreaFishsWithoutBoss(subarea_id);        
        int total = 0;
        for (int i = 0; i < sdata.Count; i++)
        {
            if (sdata[i].isWild)
                total += 1;
            else
                total += 2;
        }
        return total;
    }
    
    /// <summary>
    /// Counts filled slots by the same rule as GetTotalFishbookOnArea, so the two together give
    /// progress such as 5 of 7.
    /// </summary>
    public int GetCountFishbookOnArea(uint subarea_id)
    {
        List<ServerFishData> sdata = SingletonMonoBehaviour<GameManager>.Instance.GetSubAreaFishsWithoutBoss(subarea_id);
        FishbookInfo fbinfo = null;
        FishbookInfo fbinfo2 = null;
        int count = 0;
        for(int i = 0; i < sdata.Count; i++)
        {
            if(sdata[i].isWild)
            {
                fbinfo = fishbooklist.GetFishbook(sdata[i].fishID, 2u);
                count += (fbinfo == null) ? 0 : 1;
                fbinfo = null;
            }
            else
            {
                fbinfo = fishbooklist.GetFishbook(sdata[i].fishID, 0u);
                fbinfo2 = fishbooklist.GetFishbook(sdata[i].fishID, 1u);
                count += (fbinfo == null) ? 0 : 1;
                count += (fbinfo2 == null) ? 0 : 1;                
                fbinfo = null;
                fbinfo2 = null;
            }
        }
        return count;
    }
        
    /// <summary>
    /// True only when every fish in the area has all its slots filled. The loop stops at the first
    /// gap, and an area with no fish returns false because completed starts false.
    /// </summary>
    public bool CompleteFishbookOnArea(uint area_id)
    {
        List<ServerFishData> sdata = SingletonMonoBehaviour<GameManager>.Instance.GetAreaFishs(area_id);
        FishbookInfo fbinfo = null;
        FishbookInfo fbinfo2 = null;
        bool completed = false;
        for(int i = 0; i < sdata.Count; i++)
        {
            if(sdata[i].isWild)
            {
                fbinfo = fishbooklist.GetFishbook(sdata[i].fishID, 2u);
                completed = (fbinfo != null);
                fbinfo = null;
            }
            else
            {
                fbinfo = fishbooklist.GetFishbook(sdata[i].fishID, 0u);
                fbinfo2 = fishbooklist.GetFishbook(sdata[i].fishID, 1u);
                completed = (fbinfo != null && fbinfo2 != null);                
                fbinfo = null;
                fbinfo2 = null;
            }
            
            if (!completed) break;
        }
        return completed;
    }

    public void SetCollectList(string json, int ret)
    {
        // As with SetFishBookList, a ret other than 1 keeps the previous list.
        if (ret == 1)
            collectlist = JsonUtility.FromJson<CollectList>(json);
    }

    public void ReceivedReward(uint quest_id, byte reward_step)
    {
        collectlist.AddCollectInfo(quest_id, reward_step);
    }
}
