/*
 * Base for equipment that wears out and can be upgraded: endurance is kept in raw units, shown
 * divided by 100, and drained by SetUse at five raw units per tick.
 */
using CodeStage.AntiCheat.ObscuredTypes;
/**
 * <summary>
 * Repair와 Endurance를 관리하는 장비 클래스
 * </summary>
 */
public class EncFixableEquipment : EncEquipment
{
    protected ObscuredUInt endurance;
    protected ObscuredByte buildUpLV;

    public bool FullUpgrade
    {
        get { return buildUpLV == 11; }
    }

    public byte UpgradeLevel
    {
        get
        {
            return buildUpLV;
        }
        set
        {
            buildUpLV = value;
        }
    }

    public bool cantUse
    {
        get { return endurance == 0; }
    }

    public uint Endurance
    {
        get
        {
            if (endurance == 0)
                return endurance;

            // Raw units divide by 100, but a nonzero value below 100 still reads 1: 250 reads 2,
            // 50 reads 1, and only 0 reads 0.
            return endurance < 100 ? 1 : (uint)endurance / 100;
        }
        set
        {
            endurance = value;
        }
    }

    public void SetUse(uint tick)
    {
        var total = tick * 5;
        if (total > endurance)
        {
            endurance = 0;
            return;
        }
        this.endurance -= total;
    }
}
