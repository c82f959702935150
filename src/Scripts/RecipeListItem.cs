/*
 * Shows a bait recipe in one of two states, depending on whether the inventory holds it. A locked
 * recipe shows only the bait name; an open one shows flour and fishmeal amounts and the making
 * time. The making button sends the bait ID to the game server. The reply callback then either
 * records the making bait, leaves the recipe popup and starts the making display, or refreshes the
 * materials and shows a toast.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecipeListItem : BaitListItem
{
	public GameObject lockRecipe;
	public UILabel lockBaitNameLb;

	public GameObject openRecipe;
	public DetailBaitMatListItem flourListItem;
	public DetailBaitMatListItem fishmealListItem;
	public FixedUILabel makingTimeLb;

	public Color fishmealColor;
	public Color flourColor;
	public Color disableColor;


	private bool _locked = false;
	/// <summary>
	/// Set by SetBait so OnMakingBaitBtn sends the bait last shown; it stays 0 until SetBait runs.
	/// </summary>
	private uint _baitID = 0;
	
	public void SetBait(uint bait_id)
	{
		_baitID = bait_id;
		_locked = !Singleton<Inventory>.Instance.ExistRecipe(_baitID);
		ServerBaitData data = SingletonMonoBehaviour<GameManager>.Instance.GetBaitDataByID(bait_id);

		if (_locked)
		{
			lockBaitNameLb.text = data.BaitName;

			lockRecipe.SetActive(true);
			openRecipe.SetActive(false);
		}
		else
		{
			base.SetBait(bait_id, 10);
			lockRecipe.SetActive(false);
			openRecipe.SetActive(true);

			// The flour and fishmeal kinds are looked up by the bait's use area, while the counts
			// come from the bait data itself.
			ServerFlourData flourData = SingletonMonoBehaviour<GameManager>.Instance.GetFlourDataByAreaID(data.useAreaID);
			flourListItem.SetFlour(flourData.flourID, data.flourCount);

			ServerFishmealData fishmealData = SingletonMonoBehaviour<GameManager>.Instance.GetFishmealDataByAreaID(data.useAreaID);
			fishmealListItem.SetFishmeal(fishmealData.fishmealID, data.fishmealCount);

			// The format is rebuilt on every call so the localized minute and second words sit
			// after the two-digit numbers.
			makingTimeLb.textFormat = "{0:d2}" + Localization.Get("min") + " {1:d2}" + Localization.Get("sec");

			long time = data.BaitMakeSec;
			// Splits the making seconds, e.g. 185 becomes 3 and 5 and is shown as 03 and 05 with
			// their units.
			makingTimeLb.SetText(time / 60, time % 60);
		}
	}

	public void OnMakingBaitBtn()
	{
		Dictionary<string, object> data = new Dictionary<string, object> 
		{
			{ "baitID", _baitID }
		};

		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(
			GameManager.GameIP, 
			11002, 
			1206,
			OnMakingBaitResult, 
			data, 
			true, 
			true, 
			PopupType.YES_NO);
	}

	private void OnMakingBaitResult(string json, int ret)
	{
		// Non-positive results do nothing; any positive result has its making fields read, though
		// only code 1 uses them.
		if (ret > 0)
		{
			Dictionary<string, object> retDic = MUtil.GetDictionaryByJson(json);
			uint baitID = MUtil.SafeGetValue<uint>(retDic, "makingBaitID");
			long endTime = MUtil.SafeGetValue<long>(retDic, "makingEndTime");
			uint areaID = MUtil.SafeGetValue<uint>(retDic, "areaID");

			if (ret == 1)
			{
				// The order is to record the making bait, refresh materials from the same reply,
				// leave the popup, then start the making display.
				Singleton<Inventory>.Instance.AddMakingBaitInfo(baitID, endTime, areaID);
				Singleton<Inventory>.Instance.InitBaitMats(json);
				RecipeListPopup.Instance.Back();
				BaitListUI.instance.StartMakingBait();

				// The local push is scheduled at UserData's combineEndTime, not at the endTime
				// parsed from this reply.
				SingletonMonoBehaviour<AdbrixManager>.Instance.SetClientPush(Singleton<UserData>.Instance.combineEndTime, Localization.Get("baitmixcomplete"), ClientPushEventIDs.BAITMATMIX, false); 
			}
			else if (ret == 2)
			{
				// Codes 2 and 3 both refresh materials from the reply and differ only in the toast
				// key.
				Singleton<Inventory>.Instance.InitBaitMats(json);
				SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("makinganotherbait"));
			}
			else if (ret == 3)
			{
				Singleton<Inventory>.Instance.InitBaitMats(json);
				SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("notenoughbaitmat"));
			}
		}
	}
}
