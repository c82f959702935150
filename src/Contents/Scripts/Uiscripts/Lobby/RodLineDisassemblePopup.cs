/*
 * Popup that disassembles a rod or line into fiber. Create loads the prefab in a coroutine and
 * calls SetRod or SetLine, which show the item, the resulting fiber and a min–max count from
 * tables keyed by license and grade. The button sends the request. On success, the item is
 * removed, the fiber is added, and after a one-second effect the completion popup replaces this
 * one. bDisassembled blocks repeat requests once the server has confirmed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RodLineDisassemblePopup : DisappearPopupUI
{
    public DetailRodListItem rodListItem;
    public InvenFiberListItem resultFiber;
    public UILabel minCount;
    public UILabel maxCount;
    public GameObject effect;
    public AudioClip effectClip;

    uint getFiberMax;
    uint getFiberCount;
    /// <summary>
    /// Set to true only after a successful reply, so a later press returns early instead of sending
    /// again.
    /// </summary>
    bool bDisassembled;

    public static void Create(SortID type, long idx)
    {
        CoroutineManager.Instance.SetCoroutine(Load(type, idx));
    }

    static IEnumerator Load(SortID type, long idx)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "DisassemblePopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;
        RodLineDisassemblePopup p = NGUITools.AddChild(UIManager.Instance.currentUIRoot, prefab).GetComponent<RodLineDisassemblePopup>();
        // A sort other than ROD or LINE opens the popup without filling it.
        if (type == SortID.ROD)
            p.SetRod(Inventory.Instance.GetRod(idx));
        else if (type == SortID.LINE)
            p.SetLine(Inventory.Instance.GetLine(idx));
        p.Open();

        prefab = null;
    }

    void SetRod(EncInvenRod rod)
    {
        bDisassembled = false;
        rodListItem.SetRod(rod);

        // The fiber item id is the grade plus one; for example, grade 2 gives fiber 3.
        uint disassembleResultFiberGrade = (uint)rod.Grade + 1;
        resultFiber.itemID = disassembleResultFiberGrade;
        resultFiber.RefreshItem();

        SetMinMax(rod.License, rod.Grade);
    }

    void SetLine(EncInvenLine line)
    {
        bDisassembled = false;
        rodListItem.SetLine(line);

        uint disassembleResultFiberGrade = (uint)line.Grade + 1;
        resultFiber.itemID = disassembleResultFiberGrade;
        resultFiber.RefreshItem();

        SetMinMax(line.License, line.Grade);
    }

    void SetMinMax(byte license, byte grade)
    {
        // license is 1-based, so it is shifted to a row index. It must be 1..5 and grade must be
        // 0..3. A license of 0 wraps the byte to 255 and the array access throws
        // IndexOutOfRangeException.
        license -= 1;
        uint[,] minCounts = {
                     { 2, 2, 1, 1 },     //lic 1
                     { 12, 12, 6,4 },     //lic 2
                     { 80, 62, 24 ,14},   //lic 3
                     {180,180,110,45 },   //lic 4
                     {850,630,240,95 }   //lic 5
                 };
        uint[,] countrate ={
                    { 2, 2,2,1 },     //lic 1
                    { 3, 3,3,2 },      //lic 2
                    { 18, 10, 10, 8 },     //lic 3
                    { 80, 80, 25, 15 },   //lic 4
                    { 150,60,70,35}  //lic 5                    
                    };
        // The maximum is the minimum plus the rate cell. For example, license 3 and grade 2 give
        // row 2, so min is 24 and max is 24 + 10 = 34.
        minCount.text = (minCounts[license, grade]).ToString();
        maxCount.text = (minCounts[license, grade] + countrate[license, grade]).ToString();
    }

    public void OnDisassemBtn()
    {
        if (bDisassembled)
            return;

        Dictionary<string, object> diassemblePack = new Dictionary<string, object>() {
                {"sortID", (int)rodListItem.sortid},
                {"invenIDX", rodListItem.idx}
        };
        // The sort and inventory index are read from rodListItem, which SetRod or SetLine filled.
        NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11003, 1303, OnDisassemble, diassemblePack, true, true, PopupType.YES_NO);
    }

    void OnEffectEnd()
    {
        // Runs one second after success through Invoke. It closes this popup, hides the effect and
        // opens the completion popup, flagging it when getFiberCount equals getFiberMax.
        Back();
        effect.SetActive(false);
        DisassembleCompletePopup.Create(resultFiber.itemID, getFiberCount, getFiberCount == getFiberMax);
    }

    void OnDisassemble(string json, int ret)
    {
        if (1 == ret)
        {
            effect.SetActive(true);
            // Invoke finds the method by its string name, so renaming OnEffectEnd requires
            // renaming it here too.
            Invoke("OnEffectEnd", 1f);
            SoundManager.Instance.PlayEffect(effectClip);
            InventoryUI.Instance.rodLineInfoPopup.cachedGameObject.SetActive(false);
            // The item is taken off the inventory list and the detail popup is hidden before the
            // fiber from the reply is added.
            InventoryUI.Instance.RemoveItem(rodListItem.idx);;

            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
            long idx = MUtil.SafeGetValue<long>(dic, "invenIDX");
            uint id = MUtil.SafeGetValue<uint>(dic, "fiberID");
            getFiberCount = MUtil.SafeGetValue<uint>(dic, "getCount");
            Inventory.Instance.Add(SortID.FIBER, idx, id, getFiberCount);
            NetworkManager.Instance.SendDailyQuestDone(8, Quest.Instance.DailyQuestDone);
            bDisassembled = true;
            // The early return skips the reset at the end, so the popup stays locked after
            // success.
            return;
        }
        else if (2 == ret)
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("disassembleerror"));
        }
        // Any failure code clears the flag so the button can be pressed again.
        bDisassembled = false;
    }
}
