/*
 * Runs a PvP match over a Socket.IO connection and holds the match state that the battle UI reads.
 * SetURL points the component at GameManager.SocketIOURL and registers every event handler. On
 * open the client sends pvp_connect, and the reply either starts a search (search_user,
 * battle_ready, start_battle) or, on a rejoin, restores the whole PvPState and loads the battle
 * scene. During a fight the client emits fish_battle results and pvp_echo HP updates, while
 * incoming events update both sides' fish, the opponent's connection flag and the UI. When the
 * socket closes, the code ends the battle, returns to the lobby or reconnects, depending on the
 * scene and the match end time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SocketIO;
using JsonFx.Json;

public class SocketIOManager : SingletonMonoBehaviour<SocketIOManager>
{
    public SocketIOComponent socketio;
    /// <summary>
    /// Null until a search_user success or a rejoin. The null-guarded properties return defaults
    /// before then, but CurrentFish, CurrentHookTime, totalPvpExp and the emit methods dereference
    /// it directly.
    /// </summary>
    private PvPState pvpState;
    public static string errorMsg;

    /// <summary>
    /// Backed by battleFishData, the list the handlers update when a result carries this player's
    /// own user id.
    /// </summary>
    public List<PvPFish.FishState> enemyFishs
    {
        get { return pvpState?.battleFishData; }
    }

    /// <summary>
    /// Backed by otherBattleFishData, which battle_ready fills and no handler here changes
    /// afterward.
    /// </summary>
    public List<PvPFish.FishState> ourFishs
    {
        get { return pvpState?.otherBattleFishData; }
    }

    public long enemyUserIndex
    {
        get { return pvpState == null ? 0 : pvpState.conData.battleUser; }
    }

    public string enemySocialIndex
    {
        get { return pvpState == null ? string.Empty : pvpState.battleUserData.socialIDX; }
    }

    public byte enemyProfileType
    {
        get { return pvpState == null ? (byte)0 : pvpState.battleUserData.profileType; }
    }

    public int enemyProfileID
    {
        get { return pvpState == null ? 0 : pvpState.battleUserData.profileid; }
    }

    public byte enemySocialType
    {
        get { return pvpState == null ? (byte)0 : pvpState.battleUserData.socialType; }
    }

    public string enemyNick
    {
        get { return pvpState == null ? string.Empty : pvpState.battleUserData.userName; }
    }

    public byte enemyLv
    {
        get { return pvpState == null ? (byte)0 : pvpState.battleUserData.userLV; }
    }

    public bool enemyEntertheMap { get; set; }

    public bool breakInto { get; private set; }
    public bool endBattle { get; private set; }
    public bool fishBattleResponse { get; private set; }

    /// <summary>
    /// A null pvpState makes the lifted comparison false.
    /// </summary>
    public bool isLive
    {
        get { return pvpState?.battleUserData.connect == 1; }
    }

    /// <summary>
    /// The slot being fought. It is reset to 0 on battle_ready code 2, set to slot + 1 after an own
    /// win, and set on rejoin to the first slot whose fish still has HP.
    /// </summary>
    public int CurrentSlot { get; private set; }
    public long pvpEndTime
    {
        get { return pvpState == null ? (long)0 : pvpState.roomData.endTime; }
    }

    public int pvpEnemyFishCatchCount
    {
        get { return pvpState == null ? 0 : pvpState.battleUserData.currentBattle; }
    }

    public bool openPvpResultPopup { get; set; }

    /// <summary>
    /// Indexes the list by position while other methods search by slotNum, and the two agree only
    /// when the list is ordered by slot.
    /// </summary>
    public PvPFish.FishState CurrentFish
    {
        get { return pvpState.battleFishData[CurrentSlot]; }
    }

    /// <summary>
    /// Slots 0 to 2 read the times stored by start_battle, and any other slot gives 3.
    /// </summary>
    public int CurrentHookTime
    {
        get
        {
            if (CurrentSlot == 0) return pvpState.roomData.fTime1;
            else if (CurrentSlot == 1) return pvpState.roomData.fTime2;
            else if (CurrentSlot == 2) return pvpState.roomData.fTime3;
            else return 3;
        }
    }

    /// <summary>
    /// Adds fishExp for each fish whose HP reached 0. For example, HP {0, 0, 40} with exp {10, 20,
    /// 30} gives 30.
    /// </summary>
    public uint totalPvpExp
    {
        get
        {
            uint exp = 0;

            for (int i = 0; i < pvpState.battleFishData.Count; i++)
                if (pvpState.battleFishData[i].fishHP == 0)
                    exp += pvpState.battleFishData[i].fishExp;

            return exp;
        }
    }

    /// <summary>
    /// Shows the loading screen only when a new connection is made; SocketOnError and SocketOnClose
    /// hide it again.
    /// </summary>
    public void Connect()
    {
        if (!socketio.IsConnected)
        {
            SingletonMonoBehaviour<UIManager>.Instance.OpenLoad();
            socketio.Connect();
        }
    }

    public void CloseSocket()
    {
        socketio.Close();
    }

    /// <summary>
    /// Sends a payload built from a new header alone, with no extra data.
    /// </summary>
    public void EmitOnlyHeader(string key)
    {
        CSHeader header = CSHeader.Create();
        string serializedString = header.GetEncJsonString();
        socketio.Emit(key, JSONObject.Create(serializedString));
    }

    public void EmitWithDictionary(string key, Dictionary<string, object> dic)
    {
        CSHeader header = NetworkManager.GetWithDictionary(dic);
        string serializedString = header.GetEncJsonString();
        socketio.Emit(key, JSONObject.Create(serializedString));
    }

    /// <summary>
    /// Reports the current fish's outcome with the total damage and battle time.
    /// </summary>
    public void EmitFishBattle(Battle.BattleResult result)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("slotNum", CurrentSlot);
        PvPFish.FishState fish = pvpState.battleFishData.Find(t => t.slotNum == CurrentSlot);
        data.Add("fish_id", fish.fishID);
        data.Add("damage", (int)Battle.Instance.fd.TotalDamage);
        data.Add("battleResult", (int)result);
        data.Add("battleTime", BattleUI.Instance.battleTime);
        // Cleared before sending; OnFishBattle sets it again when a win for this player arrives.
        fishBattleResponse = false;
        EmitWithDictionary("fish_battle", data);
    }

    public void SetURL()
    {
        socketio.url = GameManager.SocketIOURL;

        socketio.MakeSocketIO();

        socketio.On("open", SocketOnOpen);
        socketio.On("close", SocketOnClose);
        socketio.On("pvp_connect", OnPvpConnect);
        socketio.On("error", SocketOnError);

        //custom
        socketio.On("search_user", OnSearchUser);
        socketio.On("search_cancel", OnSearchCancel);
        socketio.On("battle_ready", OnBattleReady);
        socketio.On("other_disconnect", OnOtherDisconnect);
        socketio.On("reconnect", OnOtherReconnect);
        socketio.On("start_battle", OnStartBattle);
        socketio.On("fish_battle", OnFishBattle);
        socketio.On("pvp_echo", OnPvPEcho);
        socketio.On("battle_result", OnBattleResult);
    }

    /// <summary>
    /// The server relays results for both players. For this player's own id, the fish's HP and time
    /// are stored: a win advances CurrentSlot and shows the result, and a loss opens the fail
    /// popup. For the opponent, a win sets their catch count to slot + 1 and a loss shows their
    /// fish's HP. For example, an own win on slot 1 moves CurrentSlot to 2.
    /// </summary>
    void OnFishBattle(SocketIOEvent ioevent)
    {
        Dictionary<string, object> dic = MUtil.GetDictionaryByJson(ioevent.strdata);
        int result = MUtil.SafeGetValue<int>(dic, "ret");

        if (result == 1)
        {
            long userID = MUtil.SafeGetValue<long>(dic, "userID");
            byte slot = MUtil.SafeGetValue<byte>(dic, "slotNum");
            uint hp = MUtil.SafeGetValue<uint>(dic, "remain_hp");
            int battleResult = MUtil.SafeGetValue<int>(dic, "battleResult");
            float battleTime = MUtil.SafeGetValue<float>(dic, "battleTime");

            if (userID == GameManager.UserID)
            {
                PvPFish.FishState fish = pvpState.battleFishData.Find(t => t.slotNum == slot);
                fish.fishHP = hp;
                // Time adds up across repeated attempts on the same fish.
                fish.battleTime += battleTime;

                if (battleResult == 1)
                {
                    CurrentSlot = slot + 1;
                    fishBattleResponse = true;
                    BattleUI.Instance.pvpResult.SetResult(true, slot);
                }
                else
                    FailPopup.Create();
            }
            else
            {
                if (battleResult == 1)
                {
                    pvpState.battleUserData.currentBattle = (byte)(slot + 1);
                    BattleUI.Instance.pvpOtherState.SetFishCatch();
                }
                else
                    BattleUI.Instance.pvpOtherState.SetFishHP(hp);
            }
        }
    }

    /// <summary>
    /// Stores the match end time and the three hook times, and marks the opponent as entered.
    /// </summary>
    void OnStartBattle(SocketIOEvent ioevent)
    {
        Dictionary<string, object> dic = MUtil.GetDictionaryByJson(ioevent.strdata);
        int result = MUtil.SafeGetValue<int>(dic, "ret");

        if (result == 1)
        {
            var roomData = new PvPState.RoomData();
            roomData.endTime = MUtil.SafeGetValue<long>(dic, "endTime");
            roomData.fTime1 = MUtil.SafeGetValue<int>(dic, "fTime1");
            roomData.fTime2 = MUtil.SafeGetValue<int>(dic, "fTime2");
            roomData.fTime3 = MUtil.SafeGetValue<int>(dic, "fTime3");

            pvpState.roomData = roomData;

            enemyEntertheMap = true;

            // Clearing this makes SocketOnClose treat a later close as happening mid-battle.
            endBattle = false;
        }
    }

    /// <summary>
    /// Marks the opponent connected again, and touches the UI only when the battle UI exists.
    /// </summary>
    void OnOtherReconnect(SocketIOEvent ioevent)
    {
        //disconnect다시 풀림
        pvpState.battleUserData.connect = 1;

        if (BattleUI.Instance != null)
            BattleUI.Instance.pvpOtherState.SetLive(true);
    }

    void OnOtherDisconnect(SocketIOEvent ioevent)
    {
        //disconnect
        pvpState.battleUserData.connect = 0;

        if (BattleUI.Instance != null)
            BattleUI.Instance.pvpOtherState.SetLive(false);
    }

    /// <summary>
    /// Applies the HP only when the echoed slot equals the opponent's catch count, which is the
    /// fish they are on. For example, with currentBattle 1, slot 1 is shown and slot 0 is ignored.
    /// </summary>
    void OnPvPEcho(SocketIOEvent ioevent)
    {
        Dictionary<string, object> dic = MUtil.GetDictionaryByJson(ioevent.strdata);
        int result = MUtil.SafeGetValue<int>(dic, "ret");

        if (result == 1)
        {
            // Read as a byte, then widened to int for the comparison below.
            int slot = MUtil.SafeGetValue<byte>(dic, "slotNum");
            uint hp = MUtil.SafeGetValue<uint>(dic, "remain_hp");

            if (pvpEnemyFishCatchCount == slot)
                BattleUI.Instance.pvpOtherState.SetFishHP(hp);
        }
    }

    /// <summary>
    /// Code 1 keeps waiting. Code 2 installs both fish lists into the pvpState built by
    /// OnSearchUser, restarts at slot 0, marks the opponent connected and tells the match UI. Any
    /// other code closes the socket.
    /// </summary>
    void OnBattleReady(SocketIOEvent ioevent)
    {
        var pvp = JsonReader.Deserialize<PvPFish>(ioevent.strdata);

        if (pvp.ret == 1)
        {
            //wait another one
        }
        else if (pvp.ret == 2)
        {
            //start and play
            CurrentSlot = 0;
            pvpState.battleFishData = pvp.battleFishData;
            pvpState.otherBattleFishData = pvp.otherBattleFishData;
            pvpState.battleUserData.connect = 1;
            PvPMatchUI.Instance.OnMatch();
        }
        else
            CloseSocket();
    }

    /// <summary>
    /// endBattle is set before closing so that the close handler treats the match as finished and
    /// neither reconnects nor reloads.
    /// </summary>
    void OnBattleResult(SocketIOEvent ioevent)
    {
        endBattle = true;
        CloseSocket();

        // The branch below uses this value, captured before EndPvPBattle runs. RESULT opens the
        // final result, CEREMONY shows nothing, and any other state shows a lost result and hides
        // casting.
        var state = Battle.Instance.battleState;

        Battle.Instance.EndPvPBattle();

        BattleUI.Instance.pvpTimer.gameObject.SetActive(false);

        if (state == Battle.BattleState.RESULT)
        {
            BattleUI.Instance.pvpResult.OpenFinalResult();
        }
        else if(state != Battle.BattleState.CEREMONY)
        {
            BattleUI.Instance.pvpResult.SetResult(false, 0);
            BattleUI.Instance.pvpResult.OpenResult();
            BattleUI.Instance.castingReady.cachedGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sends the current fish's remaining HP, fishHP minus the damage dealt so far. For example,
    /// 100 HP with 30 damage sends 70.
    /// </summary>
    public void SendPvPEcho()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("slotNum", CurrentSlot);
        PvPFish.FishState fish = pvpState.battleFishData.Find(t => t.slotNum == CurrentSlot);
        data.Add("fish_id", fish.fishID);
        uint remainHP = fish.fishHP - Battle.Instance.fd.TotalDamage;
        data.Add("remain_hp", (int)remainHP);

        // The data is nested under jsondata together with the opponent's user index.
        Dictionary<string, object> echo = new Dictionary<string, object>();
        echo.Add("battle_user_index", pvpState.conData.battleUser);
        echo.Add("jsondata", data);

        EmitWithDictionary("pvp_echo", echo);
    }

    /// <summary>
    /// Code 1 replaces any earlier pvpState with a fresh one, fills in the opponent's details,
    /// blocks input, shows the opponent and answers battle_ready. Code 5 also shows the tank error
    /// and clears SetPvPTank. Every non-1 code closes the socket.
    /// </summary>
    void OnSearchUser(SocketIOEvent ioevent)
    {
        // Reset on each search reply; start_battle sets it again.
        enemyEntertheMap = false;

        Dictionary<string, object> dic = MUtil.GetDictionaryByJson(ioevent.strdata);
        int result = MUtil.SafeGetValue<int>(dic, "ret");

        if (result == 1)
        {
            UIManager.Instance.keyBlock = true;

            pvpState = new PvPState();

            var conData = new PvPState.ConData();
            conData.battleUser = MUtil.SafeGetValue<long>(dic, "bUserID");

            pvpState.conData = conData;

            var battleData = new PvPState.BattleUserData();
            battleData.socialIDX = MUtil.SafeGetValue<string>(dic, "bUserSocialIndex");
            battleData.socialType = MUtil.SafeGetValue<byte>(dic, "bUserSocialType");
            battleData.userName = MUtil.SafeGetValue<string>(dic, "bUserNick");
            battleData.userLV = MUtil.SafeGetValue<byte>(dic, "bUserLV");
            battleData.pvpTankWeight = MUtil.SafeGetValue<float>(dic, "bUserTankWe");
            battleData.pvpPoint = MUtil.SafeGetValue<uint>(dic, "bUserPoint");
            battleData.profileType = MUtil.SafeGetValue<byte>(dic, "bUserProfileType");
            battleData.profileid = MUtil.SafeGetValue<int>(dic, "bUserPictureID");
            battleData.licenseid = MUtil.SafeGetValue<byte>(dic, "bUserLicenseID");

            pvpState.battleUserData = battleData;

            PvPMatchUI.Instance.SetEnemyInfo(battleData);

            EmitOnlyHeader("battle_ready");
        }
        else
        {
            if (result == 5)
            {
                ToastManager.Instance.SetToast(Localization.Get("pvptankerror"));
                PvP.Instance.SetPvPTank = false;
            }

            CloseSocket();
        }
    }

    /// <summary>
    /// Closes the socket only when the server confirms the cancel with code 1.
    /// </summary>
    void OnSearchCancel(SocketIOEvent ioevent)
    {
        SCHeader header = MUtil.Deserialize<SCHeader>(ioevent.strdata);

        if (header.ret == 1)
            CloseSocket();
    }

    /// <summary>
    /// Clears the static message and hides the loading screen.
    /// </summary>
    void SocketOnError(SocketIOEvent ioevent)
    {
        errorMsg = string.Empty;

        UIManager.Instance.EndLoad();
    }

    /// <summary>
    /// Starts the ping loop before asking the server to register the connection.
    /// </summary>
    void SocketOnOpen(SocketIOEvent ioevent)
    {
        CSHeader header = CSHeader.Create();
        string serializedString = header.GetEncJsonString();
        JSONObject j = JSONObject.Create(serializedString);
        StartCoroutine(PingThread());
        socketio.Emit("pvp_connect", j);
    }

    /// <summary>
    /// Pings every 30 seconds while connected. SocketOnClose stops the loop through
    /// StopAllCoroutines.
    /// </summary>
    IEnumerator PingThread()
    {
        while (socketio.IsConnected)
        {
            yield return new WaitForSeconds(30);

            // Re-checks after the wait so no ping is sent if the link dropped during it.
            if (!socketio.IsConnected)
                break;
            else
                socketio.EmitPing();
        }
    }

    /// <summary>
    /// Stops the ping and any reconnect wait. In the lobby it backs out of the match UI. In an
    /// unfinished battle, time left ends the battle locally and then either returns to the lobby
    /// when exitPvp is set (clearing it) or reconnects once the network is back. With no time left,
    /// it flags the result popup, ends the fish and returns to the lobby.
    /// </summary>
    void SocketOnClose(SocketIOEvent ioevent)
    {
        StopAllCoroutines();

        UIManager.Instance.EndLoad();

        if (UIManager.Instance.onLobby)
        {
            if (PvPMatchUI.Instance != null)
            {
                PvPMatchUI.Instance.Back();
            }
        }
        else if (UIManager.Instance.onBattle)
        {
            if(!endBattle)
            {
                // pvpEndTime is 0 without a pvpState, so the match counts as already over.
                if (pvpEndTime > UtcTime.NowMillis)
                {
                    Battle.Instance.EndPvPBattle();

                    if (BattleUI.Instance.exitPvp)
                    {
                        BattleUI.Instance.exitPvp = false;

                        UIManager.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_LOBBY, true);
                    }
                    else 
                        StartCoroutine(CheckNetworkNConnect());
                }
                else
                {
                    openPvpResultPopup = true;
                    FishingResult.Instance.SetResultEnable(false);
                    FishLineRenderer.Instance.fish.EndBattle();
                    UIManager.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_LOBBY, true);
                }
            }
        }
    }

    /// <summary>
    /// Polls once per frame until the network is reachable, then reconnects. The new pvp_connect
    /// can return code 2 to rejoin.
    /// </summary>
    IEnumerator CheckNetworkNConnect()
    {
        while (Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield return null;
        }
        Connect();
    }

    /// <summary>
    /// breakInto is true only for code 2. Code 1 starts a search. Code 2 restores the full state
    /// from the reply, picks the slot to resume and loads the battle from the lobby. Code 3 shows
    /// the tank error, clears SetPvPTank and closes.
    /// </summary>
    void OnPvpConnect(SocketIOEvent ioevent)
    {
        SCHeader header = MUtil.Deserialize<SCHeader>(ioevent.strdata);

        breakInto = header.ret == 2;

        if (header.ret == 1)
        {
            //첫번째 접속
            JSONObject j = JSONObject.Create(CSHeader.Create().GetEncJsonString());
            socketio.Emit("search_user", j);
        }
        else if (header.ret == 2)
        {
            //두번째 접속
            pvpState = MUtil.Deserialize<PvPState>(ioevent.strdata);

            UIManager.Instance.EndLoad();

            // Looks for slotNum 0, 1, 2 and so on in order and stops at the first fish with HP
            // left. If every fish is at 0, CurrentSlot keeps its earlier value.
            for (int i = 0; i < pvpState.battleFishData.Count; i++)
            {
                var fish = pvpState.battleFishData.Find(t => t.slotNum == i);

                if (fish.fishHP != 0)
                {
                    CurrentSlot = fish.slotNum;
                    break;
                }
            }

            if (UIManager.Instance.onLobby)
            {
                UIManager.Instance.keyBlock = false;
                GameManager.gameMode = GameMode.PVP;
                UIManager.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_BATTLE, true);
            }
        }
        else if (header.ret == 3)
        {
            ToastManager.Instance.SetToast(Localization.Get("pvptankerror"));
            PvP.Instance.SetPvPTank = false;
            CloseSocket();
        }
    }

    /// <summary>
    /// Pausing during a PvP battle ends it and closes the socket. endBattle is left unchanged, so
    /// if a close event follows, SocketOnClose takes its mid-battle branch.
    /// </summary>
    void OnApplicationPause(bool ispause)
    {
        if (ispause)
        {
            if (UIManager.Instance != null && UIManager.Instance.onBattle)
            {
                if (GameManager.gameMode == GameMode.PVP)
                {
                    //pvp종료
                    Battle.Instance.EndPvPBattle();
                    CloseSocket();
                }
            }
        }
    }
}
