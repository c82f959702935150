/*
 * A popup that lists any guild's members. Create requests the list by guild name. On success, a
 * coroutine loads the prefab asynchronously and instantiates it under the popup root. Init then
 * parses the JSON and fills the rows the same way the member tab does, but keeps the server order
 * and sets no config buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildMemberPopup : DisappearPopupUI 
{
	
	public GuildMemberListItem[] listitem;
	public UIGrid grid;

	public static void Create(string gname)
	{
		Dictionary<string, object> param = new Dictionary<string, object>
		{
			{"guildName", gname}
		};
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP,9200,9203,OnGuildMemberInfo,param,true,true,PopupType.OK);				
	}

	private static void OnGuildMemberInfo(string json,int ret)
	{
		if(ret == 1)
		{
			// The callback is static and has no instance, so loading runs through the shared
			// coroutine runner.
			SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(json));
		}
	}

	static IEnumerator Load(string json)
	{
		var ar = AssetManager.LoadPrefabAsync("uiprefab","GuildMemberPopup");
		yield return ar;
		var prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);

		go.GetComponent<GuildMemberPopup>().Init(json);
	}

	void Init(string json)
	{
		list = JsonUtility.FromJson<GuildMemberList>(json);
		RefreshMembers();
		Open();
	}
	GuildMemberList list;
	void RefreshMembers()
	{
		// Only listitem[0] stays active, and the rest are templates to clone.
		for(int i = 1; i<listitem.Length;i++)
		{
			listitem[i].cachedGameObject.SetActive(false);
		}
		for(int i=0; i<list.Count;i++)
		{
			GameObject gitem=null;
			// The master fills listitem[0] directly, and other classes clone
			// listitem[guildClass-1]. Rows are ranked by i+1 in server order.
			if(list[i].guildClass == 1)//guildmaster
			{
				gitem = listitem[0].cachedGameObject;
			} else
			{
				gitem = NGUITools.AddChild(grid.gameObject, listitem[list[i].guildClass-1].cachedGameObject);
			}
			var item = gitem.GetComponent<GuildMemberListItem>();
			
			item.SetMember(list[i],i+1);
			
			gitem.SetActive(true);
			gitem.name = GameObjectUtil.GetDecimalStringThree(i);
		}
	}

}
