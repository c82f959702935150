/*
 * Fills one chat row with the sender's name in a colour for self or others, a relative time, the
 * message and a guild class icon.
 */
using UnityEngine;
using System;

public class NormalChat : MonoBehaviour {
	
	public UILabel username;
	public UILabel msg;
	public GameObject classSpot;
	public Color mycolor;
	public Color othercolor;
	public void Init(ChatMsg cm) {
		
		TimeSpan agoTime = UtcTime.GetAgoTimeSpan(cm.time);

		string agoTimeString = string.Empty;
		//시간 차이는 X일 X시간 전, X분 전, X분전 내동
		username.text = "[";
		username.text += cm.userName.Equals(GameManager.NickName) ? MUtil.ColorToHex(mycolor) : MUtil.ColorToHex(othercolor);
		username.text += "]";
  		
		// Only the largest non-zero unit is shown: 1 day 5 hours shows as the day count alone.
		if(agoTime.Days > 0) {
			agoTimeString = agoTime.Days + Localization.Get("day");
		} else if(agoTime.Hours > 0) {
			agoTimeString = agoTime.Hours + Localization.Get("hours");
		} else if(agoTime.Minutes > 0) {
			agoTimeString = agoTime.Minutes + Localization.Get("min");
		} else {
			agoTimeString = Localization.Get("closetime");		//방금전
		}
		
		username.text += string.Format(Localization.Get("chatnamefield"), cm.userName, agoTimeString);
		msg.text = cm.message;
		
		// Guild classes above 4 share icon Class4, so class 6 loads Class4.
		int classLv = cm.guildClass <= 4 ? cm.guildClass : 4;
		GameObject icon = AssetManager.LoadPrefab("uiprefab","Class" + classLv,"Assets/Contents/Prefab/Lobby/Class" + classLv + ".prefab");
		NGUITools.SetLayer(NGUITools.AddChild(classSpot, icon), 12);

	}
}
