/*
 * PvP result row for one fish. SetFish shows whether the fish was cleared by its HP, and sets its
 * stars, a rare or wild stamp that share one sprite, exp, name and battle time. SetGettingEffect
 * shows the clear stamp and plays its animation.
 */
using UnityEngine;

public class PvPFishListItem : ListItem
{
	public UILabel fishName;
	public FixedUILabel exp;
	public GameObject rareTag;
	public GameObject[] stars;
	public UILabel battleTime;
	public GameObject clearStamp;
	public UIPlayTween playClear;

	public TweenAlpha disabler;

	#region Field
	private bool _rare;
	private bool _wild;
	#endregion

	#region Propery
	protected string FishName
	{
		set
		{
			if (fishName == null)
				return;
			fishName.text = value;
		}
	}

	protected uint Exp
	{
		set
		{
			if (exp == null)
				return;
			exp.text = value;
		}
	}

	protected byte Star
	{
		set
		{
			for (int i = 0; i < stars.Length; i++)
			{
				stars[i].SetActive(i < value);
			}
		}
	}

	protected bool Rare
	{
		set
		{
			// Rare and Wild share rareTag, and each setter returns when the other flag is already
			// set on this item. SetFish sets Rare first, so a fish that is both rare and wild
			// shows the rare stamp.
			if (rareTag == null || _wild)
				return;
			_rare = value;
			rareTag.GetComponent<UISprite>().spriteName = Collect.stampName[0];
			rareTag.SetActive(value);
		}
	}

	protected bool Wild
	{
		set
		{
			if (rareTag == null || _rare)
				return;
			_wild = value;
			rareTag.GetComponent<UISprite>().spriteName = Collect.stampName[1];
			rareTag.SetActive(value);
		}
	}
	#endregion

	public void SetFish(PvPFish.FishState fs)
	{
		// A fish with HP left gets no stamp, no disabler and half transparency; HP 0 shows the
		// stamp and enables the disabler.
		if (fs.fishHP != 0)
		{
			clearStamp.SetActive(false);
			disabler.enabled = false;
			GetComponent<UIWidget>().alpha = 0.5f;
		}
		else
		{
			clearStamp.SetActive(true);
			disabler.enabled = true;
		}


		for (int i = 0; i < stars.Length; i++)
		{
			if (i < fs.fishStar)
			{
				stars[i].SetActive(true);
			}
			else
			{
				stars[i].SetActive(false);
			}
		}
		Rare = fs.fishRare == 1;
		Wild = fs.fishWild == 1;
		Exp = fs.fishExp;
		FishName = ServerFishData.GetFishName(fs.fishID);
		// f2 prints two decimals, so 12.3 shows as 12.30.
		battleTime.text = string.Format("{0:f2}", fs.battleTime);
	}

	public void SetGettingEffect()
	{
		clearStamp.SetActive(true);
		playClear.Play(true);
	}
}
