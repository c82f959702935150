/*
 * Fish row with its own icon and an empty-slot marker. Its setters fill the icon first and then
 * the name, stars and tags inherited from FishListItem.
 */
using UnityEngine;

public class DetailFishListItem : FishListItem
{
	// Serializable Fields---------------
		public UISprite fishIcon;
		public GameObject emptyMarker;

		// Public Properties-----------------
		public bool Empty { 
		set {
			if(emptyMarker == null) return;
			emptyMarker.SetActive(value);
		} }
	
		public void SetFishIcon(uint fish_id, bool rare)
		{
			fishIcon.cachedGameObject.SetActive(true);
			// Fish id 0 shows the shared all-fish icon instead of a species icon.
			if(fish_id == 0) 
				fishIcon.spriteName = ServerFishData.AllFishIcon;
			else 
				fishIcon.spriteName = ServerFishData.GetFishIconSpritename(fish_id, rare);
		}
	
		// Sets--------------------------
		public void SetQuestFish(QuestData data)
		{
			// The flags in the data arrive as bytes, and only a value of 1 counts as true.
			SetFishIcon(data.fishID, data.rareFishFlag==1);
			FishName = ServerFishData.GetFishName(data.fishID);
			Star = data.fishStar;
			Rare = data.rareFishFlag==1;
			Wild = data.wildFishFlag==1;
		}
		public void SetFish(PvPFish.FishState fs)
		{
			SetFishIcon(fs.fishID,  fs.fishRare==1);
			FishName = ServerFishData.GetFishName(fs.fishID);
			Star = fs.fishStar;
			Rare = fs.fishRare==1;
			Wild = fs.fishWild==1;
		}
		
		// For Aquarium
		public void SetPvPFish(uint fid, float wt, byte star, bool rare, bool wild)
		{
			SetFishIcon(fid, rare);
			FishName = ServerFishData.GetFishName(fid);
			// Sets the format before Weight is assigned, so the number is shown with the current
			// unit.
			weight.textFormat = ConfigUI.FeetOn?"{0:n2}ft":"{0:n2}cm";
			Weight = wt;
			Star = star;
			Rare = rare;
			Wild = wild;
		}
		
		public override void SetPvPFish(PvPFishTankInfo fish)
		{
			// A null slot shows the empty marker, hides the icon and skips the base setter.
			if(fish == null)
			{
				Empty = true;
				fishIcon.cachedGameObject.SetActive(false);
				return;
			}
			base.SetPvPFish (fish);
			SetFishIcon(fish.fishID, fish.Rare);
			Empty = false;
		}
}
