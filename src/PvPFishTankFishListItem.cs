/*
 * Slot in the PvP fish tank. SetPvPFish stores the fish, or null for an empty slot, and sets the
 * frame color, stamp and usage label. The buttons dump the fish, open fish selection for this
 * slot, swap it with a neighbouring slot, or move the fish open in the aquarium's detail popup
 * into this slot. Dump and swap results rebuild the PvP aquarium popup through SetFishs. A
 * successful move instead adds the fish there, removes it from the in-tank list and closes the PvP
 * popup, with the detail popup registered to close on back.
 */
using UnityEngine;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;
using Param = System.Collections.Generic.Dictionary<string, object>;

public class PvPFishTankFishListItem : DetailFishListItem
{
	public byte slotNum;
	public GameObject occur;
	public Color rareColor;
	public Color bigColor;
	public Color normalColor;
	public Color disableColor;
	public UISprite psaFrame;
	public UILabel usageLb;
	public GameObject isGrownTag;
	public UISprite appearStamp;

	#region Field
	private PvPFishTankInfo _fish;
	#endregion

	#region Property
	private bool Occur
	{
		set
		{
			// Does nothing when no occur object is assigned.
			if (occur == null)
				return;
			occur.SetActive(value);
		}
	}
	#endregion

	public override void SetPvPFish(PvPFishTankInfo fish)
	{
		_fish = fish;
		base.SetPvPFish(fish);
		if (fish == null)
		{
			psaFrame.applyGradient = false;
			psaFrame.color = normalColor;
			Occur = false;
		}
		else
		{
			isGrownTag.SetActive(fish.Grown);
			Occur = true;
			// Rare and big together use the gradient with a white tint so it is shown unchanged.
			// Big only, rare only or neither get a flat color.
			if (fish.Rare && fish.Big)
			{
				psaFrame.applyGradient = true;
				psaFrame.color = Color.white;
			}
			else if (fish.Big)
			{
				psaFrame.applyGradient = false;
				psaFrame.color = bigColor;
			}
			else if (fish.Rare)
			{
				psaFrame.applyGradient = false;
				psaFrame.color = rareColor;
			}
			else
			{
				psaFrame.applyGradient = false;
				psaFrame.color = normalColor;
			}
			// For the stamp, wild takes precedence over rare; a fish with neither has the stamp
			// hidden with alpha 0.
			if (fish.Wild)
			{
				appearStamp.alpha = 1;
				appearStamp.spriteName = Collect.stampName[1];
			}
			else if (fish.Rare)
			{
				appearStamp.alpha = 1;
				appearStamp.spriteName = Collect.stampName[0];
			}
			else
			{
				appearStamp.alpha = 0;
			}

			// The label is only written when useCount is positive; with 0 it keeps whatever text
			// it already had.
			if (fish.useCount > 0)
			{
				usageLb.text = string.Format(Localization.Get("pvpteamfishcount"), fish.useCount);
			}
		}
	}

	public void OnDumpBtn()
	{
		FishDumpPopup.Create(_fish, OnDump);
	}

	private void OnDump(string json)
	{
		PvPAquariumPopup.Instance.SetFishs(json);
	}

	public void OnAddBtn()
	{
		PvPAquariumPopup.Instance.OpenSelectFishPopup(slotNum);
	}

	public void OnUpBtn()
	{
		byte from = slotNum;
		// Up swaps this slot with the one before it, e.g. slot 3 with slot 2. OnDownBtn sends the
		// same request with slotNum + 1.
		byte to = (byte)(slotNum - 1);

		Param param = new Param();
		param.Add("slot1", from);
		param.Add("slot2", to);
		NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 9100, 9106, OnUp, param, true, true, PopupType.YES_NO);
	}

	private void OnUp(string json, int ret)
	{
		switch (ret)
		{
			case 1:
				{
					PvPAquariumPopup.Instance.SetFishs(json);
				}
				break;
		}
	}

	public void OnDownBtn()
	{
		byte from = slotNum;
		byte to = (byte)(slotNum + 1);

		Param param = new Param();
		param.Add("slot1", from);
		param.Add("slot2", to);
		NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 9100, 9106, OnDown, param, true, true, PopupType.YES_NO);
	}

	private void OnDown(string json, int ret)
	{
		switch (ret)
		{
			case 1:
				{
					PvPAquariumPopup.Instance.SetFishs(json);
				}
				break;
		}
	}

	public void OnChangeBtn()
	{
		// An empty slot moves straight away. An occupied slot first asks to dump its current fish,
		// and the move runs only from the dump callback.
		if (_fish == null)
		{
			OnDumpCauseChange(null);
		}
		else
		{
			FishDumpPopup.Create(_fish, OnDumpCauseChange);
		}
	}

	private void OnDumpCauseChange(string json)
	{
		Param param = new Param();
		// Sends the tank index of the fish shown in the aquarium detail popup together with this
		// slot; the dump's json is not used.
		param.Add("fishtankIDX", Aquarium.Instance.detailPopup._data.fishtankIDX);
		param.Add("slotNum", slotNum);
		NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11004, 1404, OnMoveToPvP, param, true, true, PopupType.YES_NO);
	}

	private void OnMoveToPvP(string json, int ret)
	{
		switch (ret)
		{
			case 1:
				{
					Param data = MUtil.GetDictionaryByJson(json);
					// On success, the tank weight is stored and the tank is marked set before the
					// fish is added here and removed from the in-tank list.
					Singleton<PvP>.Instance.pvpTankWeight = (float)(MUtil.SafeGetValue<float>(data, "totalWeight"));
					Singleton<PvP>.Instance.SetPvPTank = true;
					PvPAquariumPopup.Instance.AddFish(Aquarium.Instance.detailPopup._data, slotNum);
					Aquarium.Instance.inTank.DeleteFishTankListItem(Aquarium.Instance.detailPopup._data);
					// The listener is registered before Back() is called; it closes the detail
					// popup and resets the in-tank cursor.
					PvPAquariumPopup.Instance.onBack.AddListener(() =>
						{
							Aquarium.Instance.detailPopup.Back();
							Aquarium.Instance.inTank.ResetCursor();
						});
					PvPAquariumPopup.Instance.Back();
				}
				break;
		}
	}

}
