/*
 * Lists the guild invitations the player has received. InviteGuildList is the JsonUtility target
 * for the guild_list array, and GuildInviteBoxUI keeps one in list and rebuilds the grid from it
 * in RefreshItems. The static Instance lets other screens, such as GuildDetailPopup, remove a
 * guild while the box is open; it is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public struct InviteGuildList
{
    public List<RecommendGuild> guild_list;

    /// <summary>
    /// Treats a null list, as left when guild_list is absent, as empty.
    /// </summary>
    public int Count
    {
        get
        {
            if( guild_list == null || guild_list.Count == 0 )
            {
                return 0;
            }

            return guild_list.Count;
        }
    }

    public RecommendGuild this[int idx]
    {
        get
        {
            return guild_list[idx];
        }
    }

    /// <summary>
    /// Removes every entry whose guildName equals name, so duplicates all go.
    /// </summary>
    public void Remove( string name )
    {
        guild_list.RemoveAll( t => t.guildName.Equals( name ) );
    }
}

public class GuildInviteBoxUI : StackableUI {

    static GuildInviteBoxUI instance;

    public UIGrid grid;
    public AssetLoadInfo prefabinfo;
    public GameObject empty;
    public UIScrollView sv;

    InviteGuildList list;

    public static GuildInviteBoxUI Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        instance = null;
    }

    void OnEnable()
    {
        grid.Reposition();
        sv.ResetPosition();
    }

    public void Init( string json )
    {
        // Null or empty JSON shows the empty placeholder without parsing, and list keeps its
        // default value.
        if( string.IsNullOrEmpty( json ) )
        {
            empty.SetActive( true );
        }
        else
        {
            list = JsonUtility.FromJson<InviteGuildList>( json );
            RefreshItems();
        }

        Open();
    }

    public void RemoveGuild( string name )
    {
        list.Remove( name );
        RefreshItems();
    }

    public void RefreshItems()
    {
        GameObjectUtil.ClearChild( grid.transform );

        if( list.Count == 0 )
        {
            empty.SetActive( true );
        }
        else
        {
            // bEmpty stays true when every invitation has passed its delTime, so the placeholder
            // shows even though list.Count is above zero.
            bool bEmpty = true;
            GameObject prefab = prefabinfo.LoadPrefab();
            for( int i = 0; i < list.Count; ++i )
            {
                // 서버에서 검사해주지만 일단 로컬에서 딜레이 비교
                if( list[i].delTime <= UtcTime.NowMillis )
                {
                    continue;
                }

                GameObject go = NGUITools.AddChild( grid.gameObject, prefab );
                // Each row gets RefreshItems as its callback, so the grid can be rebuilt from
                // list.
                go.GetComponent<GuildListItem>().SetGuild( list[i], RefreshItems );
                go.name = GameObjectUtil.GetDecimalStringThree( i );
                bEmpty = false;
            }

            empty.SetActive( bEmpty );

            grid.Reposition();
            sv.ResetPosition();
        }
    }
}
