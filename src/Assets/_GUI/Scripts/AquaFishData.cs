/*
 * Serializable types for the player's aquarium as parsed by JsonUtility: FishTankData per tank,
 * AquaFishData per fish, and ServerAquariumInfo holding both lists. AquaFishData keeps pre-growth
 * weight, price and star apart from the grown values. Its Star, Weight, Price, PriceType and Big
 * properties switch to the grown values only when growState is 2. Feeding and FeedDone compare
 * growEndTime with UtcTime.NowMillis, so their answers change over time without any field
 * changing. ServerAquariumInfo answers per-tank questions by filtering fishData on fishtankAreaID.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class FishTankData
{
    public int fishtankAreaID;
    public byte fishtankLV;
}

[System.Serializable]
public class AquaFishData
{
    public long fishtankIDX;
    public int fishtankAreaID;
    public uint fishID;

    public byte growState;
    public long growEndTime;

    public byte getBonus;
    public long bonus1Time;
    public int bonus1SortID;
    public uint bonus1Amount;

    public long bonus2Time;
    public int bonus2SortID;
    public uint bonus2Amount;

    /// <summary>
    /// Private fields marked SerializeField are still filled by JsonUtility. They are exposed
    /// read-only through the pre and after properties below.
    /// </summary>
    [SerializeField]
    private byte appearID;
    [SerializeField]
    private float fishWeight;
    [SerializeField]
    private uint fishPrice;
    [SerializeField]
    private byte fishStar;

    [SerializeField]
    private byte lockState;

    [SerializeField]
    private float growWeight;

    [SerializeField]
    private int getSortID;
    [SerializeField]
    private uint getAmount;
    [SerializeField]
    private byte growStar;

    public float preWeight
    {
        get { return fishWeight; }
    }

    public uint prePrice
    {
        get { return fishPrice; }
    }

    public byte preStar
    {
        get { return fishStar; }
    }

    public float afterWeight
    {
        get { return growWeight; }
    }

    public SortID afterPriceType
    {
        get { return (SortID)getSortID; }
    }

    public uint afterPrice
    {
        get { return getAmount; }
    }

    public byte afterStar
    {
        get { return growStar; }
    }

    public bool Lock
    {
        get { return lockState == 1; }
        // Stores 1 for true and 0 for false. The getter treats only 1 as locked, so any other
        // stored value reads as unlocked.
        set { lockState = (byte)(value == false ? 0 : 1); }
    }

    public bool CanUse
    {
        // Fish that are done growing or never fed count as usable; only feeding or locked fish are
        // excluded.
        get { return (!Feeding) && (!Lock); }
    }

    public bool Rare
    {
        // appearID 1 means rare and 2 means wild; any other value is neither.
        get { return appearID == 1; }
    }

    public bool Wild
    {
        get { return appearID == 2; }
    }

    /// <summary>
    /// myFish's status : growing
    /// </summary>
    public bool Feeding
    {
        // With growState 1, this is true while growEndTime is in the future. FeedDone turns true
        // once the time has passed. At exactly growEndTime both are false.
        get { return growState == 1 && growEndTime > UtcTime.NowMillis; }
    }

    /// <summary>
    /// myFish's status : finished feeding
    /// </summary>
    public bool FeedDone
    {
        get { return (growState == 2 || (growState == 1 && growEndTime < UtcTime.NowMillis)); }   // NOT CONSIDER the condition : 'growEndTime < NowMillis && growState == 3'
    }

    /// <summary>
    /// myFish's status : big /w special effect
    /// </summary>
    public bool Big
    {
        get
        {
            // Only growState 2 selects grown values. A fish still at state 1 whose end time has
            // passed reports pre-growth stars, although FeedDone is already true for it.
            if (growState == 2)
            {
                return growStar == 5;
            }
            else
            {
                return fishStar == 5;
            }
        }
    }

    public byte Star
    {
        get
        {
            if (growState == 2)
            {
                return growStar;
            }
            else
            {
                return fishStar;
            }
        }
    }

    public float Weight
    {
        get
        {
            if (growState == 2)
            {
                return growWeight;
            }
            else
            {
                return fishWeight;
            }
        }
    }

    public uint Price
    {
        get
        {
            if (growState == 2)
            {
                return getAmount;
            }
            else
            {
                return fishPrice;
            }
        }
    }

    public SortID PriceType
    {
        get
        {
            if (growState == 2)
            {
                return (SortID)getSortID;
            }
            else
            {
                // Until growth is complete the price is always gold, whatever getSortID holds.
                return SortID.GOLD;
            }
        }
    }

    public byte AppearID
    {
        get
        {
            return appearID;
        }
    }
}

[System.Serializable]
public class ServerAquariumInfo
{
    public List<FishTankData> fishtankData;
    public List<AquaFishData> fishData;

    /// <summary>
    /// Lights when any fish is feeding with getBonus 0 and bonus1Time already passed, or has
    /// finished feeding with getBonus below 2. Example: a finished fish with getBonus 1 turns it
    /// on.
    /// </summary>
    public bool Reddot
    {
        get
        {
            if (fishData == null || fishData.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < fishData.Count; ++i)
            {
                if (fishData[i].Feeding)
                {
                    if (fishData[i].getBonus == 0 && fishData[i].bonus1Time < UtcTime.NowMillis)
                    {
                        return true;
                    }
                }
                else if (fishData[i].FeedDone && fishData[i].getBonus < 2)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public void SetTankLv(int areanum, byte lv)
    {
        // Expects a tank with this area ID in fishtankData, since GetTankData yields null when
        // none matches.
        GetTankData(areanum).fishtankLV = lv;
    }

    public byte TankLv(int areanum)
    {
        return GetTankData(areanum).fishtankLV;
    }

    public bool IsFull(int areanum)
    {
        // A tank counts as full at level 5.
        return TankLv(areanum) == 5;
    }

    /// <summary>
    /// Returns null rather than an empty list when there is no fish data. Otherwise it returns up
    /// to count usable fish in list order, and fewer if not enough are usable.
    /// </summary>
    public List<AquaFishData> GetRankFish(int count)
    {
        if (fishData == null || fishData.Count == 0)
        {
            return null;
        }

        List<AquaFishData> result = new List<AquaFishData>(count);

        for (int i = 0; i < fishData.Count; ++i)
        {
            if (fishData[i].CanUse)
            {
                result.Add(fishData[i]);

                if (result.Count == count)
                {
                    break;
                }
            }
        }

        return result;
    }

    public FishTankData GetTankData(int areanum)
    {
        return fishtankData.Find(t => t.fishtankAreaID == areanum);
    }

    public List<AquaFishData> GetFishData(int areanum)
    {
        if (fishData == null)
        {
            return null;
        }

        return fishData.FindAll(t => t.fishtankAreaID == areanum);
    }

    public byte GetTankCapacity(int areanum)
    {
        // The fish count is cast to byte, and an area with no fish data gives 0.
        List<AquaFishData> fishes = GetFishData(areanum);

        if (fishes == null || fishes.Count == 0)
        {
            return 0;
        }

        return (byte)fishes.Count;
    }

    public bool MaxFishExist(int areanum)
    {
        List<AquaFishData> fishes = fishData.FindAll(t => t.fishtankAreaID == areanum);

        if (fishes == null || fishes.Count == 0)
        {
            return false;
        }

        // A growEndTime of 0 is treated as never fed, so only fish with a real, past end time
        // count; growState is not checked.
        List<AquaFishData> grown = fishes.FindAll(t => t.growEndTime != 0 && t.growEndTime < UtcTime.NowMillis);

        if (grown == null || grown.Count == 0)
        {
            return false;
        }

        return true;
    }
}
