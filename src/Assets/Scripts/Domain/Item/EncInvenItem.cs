/*
 * Stackable inventory item with a count; BaitName looks the id up in the game manager's bait data
 * and gives an empty string when no entry exists.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class EncInvenItem : EncEquipment
{
	ObscuredUInt amount;
	public EncInvenItem (long iidx, uint iid, uint iamount, byte checkNew = 1)
	{
		this.idx = iidx;
		this.id = iid;
		this.amount = iamount;
		this.isNew = checkNew == 1;
	}

	public uint Amount { get { return amount; } set { amount = value; } }

	public string BaitName
	{
		get {
			ServerBaitData data = SingletonMonoBehaviour<GameManager>.Instance.GetBaitDataByID(id);
			if (data == null) return string.Empty;
			return data.BaitName;
		}
	}
}
