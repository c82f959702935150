/*
 * Shows one guild's details in a popup and lets the player either apply to join it or answer an
 * invitation from it. Create starts the Load coroutine, which loads the prefab asynchronously,
 * attaches it under the current UI root and calls Init with the guild JSON and the display depth.
 * Init parses that JSON into _guildinfo, which the button handlers later read for the guild name,
 * and picks the button set from the static detailType. After a successful join or an accepted
 * invitation, the handlers queue a guild info refresh that updates the shared UserData and Guild
 * singletons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildDetailPopup : DisappearPopupUI {

    public enum GuildDetailPopupType
    { 
        REGIST,
        INVITE
    }

    /// <summary>
    /// Static and read only inside Init, so callers must set it before Create; the value stays for
    /// later popups until it is changed.
    /// </summary>
    public static GuildDetailPopupType detailType;

    public GameObject guildRegistBtn;
    public GameObject guildInviteBtns;

    public GuildDetail guildinfoui;

    /// <summary>
    /// Parsed once in Init; the button handlers read it for the guild name, so they only work after
    /// Init has run.
    /// </summary>
    GuildSetupInfoList _guildinfo;

    public static void Create( string json, int dp )
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine( Load( json, dp ) );
    }

    static IEnumerator Load( string json, int dp )
    {
        var ar = AssetManager.LoadPrefabAsync( "uiprefab", "GuildDetailPopup" );
        // Waits for the asynchronous asset load to finish before ar.asset is read as the prefab.
        yield return ar;

        GameObject prefab = ar.asset as GameObject;

        GameObject go = NGUITools.AddChild( SingletonMonoBehaviour<UIManager>.Instance.currentUIRoot, prefab );
        go.GetComponent<GuildDetailPopup>().Init( json, dp );
    }

    void Init( string json, int depth )
    {
        _guildinfo = JsonUtility.FromJson<GuildSetupInfoList>( json );
        guildinfoui.SetGuild( _guildinfo );

        // Any detailType other than these two cases leaves both button objects in whatever state
        // the prefab had.
        switch( detailType )
        {
            case GuildDetailPopupType.REGIST :
                guildRegistBtn.SetActive( true );
                guildInviteBtns.SetActive( false );
                break;

            case GuildDetailPopupType.INVITE :
                guildRegistBtn.SetActive( false );
                guildInviteBtns.SetActive( true );
                break;
        }

        Open( depth );
    }

    /// <summary>
    /// Accept and deny send the same request, 9207, and differ only in acceptFlag: 1 here, 0 in
    /// OnInviteDenyBtn.
    /// </summary>
    public void OnInviteConfirmBtn()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add( "guildName", _guildinfo.guildInfo.guildName );
        data.Add( "acceptFlag", 1 );
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary( GameManager.GameIP, 9200, 9207, OnInvite, data, true, true, PopupType.YES_NO );
    }

    public void OnInviteDenyBtn()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add( "guildName", _guildinfo.guildInfo.guildName );
        data.Add( "acceptFlag", 0 );
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary( GameManager.GameIP, 9200, 9207, OnInvite, data, true, true, PopupType.YES_NO );
    }

    /// <summary>
    /// Only ret 1 and ret 4 are handled; any other value leaves the popup as it is.
    /// </summary>
    void OnInvite( string json, int ret )
    {
        if( ret == 1 )
        {
            // The action that pops back to the main UI is registered with InitQueue before the
            // guild info request is enqueued and the queue is sent.
            SingletonMonoBehaviour<NetworkManager>.Instance.InitQueue( delegate ()
            {
                UIManager.PopStackableTo( StackableUI.mainUI );
            } );
            SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue( GameManager.GameIP, 9200, 9200, OnGuildInfo, null, true, false, 1, 2 );
            SingletonMonoBehaviour<NetworkManager>.Instance.SendQueue();
        }
        else if( ret == 4 )
        {
            // 두곳에서 초대 받았는데 한곳에서 가입하면 다른 곳에서는 가입 불가 처리
            GuildInviteBoxUI.Instance.RemoveGuild( _guildinfo.guildInfo.guildName );
            // RemoveGuild rebuilds the invite box through RefreshItems, so the list underneath no
            // longer shows this guild when Back closes the popup.
            Back();
        }
    }

    /// <summary>
    /// Handles the guild info reply: ret 1 stores the info and clears the user's guild name, ret 2
    /// also takes the name from myGuild and enqueues a 9202 detail request for that guild.
    /// GuildMakeUI has the same two handlers.
    /// </summary>
    void OnGuildInfo( string json, int ret )
    {
        if( ret == 1 )
        {
            // 허가 길드가 없는 정보
            Singleton<Guild>.Instance.myGuildInfo = JsonUtility.FromJson<GuildInfo>( json );
            Singleton<UserData>.Instance.GuildName = string.Empty;
            Singleton<UserData>.Instance.GuildCoin = Singleton<Guild>.Instance.myGuildInfo.guildCoin;
        }
        else if( ret == 2 )
        {
            // 허가 길드가 있는 정보
            Singleton<Guild>.Instance.myGuildInfo = JsonUtility.FromJson<GuildInfo>( json );
            Singleton<UserData>.Instance.GuildName = Singleton<Guild>.Instance.myGuildInfo.myGuild;
            Singleton<UserData>.Instance.GuildCoin = Singleton<Guild>.Instance.myGuildInfo.guildCoin;
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add( "guildName", Singleton<UserData>.Instance.GuildName );
            // Only enqueued; this method does not call SendQueue itself.
            SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue( GameManager.GameIP, 9200, 9202, OnDetailGuildInfo, data, true, false );
        }
    }

    void OnDetailGuildInfo( string json, int ret )
    {
        if( ret == 1 )
        {
            // 허가 길드의 디테일 정보
            Singleton<Guild>.Instance.myGuildSetupInfo = JsonUtility.FromJson<GuildSetupInfoList>( json );  // 길드설정
        }
    }

    /// <summary>
    /// The level check runs on the client before any request, so a player below
    /// Guild.GuildContentOpenLv gets the warning popup and nothing is sent.
    /// </summary>
    public void OnRegistBtn()
    {
        // 등록시 길드 상태
        if( Singleton<UserData>.Instance.Level < Guild.GuildContentOpenLv )
        {
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup( string.Empty, string.Format( Localization.Get( "guildopenlvwarn" ), Guild.GuildContentOpenLv ), PopupType.OK, SortID.GOLD );
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add( "guildName", _guildinfo.guildInfo.guildName );
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary( GameManager.GameIP, 9200, 9205, OnRegist, data, true, true, PopupType.YES_NO );
    }

    void GoMainUI()
    {
        UIManager.PopStackableTo( StackableUI.mainUI );
    }

    /// <summary>
    /// ret 1 sets the guild name locally, then refreshes guild info through Login.OnGuildInfo
    /// rather than this class's own OnGuildInfo; the success popup is registered with InitQueue and
    /// returns to the main UI through GoMainUI. ret 3 puts the guild's limitLv into its message;
    /// values other than 1 to 5 show nothing.
    /// </summary>
    void OnRegist( string json, int ret )
    {
        if( ret == 1 )
        {
            SingletonMonoBehaviour<NetworkManager>.Instance.InitQueue( delegate ()
            {
                SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup( string.Empty, Localization.Get( "guildregistlimitwarn4" ), PopupType.OK, SortID.GOLD, 0, GoMainUI );
            } );
            // 유저 길드 정보 세팅
            Singleton<UserData>.Instance.GuildName = _guildinfo.guildInfo.guildName;
            SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue( GameManager.GameIP, 9200, 9200, Login.OnGuildInfo, null, true, false, 1, 2 );
            SingletonMonoBehaviour<NetworkManager>.Instance.SendQueue();
        }
        else if( ret == 2 )
        {
            // Here the popup's callback is Back, so dismissing it also closes this detail popup;
            // ret 3 to 5 leave the popup open.
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup( string.Empty, Localization.Get( "guildregistlimitwarn3" ), PopupType.OK, SortID.GOLD, 0, Back );
        }
        else if( ret == 3 )
        {
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup( string.Empty, string.Format( Localization.Get( "guildregistlimitwarn" ), _guildinfo.guildInfo.limitLv ), PopupType.OK, SortID.GOLD );
        }
        else if( ret == 4 )
        {
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup( string.Empty, Localization.Get( "guildregistlimitwarn2" ), PopupType.OK, SortID.GOLD );
        }
        else if( ret == 5 )
        {
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup( string.Empty, Localization.Get( "guildinvitewarn2" ), PopupType.OK, SortID.GOLD );
        }

    }
}
