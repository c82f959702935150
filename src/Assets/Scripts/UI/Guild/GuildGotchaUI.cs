/*
 * Runs the guild draw screen, which is paid for with guild coins. Init parses the draw info into
 * ginfo, and SetGuildGotchaInfo draws the area logo, price, level and license from it together
 * with UserData. OnGotchaBtn checks the coin balance locally, blocks touches and sends the draw
 * with the client's buff_lv; OnGotcha stores the new coin balance, adds the prize to the Inventory
 * singleton and opens the result screen. When the server answers ret 4, the info is fetched again
 * and redrawn so that the next draw sends the current level.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildGotchaUI : StackableUI {

    public GameObject logoSpot;
    public FixedUILabel guildgotchaLv;
    public UILabel licenseLb;
    public UISprite license;
    public UISprite fromGrade;
    public UISprite toGrade;
    public UILabel gotchaCharge;

    /// <summary>
    /// Replaced in OnGotcha's ret 4 branch; OnGotchaBtn and OnInfoBtn read whatever value it holds
    /// at the time.
    /// </summary>
    GuildGotchaInfo ginfo;

    public void Init( string json )
    {
        ginfo = JsonUtility.FromJson<GuildGotchaInfo>( json );

        SetGuildGotchaInfo();
        
        Open();
    }

    void SetGuildGotchaInfo()
    {
        byte lv = ( byte )ginfo.buff_lv;
        byte llv = ( byte )Singleton<UserData>.Instance.LicenseID;
        // The logo index is the smaller of the buff level and the license id: buff level 5 with
        // license 3 loads AreaLogo3.
        byte idx = llv >= lv ? lv : llv;

        // The old logo is cleared first, so repeated calls, as after ret 4, do not stack logos.
        GameObjectUtil.ClearChild( logoSpot.transform );
        GameObject prefab = AssetManager.LoadPrefab( "uiprefab", "AreaLogo" + idx, "Assets/Contents/Prefab/Lobby/AreaLogo" + idx + ".prefab" );
        NGUITools.AddChild( logoSpot, prefab );
        gotchaCharge.text = ginfo.gachaPrice.ToString();
        guildgotchaLv.text = ginfo.buff_lv;
        licenseLb.text = Singleton<UserData>.Instance.LicenseID.ToString();
        // licenseColor is indexed by the license id minus one, so id 1 takes the first color.
        license.color = SingletonMonoBehaviour<UIManager>.Instance.licenseColor[( byte )Singleton<UserData>.Instance.LicenseID - 1];
    }

    public override void OnTop()
    {
        base.OnTop();

        // Refreshes the top bar's guild info each time this screen comes back to the top.
        SingletonMonoBehaviour<TopUserInfo>.Instance.SetGuildInfo();
    }

    public void OnGotchaBtn()
    {
        // This local check spares a request; the server also answers ret 2 when coins are short.
        if( Singleton<UserData>.Instance.GuildCoin < ginfo.gachaPrice )
        {
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup( string.Empty, Localization.Get( "notenoughgcoin" ), PopupType.OK, SortID.GOLD );
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add( "clientGLv", ginfo.buff_lv );

        // Touches stay blocked until a reply arrives; the ret 2, 3 and 4 branches turn the block
        // off again, and the ret 1 branch does not clear it here.
        SingletonMonoBehaviour<UIManager>.Instance.touchBlock = true;
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary( GameManager.GameIP, 9200, 9221, OnGotcha, data, true, true, PopupType.YES_NO );
    }

    void OnGotcha( string json, int ret )
    {
        if( ret == 1 )
        {
            // The reply is read field by field from a dictionary with SafeGetValue rather than
            // through JsonUtility.
            Dictionary<string, object> dic = MUtil.GetDictionaryByJson( json );

            Singleton<UserData>.Instance.GuildCoin = MUtil.SafeGetValue<uint>( dic, "guildCoin" );

            GotchaResult result = new GotchaResult();
            result.invenIDX = MUtil.SafeGetValue<long>( dic, "invenIDX" );
            result.sortID = (SortID)MUtil.SafeGetValue<byte>( dic, "sortID" );
            result.itemID = MUtil.SafeGetValue<uint>( dic, "itemID" );
            result.itemAmount = MUtil.SafeGetValue<uint>( dic, "amount" );
            result.option1ID = MUtil.SafeGetValue<byte>( dic, "opType1" );
            result.option1Value = MUtil.SafeGetValue<float>( dic, "opValue1" );
            result.option2ID = MUtil.SafeGetValue<byte>( dic, "opType2" );
            result.option2Value = MUtil.SafeGetValue<float>( dic, "opValue2" );
            result.option3ID = MUtil.SafeGetValue<byte>( dic, "opType3" );
            result.option3Value = MUtil.SafeGetValue<float>( dic, "opValue3" );

            // invenIDX 0 marks a result with no inventory entry; it is passed on with ret 5 and
            // nothing is added to the inventory.
            if( result.invenIDX == 0 )
            {
                result.ret = 5;
            }
            else
            {
                result.ret = 1;
                SortID sid = ( SortID )result.sortID;

                // Rods, lines and lures are added as equipment with three option pairs, while bait
                // and fiber get only id and amount; any other sortID is not added locally but is
                // still shown.
                switch( sid )
                {
                    case SortID.ROD:
                        Singleton<Inventory>.Instance.AddEquip( SortID.ROD, result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, 
                            result.option3ID, result.option3Value, result.itemAmount );
                        break;

                    case SortID.LINE:
                        Singleton<Inventory>.Instance.AddEquip( SortID.LINE, result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value,
                            result.option3ID, result.option3Value, result.itemAmount );
                        break;

                    case SortID.LURE:
                        Singleton<Inventory>.Instance.AddEquip( SortID.LURE, result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value,
                            result.option3ID, result.option3Value, result.itemAmount );
                        break;
                    
                    case SortID.BAIT :
                        Singleton<Inventory>.Instance.Add( SortID.BAIT, result.invenIDX, result.itemID, result.itemAmount );
                        break;

                    case SortID.FIBER :
                        Singleton<Inventory>.Instance.Add( SortID.FIBER, result.invenIDX, result.itemID, result.itemAmount );
                        break;
                }
            }

            // The same minimum of buff level and license id as in SetGuildGotchaInfo, so the
            // result screen uses the same logo index.
            byte lv = ( byte )ginfo.buff_lv;
            byte llv = ( byte )Singleton<UserData>.Instance.LicenseID;
            byte idx = llv >= lv ? lv : llv;

            GotchaResultUI.Create( 2, result, idx );
        }
        else if( ret == 2 )
        {
            SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup( string.Empty, Localization.Get( "notenoughgcoin" ), PopupType.OK, SortID.GOLD );
        }
        else if( ret == 3 )
        {
            SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup( string.Empty, Localization.Get( "guildgotchawarn3" ), PopupType.OK, SortID.GOLD );
        }
        else if( ret == 4 )
        {
            SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
            // 9236 fetches the draw info again; on success ginfo and the screen are replaced, so
            // the next OnGotchaBtn sends the new buff_lv as clientGLv.
            SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader( GameManager.GameIP, 9200, 9236, delegate ( string gachajson, int ret1 )
            {
                if( ret1 == 1 )
                {
                    GuildGotchaInfo ginfo1 = JsonUtility.FromJson<GuildGotchaInfo>( gachajson );

                    ginfo = ginfo1;
                    SetGuildGotchaInfo();

                    SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup( string.Empty, Localization.Get( "guildgotchawarn4" ), PopupType.OK, SortID.GOLD );
                }
            }, true, true, PopupType.YES_NO );
        }
    }

    public void OnInfoBtn()
    {
        GotchaItemInfoPopup.CreateGuild( ginfo.item_list );
    }
}
