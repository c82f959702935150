/*
 * Lets the player view and arrange their three-slot PvP fish tank. Create stores depth, layer and
 * the in-tank flag in statics and requests the tank; on reply code 1 a static coroutine loads the
 * prefab and Init applies those statics. The deserialized TankInfo is the local copy that
 * RefreshList draws, and OnOrderChange and AddFish edit it before redrawing. Auto-fill finds empty
 * slots, asks the aquarium for that many ranked fish, confirms with the player, queues one move
 * request per slot and applies each successful reply to the local copy in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvPAquariumPopup : DisappearPopupUI
{
	private class TankInfo
	{
		public List<PvPFishTankInfo> fish_list;

		/// <summary>
		/// Returns free slot numbers: all three when the list is empty, null when full, otherwise
		/// the gaps, so slots 0 and 2 give [1]. The array size assumes each fish has a distinct
		/// slotNum from 0 to 2.
		/// </summary>
		public byte[] EmptySlot()
		{
			if (this.fish_list == null || this.fish_list.Count == 0)
			{
				return new byte[] { 0, 1, 2 };
			}
			if (this.fish_list.Count == 3)
			{
				return null;
			}
			byte[] emptySlots = new byte[3 - this.fish_list.Count];
			int count = 0;
			for (int i = 0; i < 3; i++)
			{
				int index = this.fish_list.FindIndex((PvPFishTankInfo t) => t.slotNum == i);
				if (index == -1)
				{
					emptySlots[count++] = (byte)i;
				}
			}
			return emptySlots;
		}
	}

	public FixedUILabel totalWeight;

	public PvPFishTankFishListItem[] slots;

	public AssetLoadInfo selectFishPopupInfo;

	public GameObject selectSlotIndi;

	public GameObject autoBtn;

	public TutorialProcess tutorial;

	private PvPAquariumPopup.TankInfo fishs;

	private static PvPAquariumPopup instance;

	/// <summary>
	/// These statics carry Create's arguments across the server round trip and async load, since no
	/// instance exists until Load adds the prefab.
	/// </summary>
	private static int _depth;

	private static int _layer;

	private static bool _intank;

	private List<AquaFishData> usefishs;

	/// <summary>
	/// Filled by OnAutoBtn and cleared by OnMoveFishEnd; useindex walks both in step with
	/// successful move replies.
	/// </summary>
	private byte[] emptyslots;

	private int useindex;

	public static PvPAquariumPopup Instance
	{
		get
		{
			return PvPAquariumPopup.instance;
		}
	}

	private void Awake()
	{
		PvPAquariumPopup.instance = this;
		if (!Singleton<Tutorial>.Instance.DoneTutorial(Tutorial.TutoList.PvPTankTuto))
		{
			this.tutorial.StartTutorial();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		PvPAquariumPopup.instance = null;
	}

	/// <summary>
	/// The from slot must hold a fish; an empty to slot makes this a plain move, so moving from 0
	/// to an empty 2 leaves slot 0 empty.
	/// </summary>
	public void OnOrderChange(byte from, byte to)
	{
		int fromIndex = this.fishs.fish_list.FindIndex((PvPFishTankInfo t) => t.slotNum == from);
		int toIndex = this.fishs.fish_list.FindIndex((PvPFishTankInfo t) => t.slotNum == to);
		this.fishs.fish_list[fromIndex].slotNum = to;
		if (toIndex > -1)
		{
			this.fishs.fish_list[toIndex].slotNum = from;
		}
		this.RefreshList();
	}

	public void SetFishs(string json)
	{
		this.fishs = MUtil.Deserialize<PvPAquariumPopup.TankInfo>(json);
		this.RefreshList();
	}

	public static void Create(int dp, int layer, bool intank = false)
	{
		// A locked fish in the aquarium detail popup blocks opening in tank mode, showing a toast
		// instead of sending a request.
		if (intank && Aquarium.Instance.detailPopup._data.Lock)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("lockstate"));
		}
		else
		{
			PvPAquariumPopup._depth = dp;
			PvPAquariumPopup._layer = layer;
			PvPAquariumPopup._intank = intank;
			SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 9100, 9105, new Action<string, int>(PvPAquariumPopup.OnPvPFishTankInfo), true, true, PopupType.YES_NO);
		}
	}

	private static void OnPvPFishTankInfo(string json, int ret)
	{
		if (ret == 1)
		{
			SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(PvPAquariumPopup.Load(json));
		}
	}

	private static System.Collections.IEnumerator Load(string json)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "PvPAquariumPopup");
		yield return ar;
		GameObject prefab = ar.asset as GameObject;
		NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.currentUIRoot, prefab).GetComponent<PvPAquariumPopup>().Init(json);
		prefab = null;
		yield break;
	}

	private void Init(string json)
	{
		this.SetFishs(json);
		NGUITools.SetLayer(base.gameObject, PvPAquariumPopup._layer);
		this.selectSlotIndi.SetActive(PvPAquariumPopup._intank);
		this.autoBtn.SetActive(!PvPAquariumPopup._intank);
		this.Open(PvPAquariumPopup._depth);
	}

	private void RefreshList()
	{
		float weight = 0f;
		for (int i = 0; i < this.slots.Length; i++)
		{
			// Matched by each slot component's own slotNum rather than its array position; a slot
			// with no fish gets null.
			PvPFishTankInfo fish = this.fishs.fish_list.Find((PvPFishTankInfo t) => t.slotNum == this.slots[i].slotNum);
			if (fish != null)
			{
				weight += fish.weight;
			}
			this.slots[i].SetPvPFish(fish);
		}
		// The summed weight goes through Fish.GetFeet or Fish.GetWeight, is scaled by 0.01 and
		// shown with two decimals.
		if (ConfigUI.FeetOn)
		{
			this.totalWeight.textFormat = "{0:n2}ft";
			this.totalWeight.text = Fish.GetFeet(weight) * 0.01f;
		}
		else
		{
			this.totalWeight.textFormat = "{0:n2}cm";
			this.totalWeight.text = Fish.GetWeight(weight) * 0.01f;
		}
	}

	public void OpenSelectFishPopup(byte slot)
	{
		GameObject gameObject = this.selectFishPopupInfo.LoadPrefab();
		GameObject gameObject2 = NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.currentUIRoot, gameObject);
		FishSelectPopup component = gameObject2.GetComponent<FishSelectPopup>();
		// The fish picker sits one depth above this panel on the same layer and is told which slot
		// it fills.
		component.Init(base.cachedGameObject.layer, this.mPanel.depth + 1, Aquarium.serverAqua.fishData, slot);
	}

	public void AddFish(AquaFishData fish, byte slot)
	{
		PvPFishTankInfo pvPFishTankInfo = new PvPFishTankInfo();
		pvPFishTankInfo.star = fish.Star;
		pvPFishTankInfo.slotNum = slot;
		// Only the local copy changes here; AddFish sends no request itself.
		pvPFishTankInfo.useCount = 10;
		pvPFishTankInfo.weight = fish.Weight;
		pvPFishTankInfo.fishID = fish.fishID;
		pvPFishTankInfo.growState = fish.growState;
		pvPFishTankInfo.Rare = fish.Rare;
		this.fishs.fish_list.Add(pvPFishTankInfo);
		this.RefreshList();
	}

	public void OnAutoBtn()
	{
		this.emptyslots = this.fishs.EmptySlot();
		if (this.emptyslots == null)
		{
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("pvpfishtankfull"), PopupType.OK, SortID.GOLD, 0u, null, null);
		}
		else
		{
			// Asks for as many fish as there are empty slots; the confirm popup appears only if at
			// least one comes back.
			this.usefishs = Aquarium.serverAqua.GetRankFish(this.emptyslots.Length);
			if (this.usefishs == null || this.usefishs.Count == 0)
			{
				SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("notexistpvpusagefish"), PopupType.OK, SortID.GOLD, 0u, null, null);
			}
			else
			{
				SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(Localization.Get("autofill"), Localization.Get("pvpteamsetauto"), PopupType.YES_NO, SortID.GOLD, 0u, new Action(this.OnSetAutoPvPTeam), null);
			}
		}
	}

	private void OnSetAutoPvPTeam()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.InitQueue(new Action(this.OnMoveFishEnd));
		// Sends at most one request per empty slot, pairing slot k with fish k; slots beyond the
		// fish found get no request.
		for (int k = 0; k < this.emptyslots.Length; k++)
		{
			if (k < this.usefishs.Count)
			{
				Dictionary<string, object> dic = new Dictionary<string, object>
				{
					{
						"fishtankIDX",
						this.usefishs[k].fishtankIDX
					},

					{
						"slotNum",
						this.emptyslots[k]
					}
				};
				SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(GameManager.GameIP, 11004, 1404, new Action<string, int>(this.OnMoveFishToPvP), dic, true, false, null);
			}
		}
		// Reset before sending so replies index from the first pair.
		this.useindex = 0;
		SingletonMonoBehaviour<NetworkManager>.Instance.SendQueue();
	}

	private void OnMoveFishToPvP(string json, int ret)
	{
		if (ret == 1)
		{
			Dictionary<string, object> dictionaryByJson = MUtil.GetDictionaryByJson(json);
			Singleton<PvP>.Instance.pvpTankWeight = MUtil.SafeGetValue<float>(dictionaryByJson, "totalWeight");
			Singleton<PvP>.Instance.SetPvPTank = true;
			// Replies are matched by useindex, so this relies on the queue answering in enqueue
			// order; replies other than 1 do not advance it.
			Aquarium.serverAqua.fishData.Remove(this.usefishs[this.useindex]);
			this.AddFish(this.usefishs[this.useindex], this.emptyslots[this.useindex]);
			this.useindex++;
		}
		else if (ret == 2)
		{
			Singleton<UserData>.Instance.EnergySync(true);
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("plzretry"), PopupType.OK, SortID.GOLD, 0u, null, null);
		}
	}

	private void OnMoveFishEnd()
	{
		if (Aquarium.Instance != null)
		{
			Aquarium.Instance.inTank.currentTankNumber = -1;
		}
		this.usefishs.Clear();
		this.usefishs = null;
		this.emptyslots = null;
	}
}
