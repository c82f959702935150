/*
 * Lets the user pick one aquarium fish to move into a slot of the PvP tank. Init stores the list
 * and the slot, chooses a starting filter so the list opens on a group that has fish, and opens at
 * the given depth. The rare, big and lock buttons toggle filter flags on wrapContent, and a tween
 * shows the state of each flag. Confirm sends the selected fish and the slot to the server. On
 * success the fish is added to PvPAquariumPopup, removed from the aquarium's fish data, and the
 * popup closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishSelectPopup : DisappearPopupUI
{
    public FishSelectWrapContent wrapContent;

    public Transform cursor;

    public UIPlayTween rarePlayer;
    public UIPlayTween bigPlayer;
    public UIPlayTween lockPlayer;
    
    private List<AquaFishData> _fishs;
    private byte currentSlot;

    private bool onRare;
    private bool onLock;

    /// <summary>
    /// Awake sets this and OnDestroy clears it, so Instance is null when no popup exists.
    /// </summary>
    private static FishSelectPopup instance;
    public static FishSelectPopup Instance{
        get{
            return instance;
        }
    }
    void Awake ()
    {
        instance = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        instance = null;
        // Clearing the selection keeps it from carrying over into the next popup.
        wrapContent.selectedFish = null;
    }

    public void Init(int layer, int depth, List<AquaFishData> fishs, byte slot)
    {
        _fishs = fishs;
        currentSlot = slot;

        NGUITools.SetLayer(cachedGameObject, layer);

        // The wrap content lists only fish whose rare and lock flags both match the filter, so
        // these flags are chosen to match a group that exists. When there are rare fish, RARE is
        // on, and LOCK is added only if every rare fish is locked. When there are no rare fish,
        // LOCK is on only if every fish is locked.
        onRare = _fishs.FindAll(t => t.Rare) .Count > 0;
        if (onRare)
        {
            onLock = _fishs.FindAll(t => t.Rare && !t.Lock).Count == 0;
            if (onLock)
            {
                wrapContent.Init(_fishs, FishSelectWrapContent.FishOrder.RARE | FishSelectWrapContent.FishOrder.LOCK);
            }
            else
            {
                wrapContent.Init(_fishs, FishSelectWrapContent.FishOrder.RARE);
            }
        }
        else
        {
            onLock = _fishs.FindAll(t => !t.Lock).Count == 0;
            if (onLock)
            {
                wrapContent.Init(_fishs, FishSelectWrapContent.FishOrder.LOCK);
            }
            else
            {
                wrapContent.Init(_fishs, FishSelectWrapContent.FishOrder.NONE);
            }
        }

        cursor.gameObject.SetActive(false);

        
        Open(depth);
    }
    
    void OnEnable()
    {
        rarePlayer.Play(onRare);
        lockPlayer.Play(onLock);
    }

    public void OnConfirmBtn()
    {
        if (wrapContent.selectedFish == null)
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("needselectfish"));
            return;
        }

        var sendDic = new Dictionary<string, object>();
        sendDic.Add("fishtankIDX", wrapContent.selectedFish.fishtankIDX);
        sendDic.Add("slotNum", currentSlot);
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11004, PROTOCOL.AQUARIUM_TO_PVP_FISHTANK_REQ, OnMoveFishToPvP, sendDic, isOpenLoding: true, isOpenError: true, PopupType.YES_NO);
    }

    private void OnMoveFishToPvP(string json, int ret)
    {
        if (ret == (int)TransactionResult.TR_SUCCESS)
        {
            var dicdata = MUtil.GetDictionaryByJson(json);
            Singleton<PvP>.Instance.pvpTankWeight = MUtil.SafeGetValue<float>(dicdata, keys.totalWeight);
            Singleton<PvP>.Instance.SetPvPTank = true;
            PvPAquariumPopup.Instance.AddFish(wrapContent.selectedFish, currentSlot);
            Aquarium.serverAqua.fishData.Remove(wrapContent.selectedFish);
            Back();
        }
        else if (ret == 2)
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("topvpaquawarn2"));
        }
        else if (ret == (int)TransactionResult.TR_FAIL_RESOURCE_SHORTAGE)
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("topvpaquawarn"));
        }
    }

    public void OnRareBtn()
    {
        // SetOrder returns true when the flag was switched on. Switching on plays the negative
        // sound, and switching off plays the positive one.
        onRare = wrapContent.SetOrder(FishSelectWrapContent.FishOrder.RARE);
        if (onRare)
            SingletonMonoBehaviour<PopupManager>.Instance.PlayNagative();
        else
            SingletonMonoBehaviour<PopupManager>.Instance.PlayPositive();

        rarePlayer.Play(onRare);
    }
    public void OnBigBtn()
    {
        // The big flag is not stored here; its state is only shown through the tween.
        bool on = wrapContent.SetOrder(FishSelectWrapContent.FishOrder.BIG);
        if (on)
            SingletonMonoBehaviour<PopupManager>.Instance.PlayNagative();
        else
            SingletonMonoBehaviour<PopupManager>.Instance.PlayPositive();

        bigPlayer.Play(on);
    }

    public void OnLockBtn()
    {
        onLock = wrapContent.SetOrder(FishSelectWrapContent.FishOrder.LOCK);
        if (onLock)
            SingletonMonoBehaviour<PopupManager>.Instance.PlayNagative();
        else
            SingletonMonoBehaviour<PopupManager>.Instance.PlayPositive();

        lockPlayer.Play(onLock);
    }
}
