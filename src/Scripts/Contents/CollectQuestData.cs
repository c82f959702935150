using System;

// A collection quest: up to three fish to catch in an area (CollectDataList.questData)
[Serializable]
public class CollectQuestData
{
	public uint questID;
	public uint areaID;
	public uint fish1ID;
	public byte fish1AppearID;
	public uint fish2ID;
	public byte fish2AppearID;
	public uint fish3ID;
	public byte fish3AppearID;
}
