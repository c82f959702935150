/*
 * Collects and sends the settings for a new guild: name, emblem, join policy and minimum level.
 * Init resets the policy to 1, the emblem to 0 and the level to minLv; the level buttons and the
 * typed level are clamped to minLv..maxLv. OnGuildNameSubmit only checks whether the name is free,
 * while OnMakeBtn checks the gold cost and sends the creation request. After success the gold is
 * taken locally and guild info is refreshed through the same handlers GuildDetailPopup uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMakeUI : StackableUI {

    public UIInput guildNameInput;
    public GameObject guildNameCursor;
    public UIInput limitLvInput;
    public Transform focus;

    public UILabel makePriceLb;
    public UILabel limitLvLb;
    public UILabel policyLb;
    public GameObject emblemSpot;

    public int minLv;
    public int maxLv;

    int _policy;
    /// <summary>
    /// Write only; each set also updates policyLb from GuildConfig.policyinfos, so the value must
    /// be a valid index there.
    /// </summary>
    int Policy
    {
        set
        {
            _policy = value;
            policyLb.text = Localization.Get( GuildConfig.policyinfos[value] );
        }
    }
    /// <summary>
    /// Sent as limitLv; starts at minLv and is kept within minLv..maxLv by the handlers below.
    /// </summary>
    int currentLv;

    /// <summary>
    /// Static so it can be set from outside this instance; OnTop redraws the emblem from it each
    /// time this screen returns to the top.
    /// </summary>
    public static byte emblemNumber;

    /// <summary>
    /// Gold cost, shown in Init, checked in OnMakeBtn and subtracted after ret 1.
    /// </summary>
    public ulong makePrice;

    public void Init()
    {
        Policy = 1;

        emblemNumber = 0;
        currentLv = minLv;
        makePriceLb.text = makePrice.ToString();

        Open();
    }

    public override void OnTop()
    {
        base.OnTop();

        GameObjectUtil.ClearChild( emblemSpot.transform );
        NGUITools.AddChild( emblemSpot, Guild.EmblemPrefab( emblemNumber ) );
    }

    public void OnLvLeftBtn()
    {
        --currentLv;
        if( currentLv < minLv )
        {
            currentLv = minLv;
        }

        limitLvLb.text = currentLv.ToString();
    }

    public void OnLvRightBtn()
    {
        ++currentLv;
        if( currentLv > maxLv )
        {
            currentLv = maxLv;
        }

        limitLvLb.text = currentLv.ToString();
    }

    /// <summary>
    /// Parses the typed level and clamps it: with minLv 10 and maxLv 50, 70 becomes 50, 3 becomes
    /// 10, and text that is not a number also becomes 10.
    /// </summary>
    public void OnLimitLvSubmit()
    {
        currentLv = 0;
        if( int.TryParse( limitLvInput.value, out currentLv ) )
        {
            if( currentLv > maxLv )
            {
                currentLv = maxLv;
            }

            if( currentLv < minLv )
            {
                currentLv = minLv;
            }
        }
        else
        {
            currentLv = minLv;
        }

        limitLvLb.text = currentLv.ToString();
    }

    public void OnGuildNameSubmit()
    {
        if( string.IsNullOrEmpty( guildNameInput.value ) )
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast( Localization.Get( "guildmakewarn2" ) );
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add( "guildName", guildNameInput.value );
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary( GameManager.GameIP, 9200, 9209, OnGuildNameCheck, data, true, true, PopupType.YES_NO );
    }

    /// <summary>
    /// ret 1 only reports; ret 2 also clears the name so that it must be typed again.
    /// </summary>
    void OnGuildNameCheck( string json, int ret )
    {
        if( ret == 1 )
        {
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup( string.Empty, Localization.Get( "guildmakewarn6" ), PopupType.OK, SortID.GOLD );
        }
        else if( ret == 2 )
        {
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup( string.Empty, Localization.Get( "guildmakewarn7" ), PopupType.OK, SortID.GOLD );
            guildNameInput.value = string.Empty;
        }
    }

    public void OnGuildNameChanged()
    {
        guildNameCursor.SetActive( string.IsNullOrEmpty( guildNameInput.value ) );
    }

    public void OnEmblemBtn()
    {
        EmblemPopup.Create( 0 );
    }

    public void OnMakeBtn()
    {
        if( string.IsNullOrEmpty( guildNameInput.value ) )
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast( Localization.Get( "guildmakewarn10" ) );
            return;
        }

        // When CheckCharge returns false, nothing is sent.
        if( !Singleton<UserData>.Instance.CheckCharge( SortID.GOLD, ( uint )makePrice ) )
        {
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add( "guildName", guildNameInput.value );
        data.Add( "guildAmblem", emblemNumber );
        // _policy is the last value given to Policy, 1 unless a policy button was pressed.
        data.Add( "openState", _policy );
        data.Add( "limitLv", currentLv );
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary( GameManager.GameIP, 9200, 9208, OnMakeGuild, data, true, true, PopupType.YES_NO );
    }

    /// <summary>
    /// ret 1 creates the guild; ret 3 shows a message and closes the screen; ret 4 opens the gold
    /// shop prompt; other values do nothing.
    /// </summary>
    void OnMakeGuild( string json, int ret )
    {
        if( ret == 1 )
        {
            // Gold is subtracted locally before the queued guild info refresh is sent.
            Singleton<UserData>.Instance.Gold -= makePrice;
            // The toast and Back are registered with InitQueue before the info request is enqueued
            // and sent.
            SingletonMonoBehaviour<NetworkManager>.Instance.InitQueue( delegate ()
            {
                SingletonMonoBehaviour<ToastManager>.Instance.SetToast( Localization.Get( "guildmakewarn8" ) );
                Back();
            } );
            SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue( GameManager.GameIP, 9200, 9200, OnGuildInfo, null, true, false, 1, 2 );
            SingletonMonoBehaviour<NetworkManager>.Instance.SendQueue();
        }
        else if( ret == 3 )
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("guildmakewarn9"));
            Back();
        }
        else if( ret == 4 )
        {
            Shop.ShowAskGoldShopPopup();
        }
    }

    void OnGuildInfo( string json, int ret )
    {
        if( ret == 1 )
        {
            // 허가 길드가 없는 정보
            // 길드 정보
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
            SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue( GameManager.GameIP, 9200, 9202, OnDetailGuildInfo, data, true, false ); // 길드설정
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

    public void OnPolicyBtn( int policynum )
    {
        Policy = policynum;

        // Moves the focus marker under the clicked button and centers it; MarkParentAsChanged lets
        // NGUI widgets under it pick up the new parent.
        focus.parent = UIButton.current.transform;
        focus.localPosition = Vector3.zero;
        NGUITools.MarkParentAsChanged( UIButton.current.gameObject );
    }

}
