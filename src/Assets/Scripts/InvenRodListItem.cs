/*
 * Shows one rod or fishing line in the inventory grid, or an empty gray slot for null. SetRod and
 * SetLine store the item and fill grade, icon, license colors, an endurance bar, option marks, a
 * requirement warning and upgrade borders. The background marks full-upgraded items, the equipped
 * item and ordinary items. RefreshItem re-runs whichever setter matches the stored item's type.
 * The two static sprite tables are also used by InvenLureListItem.
 */
using System;
using UnityEngine;

public class InvenRodListItem : ListItem
{
	/// <summary>
	/// Index 0 is the background for an equipped item. Index 1 is used for all other items and for
	/// empty slots.
	/// </summary>
	public static readonly string[] rodBg = new string[]
	{
		"dc_gr0",
		"rt_main0"
	};

	/// <summary>
	/// Index 1 marks options or stars the item has. Index 0 fills the remaining slots.
	/// </summary>
	public static readonly string[] starbg = new string[]
	{
		"ico_opstar1",
		"ico_opstar0"
	};

	public UISprite gradeIcon;

	public UISprite icon;

	public UISprite license;

	public UILabel licenseLb;

	public UIProgressBar enduranceProgress;

	public UISprite[] option;

	public GameObject moreStrengh;

	public GameObject sGradeEffect;

	public GameObject body;

	public UISprite bg;

	public GameObject maxborder;

	public GameObject normborder;

	public FixedUILabel normbuildupLb;

	public GameObject isNew;

	/// <summary>
	/// Holds either a rod or a line, and RefreshItem chooses the setter by runtime type.
	/// </summary>
	private EncFixableEquipment data;

	public static EncFixableEquipment current;

	protected override void OnClick()
	{
		// current is set only while base.OnClick runs, then cleared.
		InvenRodListItem.current = this.data;
		base.OnClick();
		InvenRodListItem.current = null;
	}

	public override void RefreshItem()
	{
		// A null item matches neither type, so refreshing an empty slot changes nothing.
		if (this.data is EncInvenRod)
		{
			this.SetRod(this.data as EncInvenRod);
		}
		else if (this.data is EncInvenLine)
		{
			this.SetLine(this.data as EncInvenLine);
		}
	}

	public void SetRod(EncInvenRod rod)
	{
		this.data = rod;
		if (rod == null)
		{
			this.idx = 0L;
			this.body.SetActive(false);
			this.bg.spriteName = InvenRodListItem.rodBg[1];
			this.bg.applyGradient = false;
			this.bg.color = GameObjectUtil.CreateColor(109, 109, 109, 255);
		}
		else
		{
			this.idx = rod.Index;
			this.sortid = SortID.ROD;
			if (this.isNew != null)
			{
				this.isNew.SetActive(rod.isNew);
			}
			this.gradeIcon.spriteName = ListItem.gradeSprites[(int)rod.Grade];
			this.icon.spriteName = "rod" + rod.ID;
			this.license.gradientTop = SingletonMonoBehaviour<UIManager>.Instance.licenseTopColors[(int)(rod.License - 1)];
			this.license.gradientBottom = SingletonMonoBehaviour<UIManager>.Instance.licenseBtColors[(int)(rod.License - 1)];
			this.licenseLb.text = rod.License.ToString();
			// Only exactly full endurance is green. A ratio above 0.1 is yellow, and anything else
			// is red. For example, 100/100 is green, 50/100 gives 0.5 and is yellow, and 10/100
			// gives 0.1, which is not above 0.1 and so is red.
			float endurance = (float)rod.Endurance / (float)rod.MaxEndurance;
			if (rod.Endurance == rod.MaxEndurance)
			{
				this.enduranceProgress.foregroundWidget.color = Color.green;
			}
			else if (endurance > 0.1f)
			{
				this.enduranceProgress.foregroundWidget.color = Color.yellow;
			}
			else
			{
				this.enduranceProgress.foregroundWidget.color = Color.red;
			}
			this.enduranceProgress.value = endurance;
			for (int i = 0; i < this.option.Length; i++)
			{
				// With OptionCount 2, option sprites 0 and 1 use starbg[1] and the rest use
				// starbg[0].
				this.option[i].spriteName = ((i >= rod.OptionCount) ? InvenRodListItem.starbg[0] : InvenRodListItem.starbg[1]);
			}
			// The warning shows when the player's Strength is below the rod's Strength.
			this.moreStrengh.SetActive(Singleton<UserData>.Instance.Strength < rod.Strength);
			// Only grade 3 turns on the special grade effect.
			this.sGradeEffect.SetActive(rod.Grade == 3);
			this.body.SetActive(true);
			// A full-upgrade rod gets the max border and rodMaxBg even when equipped, so the
			// equipped highlight below never applies to it. applyGradient is not set in this
			// branch.
			if (rod.FullUpgrade)
			{
				this.maxborder.SetActive(true);
				this.normborder.SetActive(false);
				this.bg.spriteName = InvenRodListItem.rodBg[1];
				this.bg.color = SingletonMonoBehaviour<UIManager>.Instance.rodMaxBg;
			}
			else
			{
				this.maxborder.SetActive(false);
				this.normborder.SetActive(true);
				// Upgrade level 1 hides the label. Higher levels show the level minus one, so
				// level 4 shows 3.
				if (rod.UpgradeLevel == 1)
				{
					this.normbuildupLb.cachedGameObject.SetActive(false);
				}
				else
				{
					this.normbuildupLb.cachedGameObject.SetActive(true);
					this.normbuildupLb.text = rod.UpgradeLevel - 1;
				}
				// The equipped rod is matched by equipRodIdx against the inventory index.
				if (Singleton<UserData>.Instance.equipRodIdx == rod.Index)
				{
					this.bg.spriteName = InvenRodListItem.rodBg[0];
					this.bg.applyGradient = true;
					this.bg.color = SingletonMonoBehaviour<UIManager>.Instance.rodEquipBg;
				}
				else
				{
					this.bg.spriteName = InvenRodListItem.rodBg[1];
					this.bg.applyGradient = false;
					this.bg.color = SingletonMonoBehaviour<UIManager>.Instance.rodNormalBg;
				}
			}
		}
	}

	/// <summary>
	/// Mirrors SetRod for lines. It compares Distance instead of Strength and uses equipLineIdx for
	/// the equipped check.
	/// </summary>
	public void SetLine(EncInvenLine fishline)
	{
		this.data = fishline;
		if (fishline == null)
		{
			this.idx = 0L;
			this.body.SetActive(false);
			this.bg.spriteName = InvenRodListItem.rodBg[1];
			this.bg.applyGradient = false;
			this.bg.color = GameObjectUtil.CreateColor(109, 109, 109, 255);
		}
		else
		{
			this.idx = fishline.Index;
			this.sortid = SortID.LINE;
			if (this.isNew != null)
			{
				this.isNew.SetActive(fishline.isNew);
			}
			this.gradeIcon.spriteName = ListItem.gradeSprites[(int)fishline.Grade];
			this.icon.spriteName = "line" + fishline.ID;
			this.license.gradientTop = SingletonMonoBehaviour<UIManager>.Instance.licenseTopColors[(int)(fishline.License - 1)];
			this.license.gradientBottom = SingletonMonoBehaviour<UIManager>.Instance.licenseBtColors[(int)(fishline.License - 1)];
			this.licenseLb.text = fishline.License.ToString();
			// Uses the same color thresholds as SetRod: green only when exactly full, yellow above
			// 0.1, red otherwise.
			float endurance = (float)fishline.Endurance / (float)fishline.MaxEndurance;
			if (fishline.Endurance == fishline.MaxEndurance)
			{
				this.enduranceProgress.foregroundWidget.color = Color.green;
			}
			else if (endurance > 0.1f)
			{
				this.enduranceProgress.foregroundWidget.color = Color.yellow;
			}
			else
			{
				this.enduranceProgress.foregroundWidget.color = Color.red;
			}
			this.enduranceProgress.value = endurance;
			for (int i = 0; i < this.option.Length; i++)
			{
				this.option[i].spriteName = ((i >= fishline.OptionCount) ? InvenRodListItem.starbg[0] : InvenRodListItem.starbg[1]);
			}
			// The warning shows when the player's Distance is below the line's Distance.
			this.moreStrengh.SetActive(Singleton<UserData>.Instance.Distance < fishline.Distance);
			this.sGradeEffect.SetActive(fishline.Grade == 3);
			this.body.SetActive(true);
			if (fishline.FullUpgrade)
			{
				this.maxborder.SetActive(true);
				this.normborder.SetActive(false);
				this.bg.spriteName = InvenRodListItem.rodBg[1];
				this.bg.color = SingletonMonoBehaviour<UIManager>.Instance.rodMaxBg;
			}
			else
			{
				this.maxborder.SetActive(false);
				this.normborder.SetActive(true);
				if (fishline.UpgradeLevel == 1)
				{
					this.normbuildupLb.cachedGameObject.SetActive(false);
				}
				else
				{
					this.normbuildupLb.cachedGameObject.SetActive(true);
					// As for rods, level 4 shows 3.
					this.normbuildupLb.text = fishline.UpgradeLevel - 1;
				}
				if (Singleton<UserData>.Instance.equipLineIdx == fishline.Index)
				{
					this.bg.spriteName = InvenRodListItem.rodBg[0];
					this.bg.applyGradient = true;
					this.bg.color = SingletonMonoBehaviour<UIManager>.Instance.rodEquipBg;
				}
				else
				{
					this.bg.spriteName = InvenRodListItem.rodBg[1];
					this.bg.applyGradient = false;
					this.bg.color = SingletonMonoBehaviour<UIManager>.Instance.rodNormalBg;
				}
			}
		}
	}
}
