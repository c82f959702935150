/*
 * Base fish row used by the detail and tank lists. Property setters write labels only when their
 * widget is assigned. Rare and Wild share one tag object, and Weight converts the raw weight to
 * the unit chosen in ConfigUI.
 */
using UnityEngine;

public class FishListItem : ListItem
{
	public static string iconPrefix = "fish_ico_";

	// Serializable Fields---------------
	public FixedUILabel fishName;
	public FixedUILabel weight;
	public FixedUILabel price;
	public UISprite priceIcon;
	public FixedUILabel exp;
	public GameObject rareTag;
	public GameObject[] stars;
	public UIGrid starGrid;
	public UILabel unitWeight;

	public const string goldIcon = "ico_b1_gold";
	public const string jewelIcon = "ico_b2_jew";
	
	bool _rare;
	bool _wild;

	public FishListItem()
	{

	}

	// Public Properties-----------------
	public string FishName { 
		set {
			if(fishName == null) return;
			fishName.text = value;
		}
	}

	public float Weight {
		set {
			if(weight == null) return;
			// The converted value is scaled by 0.01; a conversion result of 1234 shows as 12.34.
			if(ConfigUI.FeetOn) weight.text = Fish.GetFeet(value)*0.01f;
			else weight.text = Fish.GetWeight(value)*0.01f;
		}
	}

	public SortID PriceIcon {
		set {
			if(priceIcon == null) return;
			if(value == SortID.GOLD) priceIcon.spriteName = goldIcon;
			else if(value == SortID.JEWEL) priceIcon.spriteName = jewelIcon;
		}
	}

	public uint Price { 
		set {
			if(price == null) return;
			price.text = value;
		}
	}

	protected uint Exp {
		set {
			if(exp == null) return;
			exp.text = value;
		}
	}

	public bool Rare {
		set {
			// Rare and Wild share one tag. While one is true, the other's setter returns early.
			// For example, Wild = true followed by Rare = true keeps the wild stamp until Wild is
			// set false.
			if(rareTag == null || _wild) return;
			_rare = value;
			rareTag.GetComponent<UISprite>().spriteName = Collect.stampName[0];	// Rare
			rareTag.SetActive(value);
		}
	}

	public bool Wild {
		set {
			if(rareTag == null || _rare) return;
			_wild = value;
			rareTag.GetComponent<UISprite>().spriteName = Collect.stampName[1];	// Wild
			rareTag.SetActive(value);
		}
	}

	public byte Star {
		set {
			if(starGrid == null || stars == null) return;
			// Activates the first value stars; for example, a value of 3 on five stars shows
			// three. The grid is then marked to reposition.
			for(int i=0;i<stars.Length;i++) {
				stars[i].SetActive(i<value);
			}
			starGrid.repositionNow = true;
		}
	}
	
	// Sets------------------------------
	public void SetFish(FishAttribute fa)
	{
		FishName = ServerFishData.GetFishName(fa.fishID);
		
		if(ConfigUI.FeetOn)
		{
			if(unitWeight!=null) unitWeight.text = "FT";
		}
		else
		{
			if(unitWeight!=null) unitWeight.text = "CM";
		}
		
		Weight = fa.Weight;
		Price = fa.Price;
		Exp = fa.Exp;
		Rare = fa.Rare;
		Star = fa.Star;
	}

	public virtual void SetPvPFish(PvPFishTankInfo fish)
	{
		FishName = ServerFishData.GetFishName(fish.fishID);
		
		// Uses the separate unit label if it is assigned; otherwise the unit goes into the weight
		// format.
		if(unitWeight!=null) unitWeight.text = ConfigUI.FeetOn?"FT":"CM";
		else weight.textFormat = ConfigUI.FeetOn?"{0:n2}ft":"{0:n2}cm";

		Weight = fish.weight;
		Star = fish.star;
	}
}
