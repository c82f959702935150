/*
 * Shows a confirmation popup for removing one fish from a PvP tank slot. Create loads the prefab
 * asynchronously under the PopupManager object, and Init fills the item, stores the callback and
 * opens the popup. OnYes sends the slot number to the server. A successful reply passes the raw
 * JSON to the callback and closes the popup; any other result enables the button again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FishDumpPopup : DisappearPopupUI
{
    public PvPFishTankFishListItem dumpItem;

    private Action<string> onDump;

    public UIButton dumpBtn;



    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Drops the stored delegate so the destroyed popup no longer refers to the caller's
        // callback.
        onDump = null;
    }

    public static void Create(PvPFishTankInfo fish, Action<string> onDump)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(fish, onDump));
    }

    private static System.Collections.IEnumerator Load(PvPFishTankInfo fish, Action<string> onDump)
    {
        var ar = AssetManager.LoadPrefabAsync("uiprefab", "FishDumpPopup");
        yield return ar;

        var prefab = ar.asset as GameObject;
        var go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
        FishDumpPopup dp = go.GetComponent<FishDumpPopup>();
        dp.Init(fish, onDump);
    }

    private void Awake()
    {
        dumpBtn.enabled = true;
    }

    private void Init(PvPFishTankInfo fish, Action<string> onDump)
    {
        dumpItem.slotNum = fish.slotNum;
        dumpItem.SetPvPFish(fish);
        this.onDump = onDump;
        Open();
    }

    public void OnYes()
    {
        // dumpBtn.enabled acts as a guard, so repeated presses send only one request until a reply
        // arrives.
        if (!dumpBtn.enabled)
            return;

        dumpBtn.enabled = false;

        var sendDic = new Dictionary<string, object>();
        sendDic.Add("slot", dumpItem.slotNum);
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 9100, PROTOCOL.PVP_DUMPPLAYERFISHTANK_REQ, OnDump, sendDic, isOpenLoding: true, isOpenError: true, PopupType.YES_NO);
    }

    private void OnDump(string json, int ret)
    {
        if (ret == (int)TransactionResult.TR_SUCCESS)
        {
            if (onDump != null)
                onDump(json);

            Back();
        }
        else if (ret == (int)TransactionResult.TR_ALREADY_DONE)
        {
            dumpBtn.enabled = true;
        }
        else
        {
            dumpBtn.enabled = true;
        }
    }
}
