/*
 * Data holders for player-versus-player battles, filled from server JSON through the Serializable
 * attribute. PvPFish holds two fish lists, one for each side, plus the reply's ret and error
 * codes. PvPState adds connection, battle-user profile and room timing data along with the same
 * two lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class PvPFish
{
    [Serializable]
    public class FishState {
        public int slotNum;
        public uint fishID;
        // fishState - 개체정보
        public byte fishRare;
        public int fishRatio;
        public uint fishHP;
        public float fishWeight;
        public float fishStr;
        public uint fishPrice;
        public uint fishExp;
        public byte fishStar;
		public float battleTime;

        /// <summary>
        /// Computed from the game's fish table for fishID on each read, not stored, so JsonUtility
        /// neither reads nor writes it.
        /// </summary>
        public byte fishWild
        {
            get {
                ServerFishData fishData = GameManager.Instance.GetFishDataByID(fishID);
                return fishData.isWild ? (byte)1 : (byte)0;
            }
        }
    }

    public List<FishState> battleFishData;
    public List<FishState> otherBattleFishData;

    public int ret;
    public int error;

    /// <summary>
    /// Scales only battleFishData by each fish's fishRatio and leaves otherBattleFishData
    /// unchanged; calling it twice scales twice. Rare fish (fishRare 1) get an extra factor:
    /// fishExp 100 with ratio 2 becomes 220 rather than 200, and fishPrice 100 becomes 300. The
    /// uint casts drop any fraction.
    /// </summary>
    public void SetHP()
    {
        for (int i = 0; i < battleFishData.Count; i++)
        {
            FishState fish = battleFishData[i];
            if (fish.fishRare == 1)
            {
                fish.fishExp = (uint)(fish.fishExp * fish.fishRatio * 1.1f);
                fish.fishPrice = (uint)(fish.fishPrice * fish.fishRatio * 1.5f);
                fish.fishWeight = fish.fishWeight * fish.fishRatio * 1.1f;
                fish.fishStr = fish.fishStr * fish.fishRatio * 1.1f;
            }
            else
            {
                fish.fishExp = (uint)(fish.fishExp * fish.fishRatio);
                fish.fishPrice = (uint)(fish.fishPrice * fish.fishRatio);
                fish.fishWeight = fish.fishWeight * fish.fishRatio;
                fish.fishStr = fish.fishStr * fish.fishRatio;
            }
        }
    }

}

[Serializable]
public class PvPState
{
    [Serializable]
    public class ConData 
    {
        public long battleUser;
        public long roomIDX;
	}
    [Serializable]
    public class BattleUserData 
    {
        public string userName;
        public string socialIDX;
        public byte socialType;
		public byte userLV;
		public byte currentBattle;
		public byte connect;
		public uint pvpPoint;
        public float pvpTankWeight;
        public byte profileType;
        public int profileid;
		public byte licenseid;
    }
    [Serializable]
    public class RoomData
    {
        public long endTime;
		public int fTime1;
		public int fTime2;
		public int fTime3;
    }

    public ConData conData;
    public BattleUserData battleUserData;
    public RoomData roomData;

    /// <summary>
    /// Uses the same entry type as PvPFish, so both replies share one fish layout.
    /// </summary>
    public List<PvPFish.FishState> battleFishData;
    public List<PvPFish.FishState> otherBattleFishData;
}
