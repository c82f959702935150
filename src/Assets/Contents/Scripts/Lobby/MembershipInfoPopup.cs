/*
 * Shows the user's active membership: silver selects toggle state 0 and fills the silver item, and
 * gold selects state 1 and fills the gold item, each with the shared end time and fixed figures.
 * With no membership neither item is filled, but the popup still opens.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MembershipInfoPopup : DisappearPopupUI {
	
	public TogleObject toggleMembershipInfo;
	public MembershipListItem silverMembership;
	public MembershipListItem goldMembership;
	
	public static void Create() {
		CoroutineManager.Instance.SetCoroutine(Load());
	}
	
	static IEnumerator Load ()
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab","MembershipInfoPopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild (PopupManager.Instance.cachedGameObject, prefab);
		go.GetComponent<MembershipInfoPopup>().Init();
  	}
	
	void Init() {
		if(Singleton<UserData>.Instance.MemberGrade == UserData.MembershipGrade.SILVER) {
			toggleMembershipInfo.SetTogleObject(0);
			silverMembership.SetMembershipInfo(Singleton<UserData>.Instance.MemberEndTime, 20, 0);
		} else if(Singleton<UserData>.Instance.MemberGrade == UserData.MembershipGrade.GOLD) {
			toggleMembershipInfo.SetTogleObject(1);
			goldMembership.SetMembershipInfo(Singleton<UserData>.Instance.MemberEndTime, 35, 60);
		}
		
		
		
		Open ();
	}
	
}
