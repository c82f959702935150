/*
 * Keeps one guild chat connection over Socket.IO, holding up to 100 recent messages in chatlist
 * and passing each new guild message to onGuildMsg. SetURL must run first: it points the socket at
 * GameManager.ChatIOURL, registers the event handlers and sets init, which Disconnect and
 * OnApplicationPause check. When the socket opens, a 30-second ping loop starts and, if the user
 * is in a guild, a join request is sent. The reply to that request replaces the whole history.
 * Outgoing messages are built as dictionaries and sent through EmitWithDictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SocketIO;

/// <summary>
/// 채널링 채팅 기능
/// </summary>
public class Chat : SingletonMonoBehaviour<Chat>
{
    public SocketIOComponent socketio;
    /// <summary>
    /// The newest message is last: LastChat reads the end, and OnGuildMsg drops index 0 once 100
    /// are held.
    /// </summary>
    public List<ChatMsg> chatlist = new List<ChatMsg>(100);

    public System.Action<ChatMsg> onGuildMsg;

    public void Connect()
    {
        if(socketio.IsConnected == false)
            socketio.Connect();
    }

    public void Disconnect()
    {
        // Clearing init here means a later resume in OnApplicationPause will not reconnect until
        // SetURL runs again.
        if(init && socketio.IsConnected == true)
        {
            init = false;
            socketio.Close();
        }
    }

    private bool init = false;
    public void SetURL()
    {
        init = true;
        socketio.url = GameManager.ChatIOURL;
        socketio.MakeSocketIO();
        socketio.On("open", SocketOnOpen);
        socketio.On("close", SocketOnClose);
        socketio.On("error", SocketOnError);
        socketio.On("g_chat_connect", OnConnect);
        socketio.On("guild_message", OnGuildMsg);
        socketio.On("broadcast", OnBroadcast);
    }

    public string LastChat
    {
        get
        {
            // With no history yet, a localized placeholder is shown instead of a message.
            if (chatlist == null || chatlist.Count == 0)
                return Localization.Get("connectchat");
            return chatlist[chatlist.Count - 1].message;
        }
    }

    [System.Serializable]
    struct ChatContainer
    {
        public int Count
        {
            get
            {
                if(chat_list == null)
                    return 0;
                return chat_list.Count;
            }
        }

        public string LastBroad
        {
            get {
                // msgType 1 marks notices sent by SendGuildNotiChat, and the first match in list
                // order is taken.
                int idx = chat_list.FindIndex(t => t.msgType == 1);

                if (idx < 0)
                    return Localization.Get("connectchat");
                return this[idx].message; }
        }
        public ChatMsg this[int idx] { get { return chat_list[idx]; } }

        public List<ChatMsg> chat_list;
    }
    // receive
    private void OnConnect(SocketIOEvent ev)
    {
        var json = JsonUtility.FromJson<ChatContainer>(ev.strdata);
        chatlist.Clear();
        // Copied from the last entry to the first, so the server list's first entry ends up at the
        // end of chatlist, where LastChat reads it.
        for (int i = json.Count - 1; i >= 0; i--)
            chatlist.Add(json[i]);
    }

    private void OnGuildMsg(SocketIOEvent ev)
    {
        var msgdata = MUtil.GetDictionaryByJson(ev.strdata);
        ChatMsg msg = default(ChatMsg);
        msg.userName = MUtil.SafeGetValue<string>(msgdata, "userName");
        msg.guildClass = MUtil.SafeGetValue<int>(msgdata, "guildClass");
        msg.msgType = MUtil.SafeGetValue<byte>(msgdata, "msgType");
        msg.time = MUtil.SafeGetValue<long>(msgdata, "time");
        msg.message = MUtil.SafeGetValue<string>(msgdata, "message");

        // Keeps the history at 100 by dropping the oldest entry before adding.
        if (chatlist.Count == 100)
            chatlist.RemoveAt(0);
        chatlist.Add(msg);
    
        if(onGuildMsg != null)
            onGuildMsg(msg);
    }

    private void OnBroadcast(SocketIOEvent ev)
    {
    }

    private void SocketOnOpen(SocketIOEvent ioevent)
    {
        StartCoroutine(PingThread());
        // Does nothing when the user has no guild.
        EmitGuildChatConnect();
    }

    //send chat
    public void SendGuildChat(string msg)
    {
        var data = new Dictionary<string, object>();
        data.Add("guildName", Singleton<UserData>.Instance.GuildName);
        data.Add("userName", GameManager.NickName);
        data.Add("guildClass", Singleton<Guild>.Instance.myInfo.guildClass);
        // 0 marks a normal chat line and 1 a notice (see SendGuildNotiChat).
        data.Add("msgType", 0);
        data.Add("message", msg);

        EmitWithDictionary("guild_message", data);
    }

    public void SendGuildNotiChat(string msg) //길드 공지에서는 불필요한 부분 생략한다.
    {
        var data = new Dictionary<string, object>();
        data.Add("guildName", Singleton<UserData>.Instance.GuildName);
        data.Add("userName", GameManager.NickName);
        data.Add("guildClass", Singleton<Guild>.Instance.myInfo.guildClass);
        data.Add("msgType", 1);
        data.Add("message", msg);

        EmitWithDictionary("guild_message", data);
    }


    //emit data
    void EmitWithDictionary(string key, Dictionary<string, object> dic)
    {
        // The dictionary goes through NetworkManager.GetWithDictionary into a CSHeader, and the
        // string from GetEncJsonString is what the server receives.
        CSHeader csh = NetworkManager.GetWithDictionary(dic);
        string sendstr = csh.GetEncJsonString();
        socketio.Emit(key, JSONObject.Create(sendstr));
    }

    private void EmitGuildChatConnect()
    {
        if (Singleton<UserData>.Instance.OnGuild == false)
            return;
        
        var data = new Dictionary<string, object>();
        data.Add("guildName", Singleton<UserData>.Instance.GuildName);
        
        EmitWithDictionary("g_chat_connect", data);
    }

    void SocketOnError(SocketIOEvent ioevent)
    {
        SocketIOManager.errorMsg = string.Empty;
    }

    void SocketOnClose(SocketIOEvent ioevent)
    {
        // Ends the ping loop started in SocketOnOpen.
        StopAllCoroutines();
    }

    IEnumerator PingThread()
    {
        // Checks the connection before and after each 30-second wait, so a socket that closes
        // during the wait sends no ping.
        while (socketio.IsConnected)
        {
            yield return new WaitForSeconds(30);

            if (socketio.IsConnected == false)
                break;

            socketio.EmitPing();
        }
    }

    void OnApplicationPause(bool value)
    {
        if(init)
        {
            // Going to the background closes the socket. Coming back reconnects, and SocketOnOpen
            // then restarts the ping loop and rejoins guild chat.
            if(value)
            {
                if (socketio.IsConnected)
                    socketio.Close();
            }
            else
                Connect();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Kept across scene loads so the chat connection and history survive them.
        DontDestroyOnLoad(cachedGameObject);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (socketio.IsConnected)
            socketio.Close();
    }
}
