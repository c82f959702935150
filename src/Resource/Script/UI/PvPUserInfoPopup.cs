/*
 * Shows another player's PvP profile by chaining three server requests, each sent only after the
 * previous reply returns code 1. First it fetches the battle stats, which fill the labels and the
 * stacked win/draw bars. Next it sets the equipment: the viewer's own gear is read from local
 * UserData, and any other user's gear comes from an equipment request. Last, the fish-tank reply
 * fills the fish slots and the popup opens. Any other return code stops the chain, and the popup
 * is never opened.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class PvPUserInfoPopup : PopupUI
{
	public DetailRodListItem rodinfo;
	public DetailRodListItem lineinfo;
	public DetailLureListItem lureinfo;

	public UILabel pvpPoint;
	public UILabel pvpRecordPoint;
	public UILabel pvpRank;
	public UILabel pvpRecordRank;
	public UILabel winCount;
	public UILabel loseCount;
	public UILabel drawCount;
	public FixedUILabel winPercent;
	public UISprite winGraph;
	public UISprite drawGraph;

	/// <summary>
	/// Kept so that later callbacks in the chain can send their follow-up requests for the same
	/// user.
	/// </summary>
	private string userName { get; set; }

	public static void Create(string uname)
	{
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(uname));
	}

	private static IEnumerator Load(string uname)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "PvPUserInfoPopup");
		yield return ar;
		GameObject prefab = ar.asset as GameObject;

		PopupManager pm = SingletonMonoBehaviour<PopupManager>.Instance;
		GameObject go = NGUITools.AddChild(pm.cachedGameObject, prefab);
		PvPUserInfoPopup pvpPopup = go.GetComponent<PvPUserInfoPopup>();
		pvpPopup.Init(uname);
	}

	public void Init(string uname)
	{
		this.userName = uname;

		SingletonMonoBehaviour<NetworkManager>.Instance.SendPvPUserBattleInfo(uname, OnPvPBattleInfo);
	}

	private void OnPvPBattleInfo(string json, int ret)
	{
		if (ret == 1)
		{
			Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);

			pvpPoint.text = MUtil.SafeGetValue<string>(dic, "pvpPoint");
			pvpRecordPoint.text = MUtil.SafeGetValue<string>(dic, "bestPoint");
			pvpRank.text = MUtil.SafeGetValue<string>(dic, "pvpRanking");
			int bestRank = MUtil.SafeGetValue<int>(dic, "bestRanking");
			// A best rank of 0 is shown as "-" rather than as a number.
			pvpRecordRank.text = bestRank != 0 ? bestRank.ToString() : "-";
			int win = MUtil.SafeGetValue<int>(dic, "wCount");
			int draw = MUtil.SafeGetValue<int>(dic, "dCount");
			// bCount is read as a float, so the int divisions below produce fractions instead of
			// truncating to 0.
			float battleCount = MUtil.SafeGetValue<float>(dic, "bCount");

			float winGraphFill = 0;
			float drawGraphFill = 0;

			// With zero battles the win bar is full and the draw bar is empty, which also avoids
			// dividing by zero.
			if (battleCount == 0) {
				winGraphFill = 1;
			}
			else {

				winGraphFill = win / battleCount;
				// The bars are stacked: the draw fill adds onto the win fill. For example, 6 wins
				// and 2 draws in 10 battles give a win fill of 0.6 and a draw fill of 0.8.
				drawGraphFill = (draw / battleCount) + winGraphFill;
			}

			winGraph.fillAmount = winGraphFill;
			drawGraph.fillAmount = drawGraphFill;

			winCount.text = win.ToString();
			drawCount.text = draw.ToString();
			loseCount.text = MUtil.SafeGetValue<string>(dic, "lCount");
			// Shows the win fill scaled to a percentage, so 0.6 becomes 60, and zero battles show
			// 100.
			winPercent.text = (winGraphFill * 100);

			// Viewing your own profile uses the locally equipped items and skips the equipment
			// request, going straight to the fish tank.
			if (userName.Equals(GameManager.NickName))
			{
				rodinfo.SetRod(UserData.Instance.EquippedRod);
				lineinfo.SetLine(UserData.Instance.EquippedLine);
				lureinfo.SetLure(UserData.Instance.EquippedLure);

				SingletonMonoBehaviour<NetworkManager>.Instance.SendPvPUserFishTankInfo(userName, OnAquaInfo);
			}
			else
			{
				SingletonMonoBehaviour<NetworkManager>.Instance.SendPvPUserEquipInfo(userName, OnPvPEquipInfo);
			}
		}
	}

	private void OnPvPEquipInfo(string json, int ret)
	{
		if (ret == 1)
		{
			Inventory.PvPUserEquipInfo info = Inventory.PvPUserEquipInfo.GetWithJson(json);

			rodinfo.SetRod(info.rod_info);
			lineinfo.SetLine(info.line_info);
			lureinfo.SetLure(info.lure_info);
			SingletonMonoBehaviour<NetworkManager>.Instance.SendPvPUserFishTankInfo(userName, OnAquaInfo);
		}
	}

	public PvPFishTankFishListItem[] fishs;

	private void OnAquaInfo(string json, int ret)
	{
		if (ret == 1)
		{
			Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);

			// If "fish_list" is not an array of dictionaries, the cast yields null and every slot
			// is cleared.
			Dictionary<string, object>[] datalist = dic["fish_list"] as Dictionary<string, object>[];
			if (datalist == null || datalist.Length == 0)
			{
				for (int i = 0; i < fishs.Length; i++)
				{
					fishs[i].Empty = true;
					fishs[i].SetPvPFish(null);
				}
			}
			else
			{
				//창 갱신
				for (int i = 0; i < fishs.Length; i++)
				{
					// Each slot starts out empty, so a slot with no matching entry is left empty.
					fishs[i].Empty = true;

					if (i < datalist.Length)
					{
						Dictionary<string, object> fish = datalist[i];
						int slot = MUtil.SafeGetValue<int>(fish, "slotNum");

						// An entry fills slot i only when its slotNum equals its array index. An
						// entry listed out of order leaves that slot empty.
						if (i == slot)
						{
							PvPFishTankInfo vi = new PvPFishTankInfo();

							//슬롯번호
							vi.slotNum = (byte)i;
							//별
							vi.star = MUtil.SafeGetValue<byte>(fish, "star");
							//물고기 무게
							vi.weight = MUtil.SafeGetValue<float>(fish, "weight");
							//물고기 아이디
							vi.fishID = MUtil.SafeGetValue<uint>(fish, "fishID");
							vi.growState = (byte)MUtil.SafeGetValue<int>(fish, "growState");
							vi.Rare = (MUtil.SafeGetValue<byte>(fish, "rare") == 1 ? true : false);
							// A fishID of 0 counts as no fish.
							if (vi.fishID == 0)
							{
								fishs[i].Empty = true;
							}
							else
							{
								fishs[i].Empty = false;
								fishs[i].SetPvPFish(vi);
							}
						}
					}
				}
			}
			// The popup opens only here, after all three replies have arrived.
			Open(0);
		}
	}

	public void OnPvPPointInfoBtn()
	{
		// These handlers open the point and rank info popups. The flag is true only in the two
		// handlers named for the top record.
		EquipInfoPopup.CreatePvPPoint(false);
	}

	public void OnPvPTopPointInfoBtn()
	{
		EquipInfoPopup.CreatePvPPoint(true);
	}

	public void OnPvPRankinfoBtn()
	{
		EquipInfoPopup.CreatePvPRank(false);
	}

	public void OnPvPTopRankInfoBtn()
	{
		EquipInfoPopup.CreatePvPRank(true);
	}
}
