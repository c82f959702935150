/*
 * Popup that asks the server for a boss coin and, on success, passes the returned toss values to
 * BossGoldAppearEffect when it goes back, blocking input while loading and for its first second.
 */
using System.Collections;
using UnityEngine;

public class GetBossCoinPopup : DisappearPopupUI
{
	private byte tosstype;
	private uint tossvalue;
	
	public static void Create()
	{
		// Input stays blocked from here until SetTouchEnable runs one second after the popup
		// awakes.
		SingletonMonoBehaviour<UIManager>.Instance.keyBlock = true;
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());	
	} 
	
	private static IEnumerator Load()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "GetBossCoinPopup");			
		yield return ar;
		
		GameObject prefab = ar.asset as GameObject;		
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		go.GetComponent<GetBossCoinPopup>().Open();
	}
	
	void Awake()
	{
		// Blocks input again and hands the stored toss result on when the popup goes back.
		onBack.AddListener(() => {
			SingletonMonoBehaviour<UIManager>.Instance.keyBlock = true;
			BossGoldAppearEffect.Create(tosstype, tossvalue);
		});
		
		Invoke("SetTouchEnable", 1f);
	}
	
	private void SetTouchEnable()
	{
		SingletonMonoBehaviour<UIManager>.Instance.keyBlock = false;
	}

	public void OnConfirmBtn()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 9200, 9225, OnBossCoin, true, true, PopupType.YES_NO);
	}
	
	private void OnBossCoin(string json, int ret)
	{
		// Only return codes 1 and 2 store the toss values and go back; any other code leaves the
		// popup open.
		if (ret == 1 || ret == 2)
		{
			var dic = MUtil.GetDictionaryByJson(json);
			tosstype = MUtil.SafeGetValue<byte>(dic, "tossType");
			tossvalue = MUtil.SafeGetValue<uint>(dic, "tossValue");
			
            // Toss type 1 also posts a guild chat notice naming the player.
            if (tosstype == 1)
            {
                SingletonMonoBehaviour<Chat>.Instance.SendGuildNotiChat(string.Format(Localization.Get("bossappearnoti"), GameManager.NickName));
            }

			Back();
		}
	}
}
