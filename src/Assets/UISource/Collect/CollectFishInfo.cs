/*
 * One list cell for a fish: name, icon, stars and appearance stamp. A best weight of 0 counts as
 * not caught: the name becomes `Collect.unknownName` and the icon is tinted with `blockColor`.
 * `togleStars` may be absent; appear id 0 hides the stamp, and other ids index `stampName` from 1.
 */
using UnityEngine;

public class CollectFishInfo : MonoBehaviour {

	public UILabel fishName;
	public UISprite fishIcon;
	public TogleObject togleStars;
	public UISprite appearStamp;

	private uint fishID;
	private byte appearID;
	private float bestWeight;
	private byte bestStar;

	public void Init(uint fish_id, byte appear_id, float weight, byte star) {
		fishID					= fish_id;
		appearID				= appear_id;
		bestWeight				= weight;
		bestStar				= star;

		fishName.text			= bestWeight == 0 ? Collect.unknownName : ServerFishData.GetFishName(fish_id);

		fishIcon.spriteName		= ServerFishData.GetFishIconSpritename(fishID, appearID == 1 ? true : false);

		if (bestWeight == 0) {
			fishIcon.color		= SingletonMonoBehaviour<UIManager>.Instance.blockColor;
		}
		if(togleStars != null) {
			togleStars.SetTogleObject(bestStar);
		}
		if (appearID == 0) {
			appearStamp.alpha	= 0;
		}
		else {
			appearStamp.alpha	= 1;
			appearStamp.spriteName	= Collect.stampName[appearID - 1];
		}
	}
}
