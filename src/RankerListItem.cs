/*
 * Renders one ranking row and keeps its PvPRanking so the info and aqua buttons can open popups
 * for that user's name. Ranks below 4 use the top-rank label and the decoration. Later ranks use
 * the plain label and a darker frame, unless the row is the player's own.
 */
using UnityEngine;

public class RankerListItem : PvPUserListItem
{
	public void SetRankUser(PvPRanking rank, int ranking, bool myrank = false)
	{
		// Stored for OnInfoBtn and OnAquaBtn, so SetRankUser must run before either button is
		// used.
		userRank = rank;
		SetProfilePicture(rank.profileType, rank.pictureID, rank.socialType, rank.socialIDX);

		Level = userRank.userLV;

		// A ranking of 3 takes this branch and a ranking of 4 takes the else branch.
		if (ranking < 4)
		{
			imgFrame.color = frame1Color;
			rank4.cachedGameObject.SetActive(false);
			rank1.cachedGameObject.SetActive(true);
			rankDeco.SetActive(true);
			rank1.text = ranking.ToString();
		}
		else
		{
			imgFrame.color = (myrank == true) ? frame1Color : frame4Color;
			rank1.cachedGameObject.SetActive(false);
			rank4.cachedGameObject.SetActive(true);
			rankDeco.SetActive(false);
			rank4.text = ranking.ToString();
		}
	
		PvPPoint = userRank.pvpPoint;

		NickName = userRank.userName;
	}

	public void OnInfoBtn()
	{
		PvPUserInfoPopup.Create(userRank.userName);
	}

	public void OnAquaBtn()
	{
		PvPAquaPreviewPopup.Create(userRank.userName);
	}

	private static Color frame1Color = new Color(0.38823529411f,0.38823529411f,0.38823529411f);
	private static Color frame4Color = new Color(0.25490196078f,0.25490196078f,0.25490196078f);

	public UILabel rank1;
	public UILabel rank4;
	public GameObject rankDeco;
	public UISprite imgFrame;

	private PvPRanking userRank;
}
