/*
 * One reward slot for a collection quest. `Init` picks from `reward_data` the entry for the given
 * step, shows its icon, amount and stars, and toggles `blockReward` when it cannot be claimed.
 * Steps above 5 are shown as step 5 with `clearStamp` on. The icon atlas and size depend on the
 * reward's `SortID`. Meal rewards also show an area license badge whose number is the reward item
 * id.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectRewardInfo : MonoBehaviour {

	public UILabel			lbAmount;
	public UISprite			imgIcon;
	public TogleObject		togleStars;

	public GameObject		areaIcon;
	public UILabel			licenseLb;
	public UISprite			licenseCircle;

	public GameObject		blockReward;
	public GameObject		clearStamp;

	private bool			_canReward;
	private byte			_rewardStep;

	[HideInInspector]
	public byte				_rewardSortID;
	[HideInInspector]
	public uint				_rewardItemID;
	[HideInInspector]
	public uint				_rewardAmount;

	/// <summary>
	/// Setting this also shows `blockReward` exactly when the reward cannot be claimed.
	/// </summary>
	public bool CanReward {
		get {
			return _canReward;
		}
		private set {
			_canReward	= value;

			blockReward.SetActive(_canReward == false ? true : false);
		}
	}

	public void Init(List<CollectRewardData> reward_data, byte reward_step, bool can_reward = true) {
		_rewardStep			= reward_step;
		// A step of 6 turns on `clearStamp`, then shows step 5's reward and stars.
		if (_rewardStep > 5) {
			if (clearStamp != null) {
				clearStamp.SetActive(true);	
			}
			_rewardStep = 5;
		}
		else if (clearStamp != null) {
			clearStamp.SetActive(false);
		}
		
		CanReward			= can_reward;

		// `reward_data` needs an entry for the clamped step.
		CollectRewardData	reward = reward_data.Find(t => t.rewardStep ==  _rewardStep);
		_rewardSortID		= reward.rewardSortID;
		_rewardItemID		= reward.rewardItemID;
		_rewardAmount		= reward.rewardAmount;
		
		switch((SortID)_rewardSortID) {
			case SortID.GOLD:
			case SortID.JEWEL:
				imgIcon.atlas		= AssetManager.LoadPrefab("uiatlas", "UIAtlas", "Assets/Contents/Atlas/UIAtlas.prefab").GetComponent<UIAtlas>();
				imgIcon.spriteName	= PopupComponent.CurrencyIcon((SortID)_rewardSortID);
				// `Free` lets `MakePixelPerfect` take the sprite's native size. Switching to
				// `BasedOnWidth` then makes the width set below scale the height in proportion.
				imgIcon.keepAspectRatio	= UIWidget.AspectRatioSource.Free;
				imgIcon.MakePixelPerfect();
				imgIcon.keepAspectRatio	= UIWidget.AspectRatioSource.BasedOnWidth;
				// Sort id 1 gets 45 px and the other currency 46 px.
				imgIcon.width			= _rewardSortID == 1 ? 45 : 46;
				areaIcon.SetActive(false);
				break;
			case SortID.FLOUR:
				imgIcon.atlas		= AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
				// The item id forms the sprite name and doubles as a 1-based license number: item
				// 2 reads colour index 1.
				imgIcon.spriteName	= "mealboon" + _rewardItemID;
				imgIcon.keepAspectRatio	= UIWidget.AspectRatioSource.Free;
				imgIcon.MakePixelPerfect();
				imgIcon.keepAspectRatio	= UIWidget.AspectRatioSource.BasedOnWidth;
				imgIcon.width			= 70;
				areaIcon.SetActive(true);
				licenseLb.text				= _rewardItemID.ToString();
				licenseCircle.gradientTop	= SingletonMonoBehaviour<UIManager>.Instance.licenseTopColors[_rewardItemID - 1];
				licenseCircle.gradientBottom	= SingletonMonoBehaviour<UIManager>.Instance.licenseBtColors[_rewardItemID - 1];
				break;
			case SortID.FISHMEAL:
				imgIcon.atlas		= AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
				imgIcon.spriteName	= "fishboon" + _rewardItemID;
				imgIcon.keepAspectRatio	= UIWidget.AspectRatioSource.Free;
				imgIcon.MakePixelPerfect();
				imgIcon.keepAspectRatio	= UIWidget.AspectRatioSource.BasedOnWidth;
				imgIcon.width			= 70;
				areaIcon.SetActive(true);
				licenseLb.text				= _rewardItemID.ToString();
				licenseCircle.gradientTop	= SingletonMonoBehaviour<UIManager>.Instance.licenseTopColors[_rewardItemID - 1];
				licenseCircle.gradientBottom	= SingletonMonoBehaviour<UIManager>.Instance.licenseBtColors[_rewardItemID - 1];
				break;
		}

		// Stars use the clamped step, so they never pass 5.
		lbAmount.text		= _rewardAmount.ToString();
		if(togleStars != null) {
			togleStars.SetTogleObject(_rewardStep);
		}
	}
}
