/*
 * Record of one bait being made, with its bait id, area id and end time held in obscured form;
 * only the end time can change after construction.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class MakingBaitInfo
{
	private ObscuredUInt baitID;
	private ObscuredLong makingEndTime;
	private ObscuredUInt areaID;

	public MakingBaitInfo(uint bait_id, long end_time, uint area_id)
	{
		this.baitID = bait_id;
		this.makingEndTime = end_time;
		this.areaID = area_id;
	}

	public uint BaitID { get { return baitID; } }
	public long MakingEndTime { get { return makingEndTime;  } set { makingEndTime = value; } }
	public uint AreaID { get { return areaID; } }
}
