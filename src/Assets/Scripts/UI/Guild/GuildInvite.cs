/*
 * Looks up a player by name for a guild invitation and shows at most one result row.
 * OnFindNameSubmit sends the name, and OnFind fills the single GuildInviteListItem with the found
 * user and hands it OnInvite, which hides the row and brings back the empty placeholder.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildInvite : MonoBehaviour {

    public UIInput findnameInput;
    public GameObject empty;
    public GuildInviteListItem item;

    /// <summary>
    /// Each time the panel is shown, the previous search result is hidden.
    /// </summary>
    void OnEnable()
    {
        item.gameObject.SetActive( false );
        empty.SetActive( true );
    }

    public void OnFindNameSubmit()
    {
        // Empty input sends nothing.
        if( string.IsNullOrEmpty( findnameInput.value ) )
        {
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add( "inviteUserName", findnameInput.value );
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary( GameManager.GameIP, 9200, 9214, OnFind, data, true, true, PopupType.YES_NO );
    }

    // ㅇㅇㅇㅇㅇㅇㅇㅇ님이 길드에 초대 한거 처짐
    void OnInvite()
    {
        item.gameObject.SetActive( false );
        empty.SetActive( true );
    }

    /// <summary>
    /// ret 1 shows the user; 2, 3 and 4 show messages and leave the current row as it is.
    /// </summary>
    void OnFind( string json, int ret )
    {
        if( ret == 1 )
        {
            FindUserInfo finfo = JsonUtility.FromJson<FindUserInfo>( json );
            item.SetUser( finfo, OnInvite );
            item.gameObject.SetActive( true );
            empty.SetActive( false );
        }
        else if( ret == 2 )
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast( Localization.Get( "cantfinduser" ) );
        }
        else if( ret == 3 )
        {
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup( string.Empty, Localization.Get( "alreadyinguild" ), PopupType.OK, SortID.GOLD );
        }
        else if( ret == 4 )
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast( Localization.Get( "noright" ) );
        }
    }
}
