/*
 * Shows pending guild join requests from the static confirmList to members whose guildClass is 2
 * or lower. Other members see a rights warning instead. SetList reuses the prefab object as the
 * first row and clones it under the grid for each further request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildConfirm : MonoBehaviour
{
	/// <summary>
	/// Shared static list that Awake and SetList read. It must be assigned before they run, or
	/// reading Count fails.
	/// </summary>
	public static GuildConfirmList confirmList;
	public GameObject prefab;
	public UILabel empty;
	public UIGrid grid;
	private List<GuildMemberListItem> items = new List<GuildMemberListItem>();

	private void Awake()
	{
		if (Singleton<Guild>.Instance.myInfo.guildClass <= 2)
		{
			this.empty.cachedGameObject.SetActive(false);
			this.SetList();
		}
		else
		{
			this.empty.text = Localization.Get("guildrightwarn");
			this.empty.cachedGameObject.SetActive(true);
			this.prefab.SetActive(false);
		}
	}

	public void SetList()
	{
		// Destroys the rows built earlier, except the prefab object, which is reused as row 0.
		for (int i = 0; i < this.items.Count; i++)
		{
			if (!this.items[i].cachedGameObject.Equals(this.prefab))
			{
				NGUITools.Destroy(this.items[i].cachedGameObject);
			}
		}
		// With no requests, the empty label shows the no-request message and the prefab row is
		// hidden.
		if (GuildConfirm.confirmList.Count == 0)
		{
			this.empty.text = Localization.Get("guildconfirmwarn3");
			this.empty.cachedGameObject.SetActive(true);
			this.prefab.SetActive(false);
		}
		else
		{
			this.empty.cachedGameObject.SetActive(false);
			this.prefab.SetActive(true);
			for (int j = 0; j < GuildConfirm.confirmList.Count; j++)
			{
				GuildMemberListItem guildMemberListItem;
				if (j == 0)
				{
					guildMemberListItem = this.prefab.GetComponent<GuildMemberListItem>();
				}
				else
				{
					GameObject gameObject = NGUITools.AddChild(this.grid.gameObject, this.prefab);
					guildMemberListItem = gameObject.GetComponent<GuildMemberListItem>();
				}
				guildMemberListItem.SetMember(GuildConfirm.confirmList[j]);
				guildMemberListItem.name = GameObjectUtil.GetDecimalStringThree(j);
				this.items.Add(guildMemberListItem);
			}
			// Asks UIGrid to lay out the new rows on its next update.
			this.grid.repositionNow = true;
		}
	}
}
