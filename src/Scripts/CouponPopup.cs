/*
 * Coupon entry popup: Create loads the prefab under PopupManager's object and Init clears the
 * input and opens it. OK sends the trimmed code as "couponNum" in request 11007/1730; OnCoupon
 * closes on ret 1, or else shows a toast keyed "couponwarn" plus ret and stays open for another
 * try.
 */
using System.Collections.Generic;
using UnityEngine;

/// 쿠폰 입력 팝업: 보상은 우편함으로 온다.
public class CouponPopup : DisappearPopupUI
{
	public UIInput couponInput;

	public static void Create()
	{
		GameObject prefab = AssetManager.LoadPrefab("uiprefab", "CouponPopup", "Assets/Contents/Prefab/Lobby/CouponPopup.prefab");
		NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab).GetComponent<CouponPopup>().Init();
	}

	void Init()
	{
		couponInput.value = string.Empty;
		Open();
	}

	public void OnOkBtn()
	{
		string code = couponInput.value.Trim();
		// Trim runs first, so a code of only spaces sends nothing.
		if (string.IsNullOrEmpty(code))
			return;

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("couponNum", code);
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11007, 1730, OnCoupon, data, true, true, PopupType.OK);
	}

	void OnCoupon(string json, int ret)
	{
		if (ret == 1)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("couponsuccess"));
			Back();
		}
		else
		{
			// 2: 없는 쿠폰, 3: 사용한 쿠폰, 4: 기간 만료
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("couponwarn" + ret));
		}
	}
}
