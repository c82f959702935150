/*
 * Holds server-supplied table rows as plain data classes: flour items, fiber items, upgrade steps
 * and one block of fishing-fight tuning numbers. Every stored value sits in a CodeStage Anti-Cheat
 * obscured type. Public properties expose each value as an ordinary uint, byte, float or int
 * through the library's implicit conversions, so callers never handle the obscured fields. The
 * flour and fiber classes add static helpers that turn an id into a localization key or an icon
 * name. The formula class keeps flat per-state numbers and, only when MakeFishStates is called,
 * gathers them into five grouped structs that are not serialized.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// One flour row. areaID and licenseID are bare numbers with no lookup in this class, so other code
/// must match them against area and rod data.
/// </summary>
[Serializable]
public class ServerFlourData//밀가루 정보
{
	ObscuredUInt id;			//밀가루 ID
	ObscuredUInt aid;			//필요한 지역 ID
	ObscuredByte lid;			//필요한 낚시대 ID
	ObscuredUInt sprice;		//골드 판매할 시 가격
	ObscuredByte sType;			//재료 타입

	/// <summary>
	/// Each property reads and writes its obscured field by implicit conversion, so values enter
	/// and leave the class as plain numbers while the field itself stays obscured.
	/// </summary>
	public uint flourID		{ get { return id; }	set { id = value; } }
	public uint areaID		{ get { return aid; }	set { aid = value; } }
	/// <summary>
	/// licenseID is a byte, the same type as ServerBuildUpData.itemLicenseID, so rod ids here are
	/// limited to 0 through 255.
	/// </summary>
	public byte licenseID	{ get { return lid; }	set { lid = value; } }
	public uint price		{ get { return sprice; }set { sprice = value; } }
	public byte sellType	{ get { return sType; } set { sType = value; } }

	/// <summary>
	/// Builds the key by appending the decimal id to a fixed prefix, so id 7 looks up "flour7". It
	/// is static and reads no row fields, so any id can be passed whether or not a row exists.
	/// </summary>
	public static string GetFlourname(uint id)	// 밀가루명
	{
		return Localization.Get("flour" + id);
	}

	public static string Icon(uint id)	// 밀가루 아이콘
	{
		// The icon name is a fixed prefix followed by the decimal id; for id 12 the result is that
		// prefix with "12" appended.
		StringBuilder sb = GameObjectUtil.MakeString();
		sb.Append("mealboon");
		sb.Append(id);
		return sb.ToString();
	}
}


/// <summary>
/// One fiber row, the material consumed by upgrades; ServerBuildUpData.fiberID holds ids of this
/// kind with the same uint type.
/// </summary>
[Serializable]
public class ServerFiberData//섬유질 정보
{
	ObscuredUInt id;			//섬유질 id
	/// <summary>
	/// grade and upgradeCount are bytes, so each tops out at 255.
	/// </summary>
	ObscuredByte grd;			//최대 강화 등급
	ObscuredByte upcnt;			//강화 가능 횟수
	ObscuredUInt sprice;		//골드 판매할 시 가격

	public uint fiberID		{ get { return id; }	set { id = value; } }			//섬유질 id
	public byte grade		{ get { return grd; }	set { grd = value; } }			//최대 강화 등급
	public byte upgradeCount { get { return upcnt; } set { upcnt = value; } }      //강화 가능 횟수
	public uint price		{ get { return sprice; } set { sprice = value; } }      //섬유질 판매가

	public static string FiberName(uint id)	// 섬유질명
	{
		// Uses the same key scheme as the flour name, so id 4 looks up "fiber4".
		return Localization.Get("fiber" + id);
	}

	public static string Icon(uint id)	// 섬유 아이콘
	{
		// Unlike the flour icon, the name is not built from the id but read from
		// FiberListItem.FiberIcon, indexed by that id.
		return FiberListItem.FiberIcon[id];
	}
}

/// <summary>
/// One upgrade step for a rod: target grade, level, which fiber it consumes, how many, and the
/// cost. Nothing here checks a step against a fiber row's grade or count limits; other code must
/// pair them.
/// </summary>
[Serializable]
public class ServerBuildUpData         //강화정보
{
	/// <summary>
	/// id is a byte, matching ServerFlourData.licenseID rather than the uint ids used elsewhere in
	/// this file.
	/// </summary>
	ObscuredByte id;			//아이템 낚시대 ID
	ObscuredByte grd;			//강화 목표 등급
	ObscuredByte blv;			//강화 레벨
	ObscuredUInt fid;			//강화 재료 아이템 - 섬유질 ID
	/// <summary>
	/// fcnt and price are uints, so a required count or cost can never be negative.
	/// </summary>
	ObscuredUInt fcnt;          		//강화 재료 아이템 - 필요한 개수
	ObscuredUInt price;         		//강화 비용

	public byte itemLicenseID { get { return id; } set { id = value; } }    //아이템 낚시대 ID
	public byte itemGrade { get { return grd; } set { grd = value; } }      //강화 목표 등급

	public byte buildUpLV { get { return blv; } set { blv = value; } }      //강화 레벨

	public uint fiberID { get { return fid; } set { fid = value; } }        //강화 재료 아이템 - 섬유질 ID
	public uint fiberCount { get { return fcnt; } set { fcnt = value; } }   //강화 재료 아이템 - 필요한 개수

	public uint buildUpPrice { get { return price; } set { price = value; } }      //강화 비용
}

/// <summary>
/// Tuning numbers for the fishing fight. Five fish states each have five values (tension increase,
/// tension decrease, pull, escape, HP decrease), and each set has a fever copy. That makes fifty
/// per-state floats, followed by shared timing, spot, hook-set, lure and fever values.
/// </summary>
[Serializable]
public class ServerFormulaData
{
	/// <summary>
	/// Each of these fields is reached only through its property below, and MakeFishStates reads
	/// those properties. A per-state field added here reaches the grouped structs only if
	/// MakeFishStates also passes it.
	/// </summary>
	ObscuredFloat ctinc;				//CRAZY텐션INC
	ObscuredFloat ctdec;			    //CRAZY텐션DEC
	ObscuredFloat cpull;				//CRAZY당김
	ObscuredFloat cescape;				//CRAZY도망
	ObscuredFloat chpdec;				//CRAZYHPDEC

	ObscuredFloat rtinc;					//RAGE텐션INC
	ObscuredFloat rtdec;					//RAGE텐션DEC
	ObscuredFloat rpull;					//RAGE당김
	ObscuredFloat rescape;					//RAGE도망
	ObscuredFloat rhpdec;					//RAGEHPDEC

	ObscuredFloat ntinc;				//NORMAL텐션INC
	ObscuredFloat ntdec;					//NORMAL텐션DEC
	ObscuredFloat npull;					//NORMAL당김
	ObscuredFloat nescape;					//NORMAL도망
	ObscuredFloat nhpdec;					//NORMALHPDEC

	ObscuredFloat jtinc;					//JUMP텐션INC
	ObscuredFloat jtdec;					//JUMP텐션DEC
	ObscuredFloat jpull;					//JUMP당김
	ObscuredFloat jescape;					//JUMP도망
	ObscuredFloat jhpdec;					//JUMPHPDEC

	ObscuredFloat stinc;					//STUN텐션INC
	ObscuredFloat stdec;					//STUN텐션DEC
	ObscuredFloat spull;					//STUN당김
	ObscuredFloat sescape;					//STUN도망
	ObscuredFloat shpdec;					//STUNHPDEC

	ObscuredFloat fctinc;				//피버CRAZY텐션INC
	ObscuredFloat fctdec;			    //피버CRAZY텐션DEC
	ObscuredFloat fcpull;				//피버CRAZY당김
	ObscuredFloat fcescape;				//피버CRAZY도망
	ObscuredFloat fchpdec;				//피버CRAZYHPDEC

	ObscuredFloat frtinc;				//피버RAGE텐션INC
	ObscuredFloat frtdec;			//피버RAGE텐션DEC
	ObscuredFloat frpull;				//피버RAGE당김
	ObscuredFloat frescape;				//피버RAGE도망
	ObscuredFloat frhpdec;				//피버RAGEHPDEC

	ObscuredFloat fntinc;				//피버NORMAL텐션INC
	ObscuredFloat fntdec;			    //피버NORMAL텐션DEC
	ObscuredFloat fnpull;				//피버NORMAL당김
	ObscuredFloat fnescape;				//피버NORMAL도망
	ObscuredFloat fnhpdec;				//피버NORMALHPDEC

	ObscuredFloat fjtinc;				//피버JUMP텐션INC
	ObscuredFloat fjtdec;			   	//피버JUMP텐션DEC
	ObscuredFloat fjpull;				//피버JUMP당김
	ObscuredFloat fjescape;				//피버JUMP도망
	ObscuredFloat fjhpdec;				//피버JUMPHPDEC

	ObscuredFloat fstinc;				//피버STUN텐션INC
	ObscuredFloat fstdec;			    //피버STUN텐션DEC
	ObscuredFloat fspull;				//피버STUN당김
	ObscuredFloat fsescape;				//피버STUN도망
	ObscuredFloat fshpdec;				//피버STUNHPDEC

	ObscuredFloat recvhp;				//CRAZY회복
	ObscuredFloat stuntime;				//STUN시간
	ObscuredFloat stfdmgrate;			//STUN 피버DAMAGERATE

	/// <summary>
	/// The start delay bounds are ints while the run time bounds below are floats, so only the
	/// latter can hold fractions. Nothing here keeps any MIN at or below its MAX; the TG spot area
	/// and length pairs below are unchecked in the same way.
	/// </summary>
	ObscuredInt csdelaymin;				//CRAZY시작딜레이MIN
	ObscuredInt csdelaymax;				//CRAZY시작딜레이MAX
	ObscuredFloat crunmin;				//CRAZY진행시간MIN
	ObscuredFloat crunmax;				//CRAZY진행시간MAX
	ObscuredInt cfever;					//CRAZY피버

	ObscuredFloat nadelay;				//NORMAL알고리즘DELAY
	ObscuredFloat naholddelay;			//NORMAL알고리즘홀드DELAY

	ObscuredInt carea;					//CRAZY구역

	ObscuredFloat tgdelat;				//TG스팟등장DELAY
	ObscuredInt tgamin;					//TG스팟구역MIN
	ObscuredInt tgamax;					//TG스팟구역MAX
	ObscuredInt tglmin;					//TG스팟길이MIN
	ObscuredInt tglmax;					//TG스팟길이MAX
	ObscuredFloat tginterval;			//TG스팟인터벌

	ObscuredFloat hsdvalue;				//HOOKSET기본값
	ObscuredFloat hsdmgp;				//HOOKSETDMAPERFECT
	ObscuredFloat hsdmgnice;			//HOOKSETDMANICE
	ObscuredFloat hsdmggood;			//HOOKSETDMAGOOD

	ObscuredFloat ldcrirate;			//미끼기본CRI확률
	ObscuredFloat ldcridmgrate;			//미끼기본CRIDMG비율

	ObscuredFloat fvdur;				//피버지속시간

	ObscuredFloat insspeedrate;			//NPC가 TG스팟 안에 있을때 미끼 속도 감소 비율

	#region StateData

	/// <summary>
	/// Groups one state's five values with their five fever counterparts so a caller can take a
	/// whole set at once. As a struct it is copied on assignment, so editing a copy taken from
	/// onCrazy leaves onCrazy itself unchanged.
	/// </summary>
	public struct FishStateData
	{
		//일반 텐션
		public ObscuredFloat tensionInc;              //텐션 INC. 텐션 증가량
		public ObscuredFloat tensionDec;           // 텐션 DEC. 텐션 감소량 
		public ObscuredFloat pull;           //당김
		public ObscuredFloat escape;           //도망
		public ObscuredFloat HPDec;           //HPDEC. 체력 감소량

		//피버 텐션
		public ObscuredFloat fvTensionInc;              //텐션 INC. 텐션 증가량
		public ObscuredFloat fvTensionDec;           // 텐션 DEC. 텐션 감소량 
		public ObscuredFloat fvPull;           //당김
		public ObscuredFloat fvEscape;           //도망
		public ObscuredFloat fvHPDec;           //HPDEC. 체력 감소량

		/// <summary>
		/// Arguments arrive as plain floats and are stored into the obscured fields by implicit
		/// conversion. The order is the five normal values, then the five fever values, each group
		/// in increase, decrease, pull, escape, HP order.
		/// </summary>
		public FishStateData(float inc,
			float dec,
			float pu,
			float es,
			float hp,
			float fvinc,
			float fvdec,
			float fvpu,
			float fves,
			float fvhp)
		{
			tensionInc = inc;
			tensionDec = dec;
			pull = pu;
			escape = es;
			HPDec = hp;
			fvTensionInc = fvinc;
			fvTensionDec = fvdec;
			fvPull = fvpu;
			fvEscape = fves;
			fvHPDec = fvhp;
		}
	}

	#region 인스펙터에 보이기용
	/// <summary>
	/// These five fields are left out of serialization. After a row is loaded they stay at their
	/// default until MakeFishStates fills them.
	/// </summary>
	[NonSerialized]
	public FishStateData onCrazy;
	[NonSerialized]
	public FishStateData onNormal;
	[NonSerialized]
	public FishStateData onJump;
	[NonSerialized]
	public FishStateData onRage;
	[NonSerialized]
	public FishStateData onStun;
	#endregion

	#endregion //StateData

	#region 프로퍼티
	/// <summary>
	/// MakeFishStates reads these flat properties. Setting one later does not touch the struct
	/// copies already built, so MakeFishStates must run again for the change to appear there.
	/// </summary>
	public float crazyTensionINC		{
											get => ctinc;
											set => ctinc = value; 
										}
		

	public float crazyTensionDEC		{
											get => ctdec;
											set => ctdec = value;
										}

	public float crazyPull				{
											get => cpull;
											set => cpull = value;
										}

	public float crazyEscape			{
											get => cescape;
											set => cescape = value;
										}

	public float crazyHPDEC				{
											get => chpdec;
											set => chpdec = value;
										}

	public float rageTensionINC			{
											get => rtinc;
											set => rtinc = value;
										}

	public float rageTensionDEC			{
											get => rtdec;
											set => rtdec = value;
										}

	public float ragePull				{
											get => rpull; set => rpull = value;
										}

	public float rageEscape				{
											get => rescape;
											set => rescape = value;
										}

	public float rageHPDEC				{
											get => rhpdec;
											set => rhpdec = value;
										}

	public float normalTensionINC		{
											get => ntinc;
											set => ntinc = value;
										}

	public float normalTensionDEC		{
											get => ntdec; set => ntdec = value;
										}

	public float normalPull				{
											get => npull; set => npull = value;
										}

	public float normalEscape			{
											get => nescape;
											set => nescape = value;
										}

	public float normalHPDEC			{
											get => nhpdec;
											set => nhpdec = value;
										}

	public float jumpTensionINC			{
											get => jtinc;
											set => jtinc = value;
										}

	public float jumpTensionDEC			{
											get => jtdec;
											set => jtdec = value;
										}

	public float jumpPull				{
											get => jpull;
											set => jpull = value;
										}

	public float jumpEscape				{
						 					get => jescape; set => jescape = value;
						 				}

	public float jumpHPDEC				{
											get => jhpdec; set => jhpdec = value;
										}

	public float stunTensionINC			{
											get => stinc;
											set => stinc = value;
										}

	public float stunTensionDEC			{
											get => stdec;
											set => stdec = value;
										}

	public float stunPull				{
											get => spull;
											set => spull = value;
										}

	public float stunEscape				{
											get => sescape;
											set => sescape = value;
										}

	public float stunHPDEC				{
											get => shpdec;
											set => shpdec = value;
										}

	public float feverCrazyTensionINC	{
											get => fctinc;
											set => fctinc = value;
										}

	public float feverCrazyTensionDEC	{
											get => fctdec;
											set => fctdec = value;
										}

	public float feverCrazyPull			{
											get => fcpull;
											set => fcpull = value;
										}

	public float feverCrazyEscape		{
											get => fcescape;
											set => fcescape = value;
										}

	public float feverCrazyHPDEC		{
											get => fchpdec;
											set => fchpdec = value;
										}

	public float feverRageTensionINC	{
											get => frtinc;
											set => frtinc = value;
										}

	public float feverRageTensionDEC	{
											get => frtdec;
											set => frtdec = value;
										}

	public float feverRagePull			{
											get => frpull;
											set => frpull = value;
										}

	public float feverRageEscape		{
											get => frescape;
											set => frescape = value;
										}

	public float feverRageHPDEC			{
											get => frhpdec;
											set => frhpdec = value;
										}

	public float feverNormalTensionINC	{
											get => fntinc;
											set => fntinc = value;
										}

	public float feverNormalTensionDEC	{
											get => fntdec;
											set => fntdec = value;
										}

	public float feverNormalPull		{
											get => fnpull;
											set => fnpull = value;
										}

	public float feverNormalEscape		{
											get => fnescape;
											set => fnescape = value;
										}

	public float feverNormalHPDEC		{
											get => fnhpdec;
											set => fnhpdec = value;
										}

	public float feverJumpTensionINC	{
											get => fjtinc;
											set => fjtinc = value;
										}

	public float feverJumpTensionDEC	{
											get => fjtdec;
											set => fjtdec = value;
										}

	public float feverJumpPull			{
											get => fjpull;
											set => fjpull = value;
										}

	public float feverJumpEscape		{
											get => fjescape;
											set => fjescape = value;
										}

	public float feverJumpHPDEC			{
											get => fjhpdec;
											set => fjhpdec = value;
										}

	public float feverStunTensionINC	{
											get => fstinc;
											set => fstinc = value;
										}

	public float feverStunTensionDEC	{
											get => fstdec;
											set => fstdec = value;
										}

	public float feverStunPull			{
											get => fspull;
											set => fspull = value;
										}

	public float feverStunEscape		{
											get => fsescape;
											set => fsescape = value;
										}

	public float feverStunHPDEC			{
											get => fshpdec;
											set => fshpdec = value;
										}

	/// <summary>
	/// crazyRecoverHP, stunTime and stunFeverDMGRate have no fever counterpart and are not copied
	/// into any FishStateData; callers read them from here.
	/// </summary>
	public float crazyRecoverHP			{
											get => recvhp;
											set => recvhp = value;
										}

	public float stunTime				{
											get => stuntime; set => stuntime = value;
										}

	public float stunFeverDMGRate		{
											get => stfdmgrate; set => stfdmgrate = value;
										}

	/// <summary>
	/// crazyFever and crazyArea below are also ints, unlike the float timing values around them.
	/// </summary>
	public int crazyStartDelayMIN		{
											get => csdelaymin; set => csdelaymin = value;
										}

	public int crazyStartDelayMAX		{
											get => csdelaymax; set => csdelaymax = value;
										}

	public float crazyRunTimeMIN		{
											get => crunmin; set => crunmin = value;
										}

	public float crazyRunTimeMAX		{
											get => crunmax;
											set => crunmax = value;
										}

	public int crazyFever				{
											get => cfever;
											set => cfever = value;
										}

	public float normalAlgorithmDelay	{
											get => nadelay; set => nadelay = value;
										}

	public float normalAlgorithmHoldDelay {
											get => naholddelay; set => naholddelay = value; }

	public int crazyArea				{
											get => carea; set => carea = value;
										}

	/// <summary>
	/// The spot delay and interval are floats, while the spot area and length bounds are ints.
	/// </summary>
	public float TGSpotAppearDelay		{
											get => tgdelat;
											set => tgdelat = value;
										}

	public int TGSpotAreaMIN			{
											get => tgamin;
											set => tgamin = value;
										}

	public int TGSpotAreaMAX			{
											get => tgamax;
											set => tgamax = value;
										}

	public int TGSpotLengthMIN			{
											get => tglmin;
											set => tglmin = value;
										}

	public int TGSpotLengthMAX			{
											get => tglmax;
											set => tglmax = value;
										}

	public float TGSpotInterval			{
											get => tginterval;
											set => tginterval = value;
										}

	/// <summary>
	/// The hook-set, lure and fever-duration values are not placed in any struct, so callers read
	/// them directly from these properties.
	/// </summary>
	public float hookSetDefaultValue	{
											get => hsdvalue;
											set => hsdvalue = value;
										}

	public float hookSetDMGPerfect		{
											get => hsdmgp;
											set => hsdmgp = value;
										}

	public float hookSetDMGNice			{
											get => hsdmgnice;
											set => hsdmgnice = value;
										}

	public float hookSetDMGGood			{
											get => hsdmggood;
											set => hsdmggood = value;
										}

	public float lureDefaultCRIRate		{
											get => ldcrirate; set => ldcrirate = value; }

	public float lureDefaultCRIDMGRate	{
											get => ldcridmgrate; set => ldcridmgrate = value; }

	public float feverDuration			{
											get => fvdur;
											set => fvdur = value;
										}

	public float inSpotSpeedRate		{
											get => insspeedrate;
											set => insspeedrate = value;
										}
	#endregion //프로퍼티

	/// <summary>
	/// Rebuilds all five state structs from the current property values, each from its own state's
	/// normal and fever properties. Call it after every field is set, for example once the data is
	/// loaded. Until then the structs hold defaults, and later property changes need another call.
	/// </summary>
	public void MakeFishStates()
	{
		// Each call passes ten values in the constructor's order: five normal properties, then
		// five fever ones. Because all ten are floats, swapping two arguments would still compile
		// and would silently mix up values.
		onCrazy = new FishStateData(crazyTensionINC, crazyTensionDEC, crazyPull, crazyEscape, crazyHPDEC, feverCrazyTensionINC, feverCrazyTensionDEC, feverCrazyPull, feverCrazyEscape, feverCrazyHPDEC);
		onNormal = new FishStateData(normalTensionINC, normalTensionDEC, normalPull, normalEscape, normalHPDEC, feverNormalTensionINC, feverNormalTensionDEC, feverNormalPull, feverNormalEscape, feverNormalHPDEC);
		onJump = new FishStateData(jumpTensionINC, jumpTensionDEC, jumpPull, jumpEscape, jumpHPDEC, feverJumpTensionINC, feverJumpTensionDEC, feverJumpPull, feverJumpEscape, feverJumpHPDEC);
		onRage = new FishStateData(rageTensionINC, rageTensionDEC, ragePull, rageEscape, rageHPDEC, feverRageTensionINC, feverRageTensionDEC, feverRagePull, feverRageEscape, feverRageHPDEC);
		// Stun gets a full normal and fever set like the other states, even though its duration
		// and fever damage rate stay outside the struct.
		onStun = new FishStateData(stunTensionINC, stunTensionDEC, stunPull, stunEscape, stunHPDEC, feverStunTensionINC, feverStunTensionDEC, feverStunPull, feverStunEscape, feverStunHPDEC);
	}
}
