/*
 * Shows one fishing ranking row with a nickname, a best weight in the chosen unit and a profile
 * picture, either for the local player or from a FishingRankInfo.
 */
using UnityEngine;

public class FishingRank : MonoBehaviour {
	public UILabel nicknameLb;
	public FixedUILabel fishweight;
	public ProfileInfo profile;

	/// <summary>
	/// fw is written as given, with no conversion, only the unit format.
	/// </summary>
	public void SetMine(int rank, float fw)
	{
		nicknameLb.text = GameManager.NickName;
		if(ConfigUI.FeetOn)
		{
			fishweight.textFormat = "{0:n2}ft";
			fishweight.text = fw;
		}
		else
		{
			fishweight.textFormat = "{0:n2}cm";
			fishweight.text = fw;
		}
		profile.SetOtherProfile(GameManager.SocialType, GameManager.SocialIDX, Singleton<UserData>.Instance.profileType, Singleton<UserData>.Instance.profileID);
	}

	/// <summary>
	/// The raw bestWeight is converted to feet or to the weight unit and scaled by 0.01 before
	/// display.
	/// </summary>
	public void SetRank(int rank, FishingRankInfo rinfo)
	{
		nicknameLb.text = rinfo.userName;
		if(ConfigUI.FeetOn)
		{
			fishweight.textFormat = "{0:n2}ft";
			fishweight.text = Fish.GetFeet(rinfo.bestWeight)*0.01f;
		}
		else
		{
			fishweight.textFormat = "{0:n2}cm";
			fishweight.text = Fish.GetWeight(rinfo.bestWeight)*0.01f;
		}
		profile.SetOtherProfile(rinfo.socialType, rinfo.socialIDX, rinfo.profileType, rinfo.profileID);
	}
}
