/*
 * Fishing rod in the inventory, created either from stored state or as a new level 1 rod at full
 * base endurance. Five damage bonus slots live in one array, set through SetOption by ids 1, 2, 3,
 * 12 and 13 and treated as active when not approximately zero. Strength, repair price and the
 * other stats come from the game manager's rod data on each access. Damage combines the
 * level-scaled Strength with the bonuses that match the current fishing situation.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/**
 * <summary>
 * 인벤토리의 낚싯대 장비 클래스
 * </summary>
 */
public class EncInvenRod : EncFixableEquipment
{
	public EncInvenRod (long ridx, uint rid, uint end, byte blv, float admg, float rdmg, float fdmg, float pdmg, float bdmg, byte checkNew)
	{
		this.idx = ridx;
		this.id = rid;
		this.endurance = end;
		this.buildUpLV = blv;
		this.options = new ObscuredFloat[] {
            admg, rdmg, fdmg, pdmg, bdmg
		};
		this.isNew = checkNew == 1;
	}

	public EncInvenRod (long ridx, uint rid, byte option1id, float option1value, byte option2id, float option2value, byte option3id, float option3value, byte checkNew = 1)
	{
		this.idx = ridx;
		this.id = rid;
		// Starts at raw base endurance, so Broken stays false until SetUse drains it.
		this.endurance = SingletonMonoBehaviour<GameManager>.Instance.GetRodDataByID(rid).baseEDR;
		this.buildUpLV = 1;
		this.options = new ObscuredFloat[] {0, 0, 0, 0, 0};
		this.isNew = checkNew == 1;
		// At most three of the five slots get a value here; the others stay 0 and inactive.
		this.SetOption(option1id, option1value);
		this.SetOption(option2id, option2value);
		this.SetOption(option3id, option3value);
	}

	private float areaAddDMG {
		get { return options[0]; }
		set { options [0] = value; }
	}
	private float rareFishAddDMG {
		get { return options [1]; }
		set { options [1] = value; }
	}
	private float feverAddDMG {
		get { return options [2]; }
		set { options [2] = value; }
	}
	private float pvpAddDMG {
		get { return options [3]; }// PVP 대미지 증가 옵션
		set { options [3] = value; }// PVP 대미지 증가 옵션
	}
	private float bossFishAddDMG {
		get { return options [4]; }
		set { options [4] = value; }
	}
	private ObscuredFloat[] options;

	
	/**<summary>낚시터 라이센스 타입</summary>*/
	public byte License
	{
		get { return SingletonMonoBehaviour<GameManager>.Instance.GetRodDataByID(id).licenseID; }
	}
	/**<summary>낚시대에 현재지역(낚시하고있는지역) 대미지 옵션이 붙어있는지 확인</summary>*/
	public bool onAreaAddDmg
	{
		get { return !Mathf.Approximately(areaAddDMG, 0f); }
	}
	/**<summary>낚시대에 희귀어종 대미지 옵션이 붙어있는지 확인</summary>*/
	public bool onRareAddDmg
	{
		get { return !Mathf.Approximately(rareFishAddDMG, 0f); }
	}

	/**<summary>활성화된 옵션만 얻어옴</summary>*/
	public int[] OptionIdx
	{
		get 
		{
			byte optCount = OptionCount;
			int[] result = new int[optCount];
			int idx = 0;
			for (var i = 0; i < 5; i++)
			{
				if (!Mathf.Approximately(options[i], 0f))
					result[idx++] = i;
			}
			return result;
		}
	}
	/**<summary>활성화된 옵션만 얻어옴</summary>*/
	public float[] Options
	{
		get
		{
			byte optCount = OptionCount;
			float[] result = new float[optCount];
			int idx = 0;
			for (var i = 0; i < 5; i++)
			{
				// Uses the same zero test as OptionCount, so the array size matches the entries
				// found.
				if (!Mathf.Approximately(options[i], 0f))
					result[idx++] = options[i];
			}
			return result;
		}
	}
	/**<summary>활성화된 옵션의 개수를 얻어옴</summary>*/
	public byte OptionCount
	{
		get
		{
			byte tmpopCnt = 0;
			tmpopCnt += (byte)(Mathf.Approximately(areaAddDMG, 0f) ? 0 : 1);
			tmpopCnt += (byte)(Mathf.Approximately(rareFishAddDMG, 0f) ? 0 : 1);
			tmpopCnt += (byte)(Mathf.Approximately(feverAddDMG, 0f) ? 0 : 1);
			tmpopCnt += (byte)(Mathf.Approximately(pvpAddDMG, 0f)? 0 : 1);// PVP 대미지 증가 옵션
			tmpopCnt += (byte)(Mathf.Approximately(bossFishAddDMG, 0f)? 0 : 1);
			return tmpopCnt;
		}
	}
	/**<summary>낚싯대 수리</summary>*/
	public void Repair()
	{
		// Plays the repair sound, then restores raw base endurance through the setter.
		SingletonMonoBehaviour<SoundManager>.Instance.PlayRepair ();
		Endurance = SingletonMonoBehaviour<GameManager>.Instance.GetRodDataByID(id).baseEDR;
	}
	/**<summary>낚싯대 이름</summary>*/
	public string RodName
	{
		get { return SingletonMonoBehaviour<GameManager>.Instance.GetRodDataByID(id).RodName; }
	}
	/**<summary>등급</summary>*/
	public byte Grade
	{
		get { return SingletonMonoBehaviour<GameManager> .Instance.GetRodDataByID(id).grade; }
	}
	/**<summary>최대 내구도</summary>*/
	public uint MaxEndurance
	{
		get { return SingletonMonoBehaviour<GameManager>.Instance.GetRodDataByID(id).baseEDR/100; }
	}
	/**<summary>낚싯대가 망가졌는지 확인(서버 내구도와 비교하여)</summary>*/
	public bool Broken
	{
		get {
			ServerRodData test = SingletonMonoBehaviour<GameManager>.Instance.GetRodDataByID(id);
			// Any wear in raw units makes this true.
			return test.baseEDR != endurance;
		}
	}
	/**<summary>낚싯대 수리 비용</summary>*/
	public uint RepairPrice
	{
		get {
			ServerRodData rodData = SingletonMonoBehaviour<GameManager>.Instance.GetRodDataByID(id);
			float max = (float)rodData.baseEDR;
			uint rodPrice = rodData.repairPrice;

			// Missing raw endurance times the repair price, divided by base and rounded up: base
			// 2000, endurance 1500 and price 30 give 500×30/2000 = 7.5, charged as 8.
			uint origin = rodData.baseEDR - endurance;
			origin *= rodPrice;

			float originF = (float)origin;

			float result = originF / max;

			return (uint)Mathf.CeilToInt(result);
		}
	}
	/**<summary>레벨이 적용된 강도</summary>*/
	public uint Strength
	{
		get
		{
			ServerRodData rodData = SingletonMonoBehaviour<GameManager>.Instance.GetRodDataByID(id);
			// Level 1 gives rodSTR alone; each further level adds buildUpSTR once.
			return (uint)(rodData.rodSTR + (buildUpLV - 1) * rodData.buildUpSTR);
		}
	}

	/**
	 * <summary>연산된 대미지</summary>
	 * <param name="fstr">물고기의 강도</param>
	 * <param name="rare">희귀 어종이냐?</param>
	 * <param name="fever">피버인가?</param>
	 */
	public float Damage(float fstr, bool rare, bool fever)
	{
		ServerRodData rodData = SingletonMonoBehaviour<GameManager>.Instance.GetRodDataByID(id);

		float r_frc = (float)Strength;
		// A fish stronger than the rod makes this negative, and the bonuses below scale that value
		// as well.
		float tmpResult = r_frc - fstr;

		float result = tmpResult;

		// The area bonus applies only when the rod's license matches the world being fished.
		if (rodData.licenseID == Singleton<StageManager>.Instance.currentWorld)
		{
			// Each bonus multiplies by 1 plus its percent: a rod of 120 against a fish of 20 gives
			// 100, and a rare bonus of 10 makes it 110.
			result *= (areaAddDMG + 100) * 0.01f;
		}

		if (rare)
		{
			result *= (rareFishAddDMG + 100) * 0.01f;
		}

		if (fever)
		{
			result *= (feverAddDMG + 100) * 0.01f;
		}

		// PVP and BOSS are exclusive here, so at most one of these two bonuses applies.
		if (GameManager.gameMode == GameMode.PVP)
		{
			result *= (pvpAddDMG + 100) * 0.01f;
		}
		else if (GameManager.gameMode == GameMode.BOSS)
		{
			result *= (bossFishAddDMG + 100) * 0.01f;
		}
			
		// Rounds up to two decimals, so 110.123 becomes 110.13.
		return Mathf.Ceil(result * 100) * 0.01f;
	}

	public void SetOption(byte optid, float optvalue)
	{
		// Ids other than 1, 2, 3, 12 and 13 are ignored.
		switch (optid)
		{
		case 1:
			this.areaAddDMG = optvalue;
			break;
		case 2:
			this.rareFishAddDMG = optvalue;
			break;
		case 3:
			this.feverAddDMG = optvalue;
			break;
		case 12:
			this.pvpAddDMG = optvalue;
			break;
		case 13:
			this.bossFishAddDMG = optvalue;
			break;
		}
	}
}
