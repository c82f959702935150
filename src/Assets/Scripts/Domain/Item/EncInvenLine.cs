/*
 * Fishing line in the inventory, built either from stored state or as a fresh item at level 1 with
 * full base endurance. Its three option slots are one array, addressed by index through private
 * properties and by option ids 4, 5 and 6 through SetOption. A slot counts as active when it is
 * not approximately zero. Other stats are read from the game manager's line data for this id on
 * each access.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/**
 * <summary>인벤토리의 릴 장비 클래스</summary>
 */
public class EncInvenLine : EncFixableEquipment
{
	public EncInvenLine (long lidx, uint lid, uint end, byte blv, float cten, float chp, float rten, byte checkNew)
	{
		this.idx = lidx;
		this.id = lid;
		this.endurance = end;
		this.buildUpLV = blv;
		this.options = new ObscuredFloat[] {
            cten, chp, rten
		};
		this.isNew = checkNew == 1;
	}

	public EncInvenLine (long lidx, uint lid, byte option1id, float option1value, byte option2id, float option2value, byte option3id, float option3value, byte checkNew = 1)
	{
		this.idx = lidx;
		this.id = lid;
		// A new line starts at the raw base endurance, the same value Repair restores.
		this.endurance = SingletonMonoBehaviour<GameManager>.Instance.GetLineDataByID(lid).baseEDR;
		this.buildUpLV = 1;
		this.options = new ObscuredFloat[] {0, 0, 0};
		this.isNew = checkNew == 1;
		this.SetOption(option1id, option1value);
		this.SetOption(option2id, option2value);
		this.SetOption(option3id, option3value);
	}

	private float crazyTEN
	{
		get { return options[0]; }
		set { options [0] = value; }
	}
		
	private float crazyHPRecover
	{
		get { return options[1]; }
		set { options [1] = value; }
	}

	private float rageTEN
	{
		get { return options[2]; }
		set { options [2] = value; }
	}

	private ObscuredFloat[] options;

	/**<summary>라인 이름</summary>*/
	public string LineName
	{
		get { return SingletonMonoBehaviour<GameManager>.Instance.GetLineDataByID(id).LineName; }
	}
	/**<summary>활성화 옵션만 얻어옴</summary>*/
	public float[] Options
	{
		get 
		{
			byte optCount = OptionCount;
			float[] result = new float[optCount];
			int idx = 0;
			for (var j = 0; j < 3; j++)
			{
				// Uses the same zero test as OptionCount, so the result array is filled exactly.
				if (!Mathf.Approximately(options[j], 0f))
					result[idx++] = options[j];
			}
			return result;
		}
	}
	/**<summary>활성화 옵션만 얻어옴</summary>*/
	public int[] OptionIds
	{
		get
		{
			byte optCount = OptionCount;
			int[] result = new int[optCount];
			int idx = 0;
			for (var j = 0; j < 3; j++)
			{
				if (!Mathf.Approximately(options[j], 0f))
					result[idx++] = j + 4;
			}
			return result;
		}
	}
	/**<summary>낚시터 라이센스 타입</summary>*/
	public byte License
	{
		get { return SingletonMonoBehaviour<GameManager>.Instance.GetLineDataByID(id).licenseID; }
	}
	/**<summary>라인이 부숴졌나? 체크(최대 내구도랑 서버에서 가져온 내구도랑 비교해서)</summary>*/
	public bool Broken
	{
		get {
			ServerLineData test = SingletonMonoBehaviour<GameManager> .Instance.GetLineDataByID(id);
			// Compares raw units, so any wear at all, not only zero endurance, makes this true.
			return test.baseEDR != endurance;
		}
	}
	/**<summary>활성화 옵션 갯수 얻어옴</summary>*/
	public byte OptionCount
	{
		get
		{
			byte tmpOptCount = 0;
			tmpOptCount += (byte)(Mathf.Approximately(crazyTEN, 0f) ? 0 : 1);
			tmpOptCount += (byte)(Mathf.Approximately(crazyHPRecover, 0f) ? 0 : 1);
			tmpOptCount += (byte)(Mathf.Approximately(rageTEN, 0f) ? 0 : 1);
			return tmpOptCount;
		}
	}
	/**<summary>최대 내구도</summary>*/
	public uint MaxEndurance
	{
		get { return SingletonMonoBehaviour<GameManager> .Instance.GetLineDataByID(id).baseEDR/100; }
	}

	/**<summary>등급</summary>*/
	public byte Grade
	{
		get { return SingletonMonoBehaviour<GameManager> .Instance.GetLineDataByID(id).grade; }
	}
	/**<summary>레벨이 적용된 거리</summary>*/
	public uint Distance
	{
		get
		{
			ServerLineData lineData = SingletonMonoBehaviour<GameManager>.Instance.GetLineDataByID(id);
			// Level 1 gives the base distance; each level above adds buildUpDST once, so level 3
			// adds it twice.
			return (uint)(lineData.lineDST + (buildUpLV - 1) * lineData.buildUpDST);
		}
	}
	/**<summary>라인의 강도</summary>*/
	public uint Tension
	{
		get { return SingletonMonoBehaviour<GameManager>.Instance.GetLineDataByID(id).lineTEN; }
	}
	/**<summary>크레이지 상태에서 체력 회복량</summary>*/
	public float CrazyHPRecover { get { return crazyHPRecover; } }
	/**<summary>라인 수리 가격</summary>*/
	public uint RepairPrice
	{
		get {
			ServerLineData lineData = SingletonMonoBehaviour<GameManager>.Instance.GetLineDataByID(id); 
			float max = (float)lineData.baseEDR;
			uint linePrice = lineData.repairPrice;

			// Price scales with the missing share of raw endurance and is rounded up: base 1000,
			// endurance 401 and price 50 give 599×50/1000 = 29.95, charged as 30.
			uint origin = lineData.baseEDR - endurance;
			origin *= linePrice;

			float originF = (float)origin;

			float result = originF / max;

			return (uint)Mathf.CeilToInt(result);
		}
	}

	public void Repair()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlayRepair ();
		// Stores raw units through the setter, which keeps the value unscaled.
		Endurance = SingletonMonoBehaviour<GameManager>.Instance.GetLineDataByID(id).baseEDR;
	}
	public float CurrentTension(FishBattleState fs)
	{
		// The option is a percent cut: crazyTEN 20 gives 0.8 during CRAZY; states other than CRAZY
		// and RAGE give 1.
		if (fs == FishBattleState.CRAZY) return (100 - crazyTEN) * 0.01f;
		if (fs == FishBattleState.RAGE) return (100 - rageTEN) * 0.01f;
		else return 1;
	}

	public void SetOption(byte oid, float ovalue)
	{
		// Ids outside 4 to 6 are ignored, leaving every slot as it was.
		switch (oid)
		{
		case 4:
			crazyTEN = ovalue;
			break;
		case 5:
			crazyHPRecover = ovalue;
			break;
		case 6:
			rageTEN = ovalue;
			break;
		}
	}
}
