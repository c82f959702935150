/*
 * Extends the simple rod and line icon with a grade sprite, upgrade level, license badge and
 * option stars, filled from either an inventory item or server catalog data. Catalog data shows
 * zero stars and leaves the upgrade label untouched. A click stores the row's sort and index in
 * static fields before the base click runs, so other code can read the last selection.
 */
using UnityEngine;

public class RodListItem : SimpleRodListItem
{
	public UISprite gradeSpr;
	public GameObject sGradeEffect;
	public FixedUILabel upgradeLabel;
	public UILabel licenseLabel;
	public byte License
	{
		set {
			if (licenseLabel == null)
				return;
			licenseLabel.text = value.ToString();
			// Both gradient lists are indexed by value - 1, so license values start at 1.
			license.gradientTop = SingletonMonoBehaviour<UIManager>.Instance.licenseTopColors[value - 1];
			license.gradientBottom = SingletonMonoBehaviour<UIManager>.Instance.licenseBtColors[value - 1];
		}
	}

	public UISprite license;

	public UISprite[] optionStar;
	public byte OptionStar
	{
		set {
			if (optionStar == null)
				return;
			for (int i = 0; i < optionStar.Length; i++)
			{
				// With a value of 2 and five stars, the first two get starbg[1] and the other
				// three get starbg[0].
				if (i >= value)
					optionStar[i].spriteName = InvenRodListItem.starbg[0];
				else
					optionStar[i].spriteName = InvenRodListItem.starbg[1];
			}
		}
	}

	public int Grade
	{
		set {
			if (gradeSpr == null)
				return;
			gradeSpr.spriteName = gradeSprites[value];
			// The special effect is shown only for grade 3.
			sGradeEffect.SetActive(value == 3);
		}
	}

	public byte UpgradeLevel
	{
		set {
			if (upgradeLabel == null)
				return;
			// Level 1 hides the label, and higher levels show value - 1, e.g. 3 shows 2.
			upgradeLabel.cachedGameObject.SetActive(value != 1);
			upgradeLabel.text = (value - 1);
		}
	}

	public static SortID selectedSortID;
	public static long selectedIdx;

	/// <summary>
	/// Rebuilds the row from the current inventory entry at idx; sort IDs other than rod and line
	/// leave the row as it is.
	/// </summary>
	public override void RefreshItem()
	{
		if (sortid == SortID.ROD)
		{
			SetRod(Singleton<Inventory>.Instance.GetRod(idx));
		}
		else if (sortid == SortID.LINE)
		{
			SetLine(Singleton<Inventory>.Instance.GetLine(idx));
		}
	}

	public override void SetRod (EncInvenRod rod)
	{
		base.SetRod (rod);
		Grade = rod.Grade;
		UpgradeLevel = rod.UpgradeLevel;
		License = rod.License;
		OptionStar = rod.OptionCount;
	}

	public override void SetRod(ServerRodData rd)
	{
		base.SetRod(rd);
		Grade = rd.grade;
		License = rd.licenseID;
		OptionStar = 0;
	}
	
	public override void SetLine (EncInvenLine line)
	{
		base.SetLine (line);
		Grade = line.Grade;
		License = line.License;
		UpgradeLevel = line.UpgradeLevel;
		OptionStar = line.OptionCount;
	}

	public override void SetLine(ServerLineData ld)
	{
		base.SetLine(ld);
		Grade = ld.grade;
		License = ld.licenseID;
		OptionStar = 0;
	}

	protected override void OnClick()
	{
		selectedSortID = sortid;
		selectedIdx = idx;
		base.OnClick();
	}
}
