/*
 * Composes and sends a guild mail with a title and a text. The inputs start out holding localized
 * prompt texts, and OnSendBtn treats an input still equal to its prompt as empty. After a
 * successful send, Init puts the prompts back.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMail : MonoBehaviour {

    public GameObject blocker;
    public UIInput titleInput;
    public UIInput textInput;

    void OnEnable()
    {
        // The blocker covers the form when the player's guildClass is above 2, checked again on
        // each enable.
        blocker.SetActive( Singleton<Guild>.Instance.myInfo.guildClass > 2 );
        Init();
    }
    void Init()
    {
        titleInput.value = Localization.Get( "inputtitleplz" );
        textInput.value = Localization.Get("inputtextplz");
    }

    public void OnSendBtn()
    {
        if( string.IsNullOrEmpty( titleInput.value ) || titleInput.value.Equals( Localization.Get( "inputtitleplz" ) ) )
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast( Localization.Get( "inputtitleplz" ) );
            return;
        }

        if( string.IsNullOrEmpty( textInput.value ) || textInput.value.Equals(Localization.Get("inputtextplz")) )
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast( Localization.Get( "inputtextplz" ) );
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add( "guildName", Singleton<UserData>.Instance.GuildName );
        data.Add( "title", titleInput.value );
        data.Add( "message", textInput.value );
        // The server day goes with the mail as the today field.
        data.Add( "today", UtcTime.serverDay );

        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary( GameManager.GameIP, 9200, 9211, OnSend, data, true, true, PopupType.YES_NO );
    }

    /// <summary>
    /// Only ret 1 resets the form; on ret 2 or 3 the typed text stays for another try.
    /// </summary>
    void OnSend( string json, int ret )
    {
        if( ret == 1 )
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast( Localization.Get( "sendmaildone" ) );
            Init();
        }
        else if( ret == 2 )
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast( Localization.Get( "noright" ) );
        }
        else if( ret == 3 )
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast( Localization.Get( "guildmailwarn" ) );
        }
    }
}
