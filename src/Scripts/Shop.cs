/*
 * Static store of the shop lists, each replaced whole by its sync callback when ret is 1. Lookup
 * helpers search these lists, and the prompt methods ask the player, when currency runs short,
 * whether to open the matching shop screen. ShopUI reads storeInfo and specialShopInfo to build
 * its tabs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// 상점 정보: 서버에서 받은 상점, 기능상점, 수족관상점, 가챠, 스페셜상점 목록
public static class Shop
{
	// GoodsInfo.tabNum
	public enum Tab
	{
		JEWEL = 1,
		GOLD = 2,
		ENERGY = 3,
	}

	[Serializable]
	public class StoreInfo
	{
		public int storeVer;
		public List<GoodsInfo> data = new List<GoodsInfo>();
	}

	[Serializable]
	public class FuncStoreInfo
	{
		public int storeVer;
		public List<FuncStoreGoods> data = new List<FuncStoreGoods>();
	}

	[Serializable]
	public class FishtankStoreInfo
	{
		public int storeVer;
		public List<FishtankStoreGoods> data = new List<FishtankStoreGoods>();
	}

	[Serializable]
	public class GotchaStoreInfo
	{
		public int storeVer;
		public List<GotchaData> data = new List<GotchaData>();
	}

	[Serializable]
	public class SpecialShopInfo
	{
		public long autoRenewTime;
		public List<SpecialShopData> data = new List<SpecialShopData>();
	}

	/// <summary>
	/// Each version is copied from its list's storeVer on sync; the special shop has no version
	/// field.
	/// </summary>
	public static int storeVersion;
	public static int funcVersion;
	public static int fishtankStoreVersion;
	public static int gotchaVersion;

	/// <summary>
	/// These start as empty instances, so lookups before the first sync find nothing instead of
	/// hitting a null list.
	/// </summary>
	public static StoreInfo storeInfo = new StoreInfo();
	public static FuncStoreInfo funcStoreInfo = new FuncStoreInfo();
	public static FishtankStoreInfo fishtankStoreInfo = new FishtankStoreInfo();
	public static GotchaStoreInfo gotchaInfo = new GotchaStoreInfo();
	public static SpecialShopInfo specialShopInfo = new SpecialShopInfo();

	// GoodsInfo.iconID 별 아이콘
	public static readonly string[] jewelShopIconName = { "ico_shop_jewel1", "ico_shop_jewel2", "ico_shop_jewel3", "ico_shop_jewel4", "ico_shop_jewel5", "ico_shop_jewel6" };
	public static readonly string[] goldShopIconName = { "ico_shop_gold1", "ico_shop_gold2", "ico_shop_gold3", "ico_shop_gold4", "ico_shop_gold5", "ico_shop_gold6" };
	public static readonly string[] energyShopIconName = { "ico_shop_energy1", "ico_shop_energy2", "ico_shop_energy3", "ico_shop_energy4", "ico_shop_energy5", "ico_shop_energy6" };

	#region 서버 동기화
	/// 1700
	public static void InitShop(string json, int ret)
	{
		// Any ret other than 1 leaves the earlier list and version in place, and the same holds in
		// every sync below.
		if (ret != 1) return;
		storeInfo = JsonUtility.FromJson<StoreInfo>(json);
		storeVersion = storeInfo.storeVer;
	}

	/// 1702
	public static void InitFuncShop(string json, int ret)
	{
		if (ret != 1) return;
		funcStoreInfo = JsonUtility.FromJson<FuncStoreInfo>(json);
		funcVersion = funcStoreInfo.storeVer;
	}

	/// 1401
	public static void InitAquaShop(string json, int ret)
	{
		if (ret != 1) return;
		fishtankStoreInfo = JsonUtility.FromJson<FishtankStoreInfo>(json);
		fishtankStoreVersion = fishtankStoreInfo.storeVer;
	}

	/// 1710
	public static void OnGotchaShopSync(string json, int ret)
	{
		if (ret != 1) return;
		gotchaInfo = JsonUtility.FromJson<GotchaStoreInfo>(json);
		gotchaVersion = gotchaInfo.storeVer;
	}

	/// 1720
	public static void InitSpecialShop(string json, int ret)
	{
		if (ret != 1) return;
		// Only the list and its autoRenewTime are taken from this answer; no version is updated.
		specialShopInfo = JsonUtility.FromJson<SpecialShopInfo>(json);
	}
	#endregion

	#region 조회
	public static FuncStoreGoods GetFuncStoreGoods(int goodsid)
	{
		// List.Find returns the first match or null, so an unknown goodsID gives null.
		return funcStoreInfo.data.Find(t => t.goodsID == goodsid);
	}

	public static FuncStoreGoods GetFuncStoreGoods(ShopUI.Tab tab)
	{
		// Only INVEN_EXPAND has a function-shop product; every other tab gives null.
		return tab == ShopUI.Tab.INVEN_EXPAND ? GetFuncStoreGoods((int)FuncStoreGoods.ID.INVEN_EXPAND) : null;
	}

	public static FishtankStoreGoods GetFishtankExpandInfo(int areaid, byte lv)
	{
		return fishtankStoreInfo.data.Find(t => t.fishtankAreaID == areaid && t.fishtankLV == lv);
	}

	public static List<GotchaData> GetGotchaDataByLicense(byte licenseid)
	{
		// FindAll returns a new list, empty when no gacha has that license.
		return gotchaInfo.data.FindAll(t => t.licenseID == licenseid);
	}

	public static GotchaData GetGotchaData(uint gid)
	{
		return gotchaInfo.data.Find(t => t.gachaID == gid);
	}

	public static List<GotchaData.ItemData> GetGotchaItems(uint gid)
	{
		GotchaData data = GetGotchaData(gid);
		// An unknown gacha id gives a new empty list, so callers can loop without a null check.
		return data != null ? data.items : new List<GotchaData.ItemData>();
	}

	public static List<GotchaData.ItemData> GetAdItems(byte licenseid)
	{
		// The first gacha of the AD type for that license is used; without one the result is an
		// empty list.
		GotchaData data = GetGotchaDataByLicense(licenseid).Find(t => t.gachaType == (byte)GotchaType.AD);
		return data != null ? data.items : new List<GotchaData.ItemData>();
	}
	#endregion

	#region 재화 부족시 상점 유도
	/// <summary>
	/// Each prompt pairs its message key with the shop tab that sells that currency.
	/// </summary>
	public static void ShowAskGoldShopPopup() { ShowAskShop("notenoughgold", ShopUI.Tab.SHOP_GOLD); }
	public static void ShowAskJewelShopPopup() { ShowAskShop("notenoughjewel", ShopUI.Tab.SHOP_JEWEL); }
	public static void ShowAskEnergyShopPopup() { ShowAskShop("notenoughenergy", ShopUI.Tab.SHOP_ENERGY); }

	static void ShowAskShop(string key, ShopUI.Tab tab)
	{
		// On Yes the Shop screen opens with the tab's member name (e.g. "SHOP_GOLD") as its
		// argument.
		SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get(key), PopupType.YES_NO, SortID.GOLD, 0,
			() => SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI("Shop", tab.ToString()));
	}

	public static void ShowAskMembershipPopup()
	{
		SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("needmembership"), PopupType.YES_NO, SortID.GOLD, 0, MembershipBuyPopup.Create);
	}

	/// 길드코인 부족: 길드 업그레이드 화면의 길드코인 교환으로
	public static void ShowGuildCoinShopPopup()
	{
		SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("notenoughgcoin"), PopupType.YES_NO, SortID.GOLD, 0, () =>
		{
			// When the guild upgrade screen is already open, its UPGRADE toggle is switched on in
			// place rather than a second screen being opened.
			if (GuildUpgradeUI.Instance != null)
				GuildUpgradeUI.Instance.toggles[(int)GuildUpgradeUI.Tab.UPGRADE].value = true;
			else
				SingletonMonoBehaviour<UIManager>.Instance.OpenStackableUI("guildupgradeui", GuildUpgradeUI.Tab.UPGRADE.ToString());
		});
	}
	#endregion
}
