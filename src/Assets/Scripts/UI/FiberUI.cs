/*
 * Shows a popup that converts fibers of one grade into fibers of the next grade. Create rejects
 * grades above GameManager.fiberMaxGrade with a toast. Otherwise it loads the prefab
 * asynchronously and calls Init, which fills both fiber items, reads the counts and opens the
 * popup. The slider and the text input both set currentcount, capped at the number of upgrades the
 * current stock allows. The upgrade button sends that count to the server, and a successful reply
 * reloads the inventory, plays the effect and resets both controls to zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class FiberUpgradePopup : DisappearPopupUI
{
    public FiberListItem preFiber;
    public FiberListItem afterFiber;
    public FixedUILabel preCnt;
    public FixedUILabel afterCnt;
    public UISlider fiberUpgradeCountSlider;
    public UIInput fiberUpgradeCountInput;
    public GameObject upgradeEffect;
    public AudioClip effectClip;

    private uint precount;
    private uint aftercount;
    private uint currentcount;
    private uint maxcount;
    private uint upgradecount;
    private uint currentFiberid;

    public static void Create(uint fid)
    {
        // fid is the grade being upgraded from, so any fid above fiberMaxGrade has no next grade
        // and only gets a toast.
        if (fid >= GameManager.fiberMaxGrade + 1)
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("nomoreupgrade"));
        }
        else
        {
            SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(fid));
        }
    }

    private static System.Collections.IEnumerator Load(uint fid)
    {
        var ar = AssetManager.LoadPrefabAsync("uiprefab", "FiberUpgradePopup");
        yield return ar;

        var prefab = ar.asset as GameObject;
        var go = NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.currentUIRoot, prefab);
        FiberUpgradePopup dp = go.GetComponent<FiberUpgradePopup>();
        dp.Init(fid);
    }


    public void Init(uint fiberid)
    {
        currentFiberid = fiberid;
        preFiber.SetFiber(fiberid, Inventory.Instance.GetFiberCount(fiberid));
        afterFiber.SetFiber(fiberid + 1, Inventory.Instance.GetFiberCount(fiberid + 1));

        InitFibers();

        Open();
    }

    private void InitFibers()
    {
        precount = Inventory.Instance.GetFiberCount(currentFiberid);
        aftercount = Inventory.Instance.GetFiberCount(currentFiberid + 1);
        ServerFiberData fiberdata = SingletonMonoBehaviour<GameManager>.Instance.GetFiberDataByID(currentFiberid);
        upgradecount = fiberdata.upgradeCount;

        // Integer division gives the most whole upgrades the stock allows: 23 fibers with an
        // upgradeCount of 5 give a maxcount of 4, with 3 fibers left over.
        maxcount = precount / upgradecount;

        // Resets both controls to zero; currentcount itself is only changed by the two control
        // handlers.
        fiberUpgradeCountInput.value = 0.ToString();
        fiberUpgradeCountSlider.value = 0;
    }

    public void OnUpgradeBtn()
    {
        // A count of zero sends no request.
        if (currentcount == 0u)
            return;

        if (Inventory.Instance.GetFiberByID(currentFiberid) == null)
        {
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, string.Format(Localization.Get("notenoughfiber"), ServerFiberData.FiberName(currentFiberid)), PopupType.OK, SortID.GOLD, 0, null);
            return;
        }

        var sendDic = new Dictionary<string, object>();
        sendDic.Add("invenIDX", Inventory.Instance.GetFiberByID(currentFiberid).Index);
        sendDic.Add("makeCount", currentcount);
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11003, PROTOCOL.QUEST_FIBER_UPGRADE_REQ, OnFiberUpgrade, sendDic, isOpenLoding: true, isOpenError: true, PopupType.YES_NO);
    }

    private void OnUpgradeEffectEnd()
    {
        precount = Inventory.Instance.GetFiberCount(currentFiberid);
        aftercount = Inventory.Instance.GetFiberCount(currentFiberid + 1);

        preCnt.text = precount;
        afterCnt.text = aftercount;

        UpgradeEffectPopup.AddEffect();
    }

    private void OnFiberUpgrade(string json, int ret)
    {
        if (ret == (int)TransactionResult.TR_SUCCESS)
        {
            Inventory.Instance.InitFiber(json);
            InventoryUI.Instance.RefreshItems();

            SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(effectClip);

            // Invoke finds the method by its name, so renaming OnUpgradeEffectEnd breaks this
            // call; the labels are refreshed one second after the effect is shown.
            Invoke("OnUpgradeEffectEnd", 1.0f);

            upgradeEffect.SetActive(true);

            // Recomputes the counts and maxcount from the reloaded inventory and puts both
            // controls back at zero.
            InitFibers();
        }
        else if (ret == 2)
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("nomoreupgrade"));
        }
        else if (ret == 3)
        {
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, string.Format(Localization.Get("notenoughfiber"), ServerFiberData.FiberName(currentFiberid)), PopupType.OK, SortID.GOLD, 0, null);
        }
    }

    public void OnMakeCountChanged()
    {
        uint pcount = currentcount;

        // When the text does not parse, TryParse sets currentcount to 0 and nothing else is
        // updated.
        if (uint.TryParse(UIInput.current.value, out currentcount))
        {
            if (pcount == currentcount)
                return;

            // Typed values above what the stock allows are capped: typing 9 with a maxcount of 4
            // shows 4 and sets the slider to 1.
            if (currentcount > maxcount)
                currentcount = maxcount;

            fiberUpgradeCountInput.label.text = currentcount.ToString();

            if (maxcount == 0)
                fiberUpgradeCountSlider.value = 0f;
            else
                fiberUpgradeCountSlider.value = (float)currentcount / (float)maxcount;
        }
    }

    public void OnSliderChanged()
    {
        float sliderValue = UIProgressBar.current.value;

        // The cast drops the fraction: a slider value of 0.6 with a maxcount of 4 gives 2.4, so
        // currentcount becomes 2.
        currentcount = (uint)(sliderValue * (float)maxcount);

        // This is the number of fibers consumed. With an upgradecount of 5 and a currentcount of
        // 2, the labels preview precount minus 10 in red and aftercount plus 2 in green, using
        // NGUI color tags.
        uint useFiber = currentcount * upgradecount;
        if(useFiber > 0)
        {
            preCnt.text = "[ff0000]" + (precount - useFiber);
            afterCnt.text = "[00ff00]" + (aftercount + currentcount);
        }
        else if(useFiber == 0)
        {
            preCnt.text = precount;
            afterCnt.text = aftercount;
        }

        fiberUpgradeCountInput.label.text = currentcount.ToString();
    }
}
