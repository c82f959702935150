/*
 * Fills up to three label pairs that describe one guild upgrade at level lv. btype picks what is
 * shown. Type 0 shows the maximum members from the upgrade table. Types 1 and 2 show the level
 * itself as the value. Types 3 and 4 enable all three rows and show buff duration, effect percent
 * and cool time. Any other btype leaves the labels and enablers untouched.
 */
using UnityEngine;

public class GuildOption : MonoBehaviour {
	
	public GameObject[] enabler;
	public UILabel name1;
	public UILabel value1;
	public UILabel name2;
	public UILabel value2;
	public UILabel name3;
	public UILabel value3;

	public void SetOption(int btype, byte lv)
	{
		if(btype == 0)
		{
			enabler[0].SetActive(true);
			enabler[1].SetActive(false);
			enabler[2].SetActive(false);
			name1.text = Localization.Get("maxguildmember");
			// The member cap comes from the upgrade table for this level, not from lv itself.
			value1.text = Singleton<Guild>.Instance.guildUpgradeInfo.MaxGuildMember(lv).ToString();
			
		}else if(btype == 1)
		{
			enabler[0].SetActive(true);
			enabler[1].SetActive(false);
			enabler[2].SetActive(false);
			
			name1.text = Localization.Get("guildfisherycount");
			value1.text = lv.ToString();
		}
		else if(btype == 2)
		{
			enabler[0].SetActive(true);
			enabler[1].SetActive(false);
			enabler[2].SetActive(false);
			
			name1.text = Localization.Get("guildgotchalicense");
			value1.text = lv.ToString();
		}
		else if(btype == 3)
		{
			enabler[0].SetActive(true);
			enabler[1].SetActive(true);
			enabler[2].SetActive(true);

			name1.text = Localization.Get("duration");
			// Duration and cool time are divided by 60 and followed by the localized minute text,
			// so 600 shows as 10.
			value1.text = (Singleton<Guild>.Instance.guildUpgradeInfo.BuffDuration(3,lv)/60).ToString()+Localization.Get("min");
			name2.text = Localization.Get("addedgoldratio");
			// The effect value is printed unscaled, with a percent sign appended.
			value2.text = Singleton<Guild>.Instance.guildUpgradeInfo.BuffEffect(3,lv)+"%";
			name3.text = Localization.Get("waittime");
			value3.text = (Singleton<Guild>.Instance.guildUpgradeInfo.BuffCoolTime(3,lv)/60).ToString()+Localization.Get("min");
		}
		else if(btype == 4)
		{
			enabler[0].SetActive(true);
			enabler[1].SetActive(true);
			enabler[2].SetActive(true);
			
			name1.text = Localization.Get("duration");
			value1.text = (Singleton<Guild>.Instance.guildUpgradeInfo.BuffDuration(4,lv)/60).ToString()+Localization.Get("min");
			name2.text = Localization.Get("addedexpratio");
			value2.text = Singleton<Guild>.Instance.guildUpgradeInfo.BuffEffect(4,lv)+"%";
			name3.text = Localization.Get("waittime");
			value3.text = (Singleton<Guild>.Instance.guildUpgradeInfo.BuffCoolTime(4,lv)/60).ToString()+Localization.Get("min");
		}
	}
}
