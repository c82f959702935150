/*
 * Detail popup for one fish-book entry: area license badge, a fish model spawned under `fishspot`,
 * name, best weight, stars and appearance stamp. `Init` fills everything and then opens. `Back`
 * destroys the spawned model. When `Collect` has no record for the fish and appear id pair, the
 * model gets a ghost material, the best row is hidden, stars are 0 and the name shows
 * `Collect.unknownName`.
 */
using UnityEngine;

public class CollectDetailPopup : PopupUI {

	public UILabel licenseLb;
	public UISprite license;
	public UILabel fishName;
	public TogleObject togleStars;
	public FixedUILabel bestWeight;
	public GameObject best;
	public GameObject fishspot;
	public UISprite appearStamp;

	private uint _fishID;
	private uint _appearID;

	public override void Back() {
		base.Back();
		GameObjectUtil.ClearChild(fishspot.transform);
	}

	public void Init(uint fish_id, uint appear_id, uint area_index) {
		_fishID			= fish_id;
		_appearID		= appear_id;

		licenseLb.text	= area_index.ToString();
		// `area_index` is 1-based: area 1 reads colour index 0. A value of 0 would wrap the `uint`
		// and index out of range.
		license.gradientTop		= SingletonMonoBehaviour<UIManager>.Instance.licenseTopColors[area_index - 1];
		license.gradientBottom	= SingletonMonoBehaviour<UIManager>.Instance.licenseBtColors[area_index - 1];

		ServerFishData fish_data				= SingletonMonoBehaviour<GameManager>.Instance.GetFishDataByID(fish_id);
		GameObject fish = NGUITools.AddChild(fishspot, fish_data.Prefab);
		FishScaler fish_scaler					= fish_data.GetFishScale();
		fish.transform.localScale				= GameObjectUtil.CreateVector3(fish_scaler.uiscale);
		fish.transform.localRotation			= Quaternion.identity;
		// The model's x offset comes from `FishScale.uix`, picked by the scaler's `uiXIndex`.
		fish.transform.localPosition			= new Vector3(FishScale.uix[fish_scaler.uiXIndex], 0f, 0f);
		NGUITools.SetLayer(fish, 11);

		FishMaterialInfo fmi					= fish.GetComponent<FishMaterialInfo>();
		// Integer division: an `appearAreaID` of 305 gives 3.
		fmi.SetReady(fish_id, fish_data.appearAreaID/100);

		Collect.FishbookInfo fish_info = Singleton<Collect>.Instance.fishbooklist.GetFishbook(fish_id, appear_id);
		if (fish_info == null) {
			fmi.SetGhostMaterial(fish_data.appearAreaID/100, false);
			best.SetActive(false);
			togleStars.SetTogleObject(0);

			fishName.text							= Collect.unknownName;
		}
		else {
			fmi.SetLitMaterial(true, fish_data.appearAreaID/100, fish_info.appearID == 1 ? true : false);
			best.SetActive(true);
			// The unit suffix follows `ConfigUI.FeetOn`. The converted best weight is divided by
			// 100 and shown with two decimals.
			if (ConfigUI.FeetOn) {
				bestWeight.textFormat					= "{0:n2}ft";
				bestWeight.text							= Fish.GetFeet(fish_info.bestWeight) * 0.01f;
			} else {
				bestWeight.textFormat					= "{0:n2}cm";
				bestWeight.text							= Fish.GetWeight(fish_info.bestWeight) * 0.01f;
			}
			togleStars.SetTogleObject(fish_info.bestStar);
			fishName.text							= fish_data.FishName;
		}

		// Appear id 0 hides the stamp. Otherwise the id is 1-based into `stampName`, so 2 uses
		// `stampName[1]`.
		if (_appearID == 0) {
			appearStamp.alpha			= 0f;	
		}
		else {
			appearStamp.alpha			= 1f;
			appearStamp.spriteName		= Collect.stampName[_appearID - 1];
		}

		Open();
	}
}
