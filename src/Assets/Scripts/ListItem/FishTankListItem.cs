/*
 * Shows one aquarium fish: name, icon, stars, growth tag, weight, feeding timer, rarity frame,
 * appearance stamp and lock buttons. SetFish stores the data and an optional model, and
 * RefreshItem replays them. The lock buttons depend on both feeding and lock state, so SetLock is
 * called again after setup, after growth ends and after the lock request returns. The item
 * destroys the stored model when it is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class FishTankListItem : ListItem
{
	// Serializable Fields---------------
	public UILabel fname;
	public UISprite icon;
	public UIGrid gradeGrid;
	public GameObject[] stars;
	public GameObject maxTag;
	public FixedUILabel fishWeight;
	public UISprite iconFrm;
	public UISprite appearStamp;
	public Color rareColor;
	public Color bigColor;
	public Color normalColor;
	public Color disableColor;

	public MTimer feedTimer;
	public GameObject lockBtn;
	public GameObject unlockBtn;

	[HideInInspector]
	public AquaFishData _data;
	/// <summary>
	/// Model passed in by SetFish; this item destroys it in OnDestroy.
	/// </summary>
	GameObject _model;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if(_model)
		{
			Destroy(_model);
			_model = null;
		}
	}

	// Ovverride------------------------
	public override void RefreshItem()
	{
		SetFish (_data, _model);
	}

	// Sets------------------------------
	public void SetFish(AquaFishData fish, GameObject model = null)
	{
		_data = fish;
		_model = model;

		fname.text = ServerFishData.GetFishName(fish.fishID);
		// AppearID 1 selects the rare icon variant.
		icon.spriteName = ServerFishData.GetFishIconSpritename(fish.fishID, fish.AppearID==1?true:false);
		
		for(int i=0;i<stars.Length;i++) {
			stars[i].SetActive(i<fish.Star);
		}
		gradeGrid.repositionNow = true;

		// A growState of 2 shows the max tag.
		maxTag.SetActive(fish.growState==2);

		if(ConfigUI.FeetOn) 
		{
			fishWeight.textFormat = "{0:n2}ft"; 
			fishWeight.text = Fish.GetFeet(fish.Weight)*0.01f;
		}
		else 
		{
			fishWeight.textFormat = "{0:n2}cm";
			fishWeight.text = Fish.GetWeight(fish.Weight)*0.01f;
		}

		// While feeding, the timer counts to growEndTime and calls OnEndGrow, which hides the
		// timer and recomputes the lock buttons.
		if (fish.Feeding)
		{      
			feedTimer.cachedGameObject.SetActive(true);
			feedTimer.StartTimer(fish.growEndTime, OnEndGrow);
		}
		else
		{
			feedTimer.cachedGameObject.SetActive(false);
		}

		// Rare and big uses a gradient on white; rare alone, big alone and normal each use a flat
		// colour.
		if (fish.Rare && fish.Big)
		{
			iconFrm.applyGradient = true;
			iconFrm.color = Color.white;
		}
		else if (fish.Rare)
		{
			iconFrm.applyGradient = false;
			iconFrm.color = rareColor;
		}
		else if (fish.Big)
		{
			iconFrm.applyGradient = false;
			iconFrm.color = bigColor;
		}
		else
		{
			iconFrm.applyGradient = false;
			iconFrm.color = normalColor;
		}


		// AppearID 0 hides the stamp with alpha 0. Other ids are 1-based into stampName, so 2
		// picks index 1.
		if(fish.AppearID==0)
		{
			appearStamp.alpha = 0f;
		}
		else
		{
			appearStamp.alpha = 1f;
			appearStamp.spriteName = Collect.stampName[fish.AppearID-1];
		}

		SetLock();
	}

	void OnEndGrow()
	{
		feedTimer.cachedGameObject.SetActive(false);
		SetLock();
	}

	public void OpenDetailPopup()
	{
		Aquarium.Instance.inTank.SetCursor(true,cachedGameObject.transform);
		Aquarium.Instance.detailPopup.Init (_data);
	}

	public void OnFishSelect()
	{
		FishSelectPopup.Instance.wrapContent.selectedFish = _data;
		FishSelectPopup.Instance.cursor.gameObject.SetActive(true);
		// The shared cursor is reparented to this item and centred on it.
		FishSelectPopup.Instance.cursor.parent = cachedTransform;
		FishSelectPopup.Instance.cursor.localPosition = Vector3.zero;
	}

	#region LOCK
	public void OnLockBtn()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.SendLockFish(_data.fishtankIDX, OnLock);
	}

	/// <summary>
	/// Only return code 1 applies the new lock state. If the open detail popup shows this same data
	/// object, it is refreshed too.
	/// </summary>
	void OnLock(string json, int ret)
	{
		if(ret==1)
		{
			Dictionary<string,object> dic = MUtil.GetDictionaryByJson(json);

			_data.Lock = MUtil.SafeGetValue<byte>(dic, "lockState")==1;

			if(Aquarium.Instance.detailPopup.cachedGameObject.activeSelf 
			   && Aquarium.Instance.detailPopup._data == _data)
			{
				Aquarium.Instance.detailPopup.Init(_data);
			}

			SetLock();
		}
	}

	/// <summary>
	/// While feeding, both lock buttons are hidden. Otherwise exactly one is shown: lockBtn when
	/// locked and unlockBtn when unlocked.
	/// </summary>
	void SetLock()
	{
		if(_data.Feeding)
		{
			lockBtn.SetActive(false);
			unlockBtn.SetActive(false);
		}
		else
		{
			if(_data.Lock)	
			{
				lockBtn.SetActive(true);
				unlockBtn.SetActive(false);
			}
			else			
			{
				lockBtn.SetActive(false);
				unlockBtn.SetActive(true);
			}
		}
	}
	#endregion
}
