/*
 * Main or tutorial quest entry deserialized from server JSON. It derives its license and wild flag
 * from its area and fish IDs.
 */
using UnityEngine;

[System.Serializable]
public struct QuestData
{
	public uint questID;
	public uint areaID;
	public uint fishID;
	public byte bigFishFlag;
	public byte rareFishFlag;
	public byte fishStar;
	public byte fishCount;       // 퀘스트 물고기 마리수

	public byte rewardSortID;
	public uint rewardItemID;
	public uint rewardAmount;

	public byte wildFishFlag
    {
		// A fishID of 0 yields 0 without a lookup. Otherwise the fish is fetched from GameManager
		// and its wild flag is read.
		get { if (fishID == 0) return 0; ServerFishData sfd = SingletonMonoBehaviour<GameManager>.Instance.GetFishDataByID(fishID); return (byte)(sfd.isWild ? 1 : 0); }
    }
	public uint licenseID
	{
		// The area index, for example 203 gives 2.
		get { return areaID / 100; }
	}

	/// <summary>
	/// Returns an empty string when GetNextSubAreaNum finds no next subarea.
	/// </summary>
	public static string GetNextSubAreaName(uint currentAreaID)
	{
		uint nextSubareaID = ServerFisheryData.GetNextSubAreaNum(currentAreaID);
		if (nextSubareaID == 0)
			return string.Empty;

		ServerFisheryData sfd = SingletonMonoBehaviour<GameManager>.Instance.GetSubAreaDataByID(nextSubareaID);
		return sfd.areaName;
	}
}
