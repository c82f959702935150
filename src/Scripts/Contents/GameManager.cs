/*
 * Runs the startup server check and then holds the server-supplied game tables that other code
 * queries. StartServerCheck downloads the localization sheet and then asks the base server for its
 * status. Based on the status code, OnServerStatus quits, prompts for an update, shows a notice,
 * or calls RequestGameData. RequestGameData queues requests whose handlers fill serverGD,
 * questDataList and collectDataList and pass on asset bundle info. When the queue ends,
 * ServerCheckDone turns true. The lookup methods dereference those fields, so each fails with a
 * null reference if called before its data arrives. Static properties keep account identifiers in
 * player prefs and server-sent limits in memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using JsonFx.Json;
using UnityEngine;

public class GameManager : SingletonMonoBehaviour<GameManager>
{
    /// <summary>
    /// SetFishScale replaces this with the Fishscale asset loaded from the "uidata" bundle.
    /// </summary>
    public FishScale fishScale;

    public Material ghostBody;

    public Material ghostFin;

    /// <summary>
    /// Loaded from Resources in Awake. GameVersion, GameVersionStr, GoogleAPIKey, BaseIP and GameID
    /// all read through it, so they need Awake to have run first.
    /// </summary>
    private GameInfo gameInfo;

    private ServerNoticeList serverNoticeList;

    public static bool ShowNotice { get; set; }
    /// <summary>
    /// Each of these three stays null until its response handler stores a successful reply. A
    /// failed reply keeps whatever was stored before.
    /// </summary>
    private QuestDataList questDataList;
    private CollectDataList collectDataList;
    private ServerGameData serverGD;

    /// <summary>
    /// JsonUtility maps by field name, so serverNoticeData must match the key in the notice reply.
    /// </summary>
    [Serializable]
    private class ServerNoticeList
    {
        public List<ServerNoticeData> serverNoticeData;
    }

    [Serializable]
    private class QuestDataList
    {
        public List<QuestData> mainQuestData;
        public List<QuestData> tutorialQuestData;
    }

    /// <summary>
    /// OnGameData fills this with JsonReader. Each field name must match a key of the server's game
    /// data reply, and formulaData must be present, because MakeFishStates is called on it right
    /// away.
    /// </summary>
    [Serializable]
    private class ServerGameData
    {
        public int dataVer;
        public List<ServerFishData> fishData;
        public List<ServerPrizeData> prizeData;
        public List<ServerRodData> rodData;
        public List<ServerLineData> lineData;
        public List<ServerLureData> lureData;
        public List<ServerBaitData> baitData;
        public List<ServerFishmealData> fishmealData;
        public List<ServerFlourData> flourData;
        public List<ServerFiberData> fiberData;
        public List<ServerBuildUpData> buildUpData;
        public List<ServerFisheryData> fisheryData;
        public ServerFormulaData formulaData;
    }

    /// <summary>
    /// ServerCheckDone is reset here, and only OnGameDataEnd sets it back to true. ShowNotice
    /// starts true on each launch.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        ServerCheckDone = false;
        gameInfo = AssetManager.LoadResource<GameInfo>("GameInfo");
        ShowNotice = true;
    }

    /// <summary>
    /// Reply handler for base game info. Only when ret is 1 does it copy the server limits into the
    /// static properties here and into the StageManager, Inventory and UserData singletons. Any
    /// other ret leaves all of them unchanged.
    /// </summary>
    public static void OnGameBaseInfoSync(string json, int ret)
    {
        if(ret == 1)
        {
            Dictionary<string, object> result = MUtil.GetDictionaryByJson(json);

            maxUserLV                                   = MUtil.SafeGetValue<uint>(result, "maxUserLV");
            maxEnergy                                   = MUtil.SafeGetValue<uint>(result, "maxEnergy");
            normalGrowEnergy                            = MUtil.SafeGetValue<uint>(result, "normalGrowEnergy");
            normalGrowTime                              = MUtil.SafeGetValue<uint>(result, "normalGrowTime");
            rareGrowEnergy                              = MUtil.SafeGetValue<uint>(result, "rareGrowEnergy");
            rareGrowTime                                = MUtil.SafeGetValue<uint>(result, "rareGrowTime");
            wildGrowEnergy                              = MUtil.SafeGetValue<uint>(result, "wildGrowEnergy");
            wildGrowTime                                = MUtil.SafeGetValue<uint>(result, "wildGrowTime");
            fullAutoCount                               = MUtil.SafeGetValue<byte>(result, "fullAutoCount");
            fiberMaxGrade                               = MUtil.SafeGetValue<byte>(result, "fiberMaxGrade");
            baitEffectTotalCount                        = MUtil.SafeGetValue<byte>(result, "baitEffectTotalCount");
            maxChargingEnergy                           = MUtil.SafeGetValue<uint>(result, "maxChargingEnergy");
            Singleton<StageManager>.Instance.castingEnergy  = MUtil.SafeGetValue<byte>(result, "castingEnergy");
            Singleton<Inventory>.Instance.maxInventorySize  = MUtil.SafeGetValue<uint>(result, "maxInventorySize");
            Singleton<StageManager>.Instance.tournamentEnergy = MUtil.SafeGetValue<byte>(result, "tournamentEnergy");
            Singleton<UserData>.Instance.EnergyChargeSec   = MUtil.SafeGetValue<ushort>(result, "energyChargeTime");

        }
    }

    public static GameMode gameMode { get; set; }

    public int GameVersion
    {
        get { return gameInfo.gameVersion; }
    }


    /// <summary>
    /// Splits the packed integer into decimal digit groups. For example, 10203 gives major
    /// 10203/10000 = 1, minor 203/100 = 2 and lowest 3, which produces "1.2.3(L)".
    /// </summary>
    public string GameVersionStr
    {
        get
        {
            int iVersion = gameInfo.gameVersion;
            int majorVer = iVersion / 10000;
            int minorVer = iVersion % 10000 / 100;
            int lowestVer = iVersion % 10000 % 100 % 100;
            StringBuilder version = GameObjectUtil.MakeString(); version.Append(majorVer); version.Append("."); version.Append(minorVer); version.Append("."); version.Append(lowestVer); version.Append("(L)"); return version.ToString();
        }
    }

    public static uint maxUserLV { get; set; }
    public static uint maxEnergy { get; set; }
	public static uint maxChargingEnergy { get; set; }

	public string GoogleAPIKey
	{
		get { return gameInfo.googleapikey; }
	}
		
	public static ObscuredUInt normalGrowEnergy { get; set; }

	public static ObscuredUInt normalGrowTime { get; set; }

	public static ObscuredUInt rareGrowEnergy { get; set; }
	public static ObscuredUInt rareGrowTime { get; set; }

	public static ObscuredUInt wildGrowEnergy { get; set; }
	public static ObscuredUInt wildGrowTime { get; set; }

	/// <summary>
	/// These three have private setters, and OnGameBaseInfoSync is the only code here that writes
	/// them.
	/// </summary>
	public static ObscuredByte fullAutoCount { get; private set; }
	public static ObscuredByte fiberMaxGrade { get; private set; }
	public static ObscuredByte baitEffectTotalCount { get; private set; }

	public static long dayInitTime { get; set; }
    public string BaseIP
    {
        get { return gameInfo.baseip; }
    }
    public int GameID {
        get { return gameInfo.gameID; }
    }

    public bool ServerCheckDone { get; private set; }
    /// <summary>
    /// Set from dataVer when game data arrives, and 0 until then.
    /// </summary>
    public static int DataVersion { get; private set; }

    /// <summary>
    /// ISO 2글자 국가 코드
    /// </summary>
    public static string CountryCode { get; set; }

    /// <summary>
    /// ResultSocket 접속할 IP
    /// </summary>
    public static string GameIP { get; private set; }

    /// <summary>
    /// 게임서버 기록용 facebook id
    /// </summary>
    public static string FacebookID { get; set; }
    public static string FacebookIDX { get; set; }

    /// <summary>
    /// Kept in encrypted player prefs, and reads as an empty string when nothing has been saved.
    /// </summary>
    public static string GoogleID { 
        get
        {
            return EncryptedPlayerPrefs.GetString("USERGOOGLEID", string.Empty);
        }
        set        {
            EncryptedPlayerPrefs.SetString("USERGOOGLEID",value);
        }
    }
    public static string GoogleIDX { get; set; }

    /// <summary>
    /// facebook 프로필 가져와서 여기얹어놓음
    /// </summary>
    public static Texture2D UserProfile { get; set; }

    /// <summary>
    /// 게임서버에서 사용할 유저 ID
    /// </summary>
    public static long UserID
    {
        get
        {
            return long.Parse(EncryptedPlayerPrefs.GetString("UserID", "-1"));
        }
        set
        {
            EncryptedPlayerPrefs.SetString("UserID", value.ToString());
        }
    }

    /// <summary>
    /// Stored as text, and reads 0 when unset. A value of 3 makes SocialIDX return the Google
    /// index; every other value returns the Facebook index.
    /// </summary>
    public static byte SocialType
    {
        get
        {
            return byte.Parse(EncryptedPlayerPrefs.GetString("UserSocialType", "0"));
        }
        set
        {
            EncryptedPlayerPrefs.SetString("UserSocialType", value.ToString());
        }
    }
    public static string SocialIDX
    {
        get { return (SocialType == 3) ? GoogleIDX : FacebookIDX; }
    }

    /// <summary>
    /// Resets the social type, the Facebook identifiers, the user ID and the nickname. GoogleID and
    /// GoogleIDX are not touched.
    /// </summary>
    public static void ClearUserAccountData()
    {
        SocialType = 0;
        FacebookID = string.Empty;
        FacebookIDX = string.Empty;
        UserID = -1;
        NickName = string.Empty;
	}

    /// <summary>
    /// Rebuilt from GameIP on each read, so it is only usable after OnServerStatus has stored the
    /// IP. ChatIOURL below differs only by port.
    /// </summary>
    public static string SocketIOURL
    {
        get { return "ws://" + GameIP + ":9000/socket.io/?EIO=4&transport=websocket"; }
    }

    public static string ChatIOURL
    {
        get { return "ws://" + GameIP + ":9001/socket.io/?EIO=4&transport=websocket"; }
    }


    /// <summary>
    /// PlayerPrefs에서 털림 방지를 위해 NICKNAME Base64로 타입변형후 계산
    /// </summary>
    public static string NickName {
        // A missing or empty pref reads as an empty string. Any other value is Base64-decoded back
        // into UTF-8 text.
        get
        {
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("NICKNAME", string.Empty)))
                return string.Empty;

            string result = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("NICKNAME", string.Empty)));
            return result;
        }
        set
        {
            string nickname = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(value));
            PlayerPrefs.SetString("NICKNAME", nickname);
        } }

    /// <summary>
    /// Holds the message from the status reply. GoUpdate opens this text as a URL.
    /// </summary>
    private string ServerMsg { get; set; }

    /// <summary>
    /// Entry point of the startup chain. LocalDownload runs as a coroutine and ends by requesting
    /// server status.
    /// </summary>
    public void StartServerCheck()
    {
        StartCoroutine(LocalDownload());
    }

    private IEnumerator LocalDownload()
    {
        using (WWW www = new WWW("https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/pub?gid=0&single=true&output=csv"))
        {
            yield return www;
            
            // A failed download skips loading the localization data, but the status request below
            // is still sent.
            if (string.IsNullOrEmpty(www.error))
            {
                Localization.LoadCSV(www.bytes, false);

                // The system language is used only when no saved "Language" choice exists.
                if (!PlayerPrefs.HasKey("Language"))
                {
                    Localization.language = ExtensionMethods.ConvertToISO639Code(Application.systemLanguage);
                }
            }

        }
        // Runs after the using block, so the download is disposed of before the status request to
        // BaseIP goes out. OnServerStatus handles the reply.
        SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(BaseIP, 11000, 1000, OnServerStatus, true, true, PopupType.OK);

    }

    /// <summary>
    /// Does nothing unless ret is 1. GameIP has to be stored before SetURL is called, because the
    /// socket URLs are built from it.
    /// </summary>
    private void OnServerStatus(string json, int ret)
    {
        if (ret == 1)
        {
            Dictionary<string, object> dict = MUtil.GetDictionaryByJson(json);
            int status = MUtil.SafeGetValue<int>(dict, "status");
            ServerMsg = MUtil.SafeGetValue<string>(dict, "message");
            GameIP = MUtil.SafeGetValue<string>(dict, "serverIP");

            SingletonMonoBehaviour<SocketIOManager>.Instance.SetURL();

            // 0 shows the maintenance popup and quits. 2 offers an optional update, passing
            // GoUpdate and RequestGameData as the yes/no callbacks. 3 forces the update. 4 shows a
            // notice and then continues. Any unknown code continues the same way as 1.
            switch(status)
            {
                case 0:
                    SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("maintenance"), PopupType.OK, SortID.GOLD, 0, MUtil.QuitGame, null);
                    break;

                case 1:
                    RequestGameData();
                    break;

                case 2:                                                 // 일반 업데이트
                    SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("updatenormal"), PopupType.YES_NO, SortID.GOLD, 0, GoUpdate, RequestGameData);
                    break;

                case 3:
                    SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("updateforce"), PopupType.OK, SortID.GOLD, 0, GoUpdate, null);
                    break;

                case 4:
                    SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("etcnotice"), PopupType.OK, SortID.GOLD, 0, RequestGameData, null);
                    break;

                default:
                    RequestGameData();
                    break;
                    
            }
        }
    }

    /// <summary>
    /// Opens the URL the server sent in its status message, then quits the game.
    /// </summary>
    private void GoUpdate()
    {
         Application.OpenURL(ServerMsg);
         MUtil.QuitGame();
    }
    public void SetFishScale()
    {
        fishScale = AssetManager.LoadBundle<FishScale>("uidata", "Fishscale", "Assets/Contents/Data/Fishscale.asset");
    }

    /// <summary>
    /// Registers OnGameDataEnd as the queue's end callback before anything is enqueued. Three
    /// requests go to GameIP and the asset bundle info request goes to BaseIP. Nothing is sent
    /// until SendQueue.
    /// </summary>
    public void RequestGameData()
    {
        SingletonMonoBehaviour<NetworkManager>.Instance.InitQueue(OnGameDataEnd);
        SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(GameIP, 11001, 1100, OnGameData, null, true, true, null);
        SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(GameIP, 11005, 1500, OnQuestData, null, true, true, null);
        SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(GameIP, 11003, 1322, OnCollectData, null, true, true, null);
        SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(BaseIP, 11000, 1001, OnAssetBundleInfo, null, true, true, null);
        SingletonMonoBehaviour<NetworkManager>.Instance.SendQueue();
    }

    void OnAssetBundleInfo(string json, int ret)
    {
        if (ret == 1)
        {
            SpawnMonoBehaviour<AssetManager>.Instance.SetBundleInfo(json);
        }
    }


    /// <summary>
    /// Replaces the stored notice list on success. Until then, GetServerNotice returns null.
    /// </summary>
    public void OnServerNoticeData(string json, int ret)
    {
        if (ret == 1)
        {
            serverNoticeList = JsonUtility.FromJson<ServerNoticeList>(json);
        }
    }

    public List<ServerNoticeData> GetServerNotice()
    {
        if (serverNoticeList == null)
            return null;

        return serverNoticeList.serverNoticeData;
    }

    /// <summary>
    /// Passed to InitQueue in RequestGameData as the end callback, and the only place
    /// ServerCheckDone becomes true.
    /// </summary>
    void OnGameDataEnd()
    {
        ServerCheckDone = true;
    }

    // 처음에 받아오는 게임 데이터
    void OnGameData(string json, int ret)
    {
        if (ret == 1)
        {
            serverGD = JsonReader.Deserialize<ServerGameData>(json);
            serverGD.formulaData.MakeFishStates();
            DataVersion = serverGD.dataVer;
        }
    }

    /// <summary>
    /// Both of these read serverGD directly, so they throw until OnGameData has stored a reply.
    /// </summary>
    public List<ServerFisheryData> FisheryData { get { return serverGD.fisheryData; } }
    public ServerFormulaData FormulaData { get { return serverGD.formulaData; } }

    void OnQuestData(string json, int ret)
    {
        if (ret == 1)
        {
            questDataList = JsonUtility.FromJson<QuestDataList>(json);
        }
    }

    /// <summary>
    /// Linear search of the main quests by questID.
    /// </summary>
    public QuestData? GetMainQuestData(uint qid)
    {
        return questDataList.mainQuestData.Find(t => t.questID == qid);
    }

    /// <summary>
    /// Compares against the full areaID, so pass a subarea ID such as 101, not the area index that
    /// licenseID yields.
    /// </summary>
    public List<QuestData> GetMainQuestDataOnSubArea(uint sid)
    {
        return questDataList.mainQuestData.FindAll(t => t.areaID == sid);
    }

    public QuestData? GetTutorialQuestData(uint qid)
    {
        return questDataList.tutorialQuestData.Find(t => t.questID == qid);
    }

    void OnCollectData(string json, int ret)
    {
        if (ret == 1)
        {
            collectDataList = JsonUtility.FromJson<CollectDataList>(json);
        }
    }

    public CollectDataList GetCollectData()
    {
        return collectDataList;
    }

    public CollectQuestData GetCollectQuestData(uint quest_id)
    {
        return collectDataList.questData.Find(t => t.questID == quest_id);
    }

    public List<CollectRewardData> GetCollectRewardData(uint quest_id)
    {
        return collectDataList.rewardData.FindAll(t => t.questID == quest_id);
    }
    
    public List<CollectQuestData> GetCollectQuestDataOnArea(uint area_id)
    {
        return collectDataList.questData.FindAll(t => t.areaID == area_id);
    }

    /// <summary>
    /// Keeps each reward whose questID belongs to a collection quest in the given area. Every
    /// reward rescans the quest list, so the work grows with rewards times quests.
    /// </summary>
    public List<CollectRewardData> GetCollectRewardDataOnArea(uint area_id)
    {
        return collectDataList.rewardData.FindAll(t => collectDataList.questData.Exists(q => q.questID == t.questID && q.areaID == area_id));
    }

    /// <summary>
    /// Returns null when no bait has the given ID.
    /// </summary>
    public ServerBaitData GetBaitDataByID(uint bid)
    {
        int index = serverGD.baitData.FindIndex(t => t.baitID == bid);
        if (index < 0)  // 없다.
            return null;

        return serverGD.baitData[index];
    }

    public List<ServerBaitData> GetBaitDataByAreaID(uint area_id)
    {
        return serverGD.baitData.FindAll(t => t.useAreaID == area_id);
    }

    public ServerFiberData GetFiberDataByID(uint fid)
    {
        return serverGD.fiberData.Find(t => t.fiberID == fid);
    }

    public ServerFiberData GetFiberDataByGrade(byte grade)
    {
        return serverGD.fiberData.Find(t => t.grade == grade);
    }

    public ServerFishData GetFishDataByID(uint fid)
    {
        return serverGD.fishData.Find(t => t.fishID == fid);
    }

    public int FishCount
    {
        get { return serverGD.fishData.Count; }
    }

    /// <summary>
    /// Counts fish whose boss field is 0. A new filtered list is built on every read.
    /// </summary>
    public int fishCountExceptBoss
    {
        get { return serverGD.fishData.FindAll(t => t.boss == 0).Count; }
    }


    /// <summary>
    /// Despite its name, this matches by appearAreaID and returns the first prize entry for that
    /// area.
    /// </summary>
    public ServerPrizeData GetPrizeDataByID(uint area_id)
    {
        return serverGD.prizeData.Find(t => t.appearAreaID == area_id);
    }

    public ServerRodData GetRodDataByID(uint rid)
    {
        return serverGD.rodData.Find(t => t.rodID == rid);
    }

    public List<ServerRodData> GetSellableRodData()
    {
        return serverGD.rodData.FindAll(t => t.sellType == 0);
    }

    public ServerLineData GetLineDataByID(uint lid)
    {
        return serverGD.lineData.Find(t => t.lineID == lid);
    }
    public List<ServerLineData> GetSellableLineData()
    {
        return serverGD.lineData.FindAll(t => t.sellType == 0);
    }

    public ServerLureData GetLureDataByID(uint lid)
    {
        return serverGD.lureData.Find(t => t.lureID == lid);
    }

    public ServerFishmealData GetFishmealData(uint fid)
    {
        return serverGD.fishmealData.Find(t => t.fishmealID == fid);
    }

    public ServerFishmealData GetFishmealDataByAreaID(uint area_id)
    {
        return serverGD.fishmealData.Find(t => t.areaID == area_id);
    }

    public ServerFlourData GetFlourData(uint fid)
    {
        return serverGD.flourData.Find(t => t.flourID == fid);
    }

    public ServerFlourData GetFlourDataByAreaID(uint area_id)
    {
        return serverGD.flourData.Find(t => t.areaID == area_id);
    }



    public List<ServerFishData> GetSubAreaFishs(uint subarea_id)
    {
        return serverGD.fishData.FindAll(t => t.appearAreaID == subarea_id);
    }
    public List<ServerFishData> GetSubAreaFishsWithoutBoss(uint subarea_id)
    {
        return serverGD.fishData.FindAll(t => t.appearAreaID == subarea_id && !t.isBoss);
    }

    /// <summary>
    /// Integer division groups subareas into areas. With area_idx 2, fish whose appearAreaID is
    /// 201, 215 or 299 all match.
    /// </summary>
    public List<ServerFishData> GetAreaFishs(uint area_idx)
    {
        return serverGD.fishData.FindAll(t => t.appearAreaID / 100 == area_idx);
    }

    /// <summary>
    /// Returns null when no fishery entry has this exact areaID. GetNextSubAreaNum depends on that
    /// null to detect the end of an area.
    /// </summary>
    public ServerFisheryData GetSubAreaDataByID(uint sid)
    {
        int index = serverGD.fisheryData.FindIndex(t => t.areaID == sid);
        if (index < 0)  // 없다.
            return null;

        return serverGD.fisheryData[index];
    }

    /// <summary>
    /// Returns the first fishery entry whose areaID falls in the given area. For example, area 3
    /// matches 301 if it comes first in the list.
    /// </summary>
    public ServerFisheryData GetAreaDataByID(uint area_idx)
    {
        return serverGD.fisheryData.Find(t => t.areaID / 100 == area_idx);
    }

    public List<ServerFisheryData> GetSubAreaDataByAreaID(uint area_idx)
    {
        return serverGD.fisheryData.FindAll(t => t.areaID / 100 == area_idx);
    }

    /// <summary>
    /// All three values (license, grade and build-up level) must match exactly.
    /// </summary>
    public ServerBuildUpData GetBuildUpData(byte license, byte grade, byte upLv)
    {
        return serverGD.buildUpData.Find(t => t.itemLicenseID == license && t.itemGrade == grade && t.buildUpLV == upLv);
    }

    /// <summary>
    /// Repeats the triple lookup from GetBuildUpData and reads buildUpPrice from the match.
    /// UpgradeFiberCount below does the same for fiberCount.
    /// </summary>
    public uint UpgradeCost(byte license, byte grade, byte upLv)
    {
        return serverGD.buildUpData.Find(t => t.itemLicenseID == license && t.itemGrade == grade && t.buildUpLV == upLv).buildUpPrice;
    }

    public uint UpgradeFiberCount(byte license, byte grade, byte upLv)
    {
        return serverGD.buildUpData.Find(t => t.itemLicenseID == license && t.itemGrade == grade && t.buildUpLV == upLv).fiberCount;
    }

    /// <summary>
    /// Uses the last fishery entry only. A last areaID of 512 gives 5, so the result is the highest
    /// area only when the list is ordered by areaID.
    /// </summary>
    public uint MaxAreaCount
    {
        get { return (serverGD.fisheryData[serverGD.fisheryData.Count - 1].areaID) / 100; }
    }
}
