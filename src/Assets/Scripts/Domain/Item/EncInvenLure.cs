/*
 * Stack of lures whose three option slots (critical rate, critical damage and hook damage) are set
 * by ids 7, 8 and 9 and count as active when not approximately zero. Star counts the active slots
 * and sizes the Options arrays. SetUse spends one lure and removes the stack from the inventory
 * when it runs out.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class EncInvenLure : EncEquipment
{
	ObscuredUInt amount;
	public EncInvenLure (long lidx, uint lid, float crate, float cdmg, float hdmg, uint lamount, byte checkNew)
	{
		this.idx = lidx;
		this.id = lid;
		this.isNew = checkNew == 1;
		options = new ObscuredFloat[] {
			crate, cdmg, hdmg
		};
		this.amount = lamount;
	}

	public EncInvenLure (long lidx, uint lid, byte o1id, float o1value, byte o2id, float o2value, byte o3id, float o3value, uint lamount, byte checkNew = 1)
	{
		this.idx = lidx;
		this.id = lid;
		this.isNew = checkNew == 1;
		this.options = new ObscuredFloat[] {0, 0, 0};
		this.amount = lamount;

		SetOption(o1id, o1value);
		SetOption(o2id, o2value);
		SetOption(o3id, o3value);
	}
		
	public uint Amount { get { return amount; } set { amount = value; } }
	private float criticalRate
	{
		get { return options[0]; }
		set { options [0] = value; }
	}
	private float criticalDMG
	{
		get { return options[1]; }
		set { options [1] = value; }
	}
	private float hookSetDMG
	{
		get { return options[2]; }
		set { options [2] = value; }
	}

	private ObscuredFloat[] options;

	/**<summary>활성화 옵션만 받아옴</summary>*/
	public float[] Options
	{
		get 
		{
			byte optCount = Star;
			float[] result = new float[optCount];
			int idx = 0;
			for (var j = 0; j < 3; j++)
			{
				// Uses the same zero test as Star, so every result entry gets filled.
				if (!Mathf.Approximately(options[j], 0f))
					result[idx++] = options[j];
			}
			return result;
		}
	}
	/**<summary>활성화 옵션의 아이디만 받아옴</summary>*/
	public int[] OptionsIds
	{
		get 
		{
			byte optCount = Star;
			int[] result = new int[optCount];
			int idx = 0;
			for (var j = 0; j < 3; j++)
			{
				if (!Mathf.Approximately(options[j], 0f))
					result[idx++] = j + 7;
			}
			return result;
		}
	}

	/**<summary>루어 이름</summary>*/
	public string LureName
	{
		get { return SingletonMonoBehaviour<GameManager> .Instance.GetLureDataByID(id).LureName; }
	}
	/**<summary>낚시 크리티컬 확률</summary>*/
	public uint CriticalRate
	{
		get
		{
			// The sum is scaled by 100 and truncated, so a default of 0.25 plus 0.25 from the
			// option gives 50.
			return (uint)((SingletonMonoBehaviour<GameManager>.Instance.FormulaData.lureDefaultCRIRate + criticalRate) * 100f);
		}
	}
	/**<summary>옵션이 활성화된 갯수</summary>*/
	public byte Star
	{
		get
		{
			byte result = 0;
			if (!Mathf.Approximately(criticalRate, 0f))
				result++;
			if (!Mathf.Approximately(criticalDMG, 0f))
				result++;
			if (!Mathf.Approximately(hookSetDMG, 0f))
				result++;
			return result;
		}
	}

	/**<summary>크리티컬 대미지</summary>*/
	public float CriticalDMG
	{
		// Adds the formula's default critical damage rate to the option value.
		get { return criticalDMG + SingletonMonoBehaviour<GameManager>.Instance.FormulaData.lureDefaultCRIDMGRate; }
	}
	/**<summary>기본 히트 셋 대미지, 바늘이 실제로 물고기에게 주는 대미지</summary>*/
	public float HookDMG
	{
		get { return hookSetDMG; }
	}

	public void SetOption(byte oid, float value)
	{
		// Ids other than 7 to 9 leave the slots unchanged.
		switch (oid)
		{
		case 7:
			criticalRate = value;
			break;
		case 8:
			criticalDMG = value;
			break;
		case 9:
			hookSetDMG = value;
			break;
		}
	}

	public void SetUse()
	{
		// Id 100 is never consumed.
		if (id == 100) return;
		amount -= 1;
		// When the count drops below 1, for example from 1 to 0, the stack is deleted from the
		// inventory under its idx.
		if (amount < 1) {
			Singleton<Inventory>.Instance.Delete (SortID.LURE, (long)idx);
		}
	}
}
