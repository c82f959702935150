/*
 * Sets a fish row's name label and icon sprite from its server data.
 */
using UnityEngine;

public class SimpleFishListItem : ListItem
{
	public UISprite fishIcon;
	public UILabel fishName;

	public void SetFish(ServerFishData fd)
	{
		fishName.text = fd.FishName;
		fishIcon.spriteName = ServerFishData.GetFishIconSpritename(fd.fishID, false);
	}
}
