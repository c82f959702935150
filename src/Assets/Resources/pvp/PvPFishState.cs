/*
 * Drives one fish slot in the PvP lineup. Either SetFishInfo overload resets the slot to a dimmed,
 * 0.8-scale icon with a full gauge. SetOnBattle highlights it as the current target, SetOnClear
 * dims it again, and UpdateHPGage fills the gauge.
 */
using UnityEngine;

public class PvPFishState : CachedMonoBehaviour
{
	public UISprite icoFish;

	public GameObject cursorBox;
	public GameObject fishClear;
	public GameObject fishGage;
	public UISprite fishHP;

	public UIPlayTween playOnBattle;

	PvPFish.FishState _fs;

	PvPFishTankInfo _fi;

	public void SetFishInfo (PvPFish.FishState fs)
	{
		_fs = fs;

		cursorBox.SetActive (false);
		fishClear.SetActive (false);
		fishGage.SetActive (false);

		icoFish.transform.localScale = new Vector3 (0.8f, 0.8f, 1f);
		icoFish.color = new Color (0.4f, 0.4f, 0.4f, 0.75f);
		fishHP.fillAmount = 1f;

		// A fishRare value of 1 selects the rare variant of the icon.
		icoFish.spriteName = ServerFishData.GetFishIconSpritename (_fs.fishID, _fs.fishRare == 1);
	}

	public void SetFishInfo (PvPFishTankInfo fi)
	{
		_fi = fi;

		cursorBox.SetActive (false);
		fishClear.SetActive (false);
		fishGage.SetActive (false);

		icoFish.transform.localScale = new Vector3 (0.8f, 0.8f, 1f);
		icoFish.color = new Color (0.4f, 0.4f, 0.4f, 0.75f);
		fishHP.fillAmount = 1f;

		// This overload stores only _fi, so _fs is not set by this path.
		icoFish.spriteName = ServerFishData.GetFishIconSpritename (_fi.fishID, _fi.rare == 1);
	}

	public void SetOnBattle ()
	{
		cursorBox.SetActive (true);
		fishGage.SetActive (true);
		icoFish.color = new Color (1, 1, 1, 1);
		icoFish.transform.localScale = new Vector3 (1f, 1f, 1f);

		playOnBattle.Play (true);
	}

	public void SetOnClear ()
	{
		cursorBox.SetActive (false);
		fishGage.SetActive (false);
		playOnBattle.Stop ();
		icoFish.transform.localScale = new Vector3 (0.8f, 0.8f, 1f);
		icoFish.color = new Color (0.4f, 0.4f, 0.4f, 0.75f);
	}

	/// <summary>
	/// The fill is the current HP divided by the maximum stored by the FishState overload; for
	/// example, 30 of 120 fills 0.25 of the bar.
	/// </summary>
	public void UpdateHPGage (uint hp)
	{
		fishHP.fillAmount = (float)hp / (float)_fs.fishHP;
	}
}
