/*
 * Read-only preview of another user's PvP fish tank. Create instantiates the prefab and requests
 * the tank by user name; the popup opens only when the reply code is 1, after every list item is
 * marked empty and the returned fish are filled in. PvPFishTankInfo is the per-slot record used by
 * the editable tank popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PvPFishTankInfo
{
	public byte slotNum;

	public uint fishID;

	public byte rare;

	public float weight;

	public byte star;

	public byte growState;

	public byte useCount;

	public bool Rare
	{
		get
		{
			return this.rare == 1;
		}
		set
		{
			this.rare = ((!value) ? (byte)0 : (byte)1);
		}
	}

	public bool Big
	{
		get
		{
			return this.star == 5;
		}
	}

	public bool Grown
	{
		get
		{
			return this.growState == 2;
		}
	}

	/// <summary>
	/// Looked up in the server fish data on each read rather than stored in the record.
	/// </summary>
	public bool Wild
	{
		get
		{
			ServerFishData fishDataByID = SingletonMonoBehaviour<GameManager>.Instance.GetFishDataByID(this.fishID);
			return fishDataByID.isWild;
		}
	}
}

public class PvPAquaPreviewPopup : PopupUI
{
	public DetailFishListItem[] fishs;

	public static void Create(string uname)
	{
		GameObject original = AssetManager.LoadPrefab("uiprefab", "PvpAquariumPreviewPopup", "Assets/Contents/Prefab/Lobby/PvpAquariumPreviewPopup.prefab");
		GameObject gameObject = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, original);
		gameObject.GetComponent<PvPAquaPreviewPopup>().SetFishs(uname);
	}

	public void SetFishs(string uname)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.SendPvPUserFishTankInfo(uname, new Action<string, int>(this.OnAquaInfo));
	}

	private void OnAquaInfo(string json, int ret)
	{
		if (ret == 1)
		{
			Dictionary<string, object> dictionaryByJson = MUtil.GetDictionaryByJson(json);
			Dictionary<string, object>[] fishList = dictionaryByJson["fish_list"] as Dictionary<string, object>[];
			if (fishList == null || fishList.Length == 0)
			{
				for (int i = 0; i < this.fishs.Length; i++)
				{
					this.fishs[i].Empty = true;
				}
			}
			else
			{
				for (int j = 0; j < this.fishs.Length; j++)
				{
					this.fishs[j].Empty = true;
					if (j < fishList.Length)
					{
						Dictionary<string, object> fish = fishList[j];
						int slot = MUtil.SafeGetValue<int>(fish, "slotNum");
						// Entry j fills item j only when its slotNum is j; for fish_list [{slotNum
						// 0}, {slotNum 2}] item 0 is filled, item 1 stays empty and item 2 is
						// never reached.
						if (j == slot)
						{
							this.fishs[slot].Empty = false;
							this.fishs[slot].SetPvPFish(MUtil.SafeGetValue<uint>(fish, "fishID"), MUtil.SafeGetValue<float>(fish, "weight"), MUtil.SafeGetValue<byte>(fish, "star"), MUtil.SafeGetValue<byte>(fish, "rare") == 1, MUtil.SafeGetValue<byte>(fish, "wild") == 1);
						}
					}
				}
			}
			this.Open();
		}
	}
}
