/*
 * Fills one row of a PvP result list with the inherited profile picture and nickname, the battle
 * time, and catch indicators colored by how many fish were caught.
 */
using UnityEngine;

public class PvPResultUserListItem : UserListItem
{
	public void SetInfo(int btime, int catchCount, string nick, byte socialtype, string socialidx, byte profiletype, int profileid)
	{
		SetProfilePicture(profiletype, profileid, socialtype, socialidx);
		NickName = nick;
		// Splits seconds into minutes and seconds with two digits each, e.g. 125 gives "02.05".
		battleTime.text = string.Format("{0:d2}.{1:d2}", btime / 60, btime % 60);
		for (int i = 0; i < fishCatchIndicator.Length; i++)
		{
			if (i < catchCount)
				fishCatchIndicator[i].color = enableColor;
			else
				fishCatchIndicator[i].color = disableColor;
		}
	}

	public UILabel battleTime;
	public UISprite[] fishCatchIndicator;
	public Color disableColor;
	public Color enableColor;
}
