/*
 * Shows a PvP player's level, PvP point and tank weight from one of three sources: the local
 * player's data plus the PvP singleton, a battle user record, or a ranking entry. Each setter
 * skips a label that is not assigned, so a prefab may leave any of them out.
 */
using UnityEngine;

public class PvPUserListItem : UserListItem
{
	protected int Level
	{
		set
		{
			if (lv == null)
				return;
			lv.text = value.ToString();
		}
	}

	protected uint PvPPoint
	{
		set
		{
			if (pvpPoint == null)
				return;
			pvpPoint.text = value.ToString();
		}
	}

	protected float PvPTankWeight
	{
		set
		{
			if (pvpTankWeight == null)
				return;
			pvpTankWeight.text = value.ToString();
		}
	}

	public void SetUser(UserData ud)
	{
		Level = ud.Level;
		PvPPoint = Singleton<PvP>.Instance.pvpPoint;
		PvPTankWeight = Singleton<PvP>.Instance.pvpTankWeight;
		NickName = GameManager.NickName;
		// Picks the social index by social type: type 3 uses the Google index, and any other type
		// uses the Facebook index.
		SetProfilePicture(ud.profileType, ud.profileID, GameManager.SocialType, GameManager.SocialType == 3 ? GameManager.GoogleIDX : GameManager.FacebookIDX);
	}

	public void SetUser(PvPState.BattleUserData ud)
	{
		Level = ud.userLV;
		PvPPoint = ud.pvpPoint;
		PvPTankWeight = ud.pvpTankWeight;
		NickName = ud.userName;
		SetProfilePicture(ud.profileType, ud.profileid, ud.socialType, ud.socialIDX);
	}

	public void SetUser(PvPRanking rank)
	{
		Level = rank.userLV;
		PvPPoint = rank.pvpPoint;
		// Ranking entries set no tank weight, so that label keeps whatever it showed before.
		NickName = rank.userName;

		SetProfilePicture(rank.profileType, rank.pictureID, rank.socialType, rank.socialIDX);
	}

	public UILabel lv;
	public FixedUILabel pvpPoint;
	public FixedUILabel pvpTankWeight;
}
