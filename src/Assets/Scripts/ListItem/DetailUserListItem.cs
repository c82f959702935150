/*
 * Shows the local player's name, level, license, profile picture and experience bar from a
 * UserData.
 */
using UnityEngine;

public class DetailUserListItem : UserListItem {
	// Serializable Fields---------------
	public FixedUILabel lv;
	public FixedUILabel expLb;
	public UISprite expSpr;
	public UILabel licenseLb;
	public UISprite license;

	// Private Properties----------------
	protected int Level { set { if(lv == null) return; lv.text = value; } }
	/// <summary>
	/// The license is 1-based and indexes licenseColor at value minus 1.
	/// </summary>
	byte License { set { if(license != null) 
			{
			licenseLb.text = value.ToString();
			license.color = SingletonMonoBehaviour<UIManager>.Instance.licenseColor[value-1]; 
			}
		} }
	
	// Sets------------------------------
	protected void SetExp(ulong currentexp, ulong maxexp)
	{
		// The bar fill is the ratio of current to maximum experience. For example, 50 of 200 gives
		// 0.25. The division is done in floats, so a maximum of 0 does not throw.
		if(expLb != null)
			expLb.SetText(new object[]{ currentexp, maxexp });

		if(expSpr != null)
			expSpr.fillAmount = (float)currentexp/(float)maxexp;
	}

	public void SetUser(UserData ud)
	{
		NickName = GameManager.NickName;
		Level = ud.Level;
		License = (byte)ud.LicenseID;
		// Social type 3 passes the Google index; every other type passes the Facebook index.
		SetProfilePicture(ud.profileType, ud.profileID, GameManager.SocialType, 
		                  GameManager.SocialType!=3?GameManager.FacebookIDX:GameManager.GoogleIDX);
		SetExp(ud.NowExp, (ulong)ud.MaxExp);
	}

	public void SetNickName(string name)
	{
		NickName = name;
	}
}
