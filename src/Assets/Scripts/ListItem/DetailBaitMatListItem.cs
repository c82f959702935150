/*
 * Shows one bait material row, either flour or fishmeal. Each setter looks up its server data and
 * fills the icon, license badge, name and amount; if the lookup returns null, the row is left
 * unchanged.
 */
using UnityEngine;

public class DetailBaitMatListItem : MonoBehaviour {
	public UILabel amountLb;
	public UILabel nameLb;
	public UISprite license;
	public UISprite icon;
	public UILabel licenseLb;

	uint Amount { 
		set { 
			if(amountLb == null) return;
			// Amounts above 9999 are capped in the display, so 12000 reads "9999+".
			if(value>9999) amountLb.text = "9999+";
			else amountLb.text = value.ToString(); 
		} 
	}

	string MatName {
		set {
			if(nameLb == null) return;
			nameLb.text = value;
		}
	}

	public byte License {
		set {
			if(license == null) return;
			// The license value is 1-based, so license 1 takes colour index 0.
			license.gradientTop = SingletonMonoBehaviour<UIManager>.Instance.licenseTopColors[value-1];
			license.gradientBottom = SingletonMonoBehaviour<UIManager>.Instance.licenseBtColors[value-1];
			licenseLb.text = value.ToString();
		}
	}
	
	public void SetFlour(uint fid, uint amount)
	{
		ServerFlourData fdata = SingletonMonoBehaviour<GameManager>.Instance.GetFlourData(fid);
		if(fdata != null)
		{
			icon.spriteName = ServerFlourData.Icon(fid);
			License = fdata.licenseID;
			MatName = ServerFlourData.GetFlourname(fid);
			Amount = amount;
		}
	}

	public void SetFishmeal(uint fid, uint amount)
	{
		ServerFishmealData fdata = SingletonMonoBehaviour<GameManager>.Instance.GetFishmealData(fid);
		if(fdata != null)
		{
			icon.spriteName = ServerFishmealData.Icon(fid);
			// Fishmeal has no license id, so one is taken from the area id divided by 100; for
			// example, area 304 gives license 3.
			License = (byte)(fdata.areaID/100);
			MatName = ServerFishmealData.GetFishmealName(fid);
			Amount = amount;
		}
	}
}
