/*
 * Upgrades fishmeal of one grade into the next grade, whose ID is one higher. Create refuses with
 * a toast when the item's area is already at the last area; otherwise it loads the prefab under
 * the current UI root, and Init shows the current count of both grades. The slider and the text
 * input both set _currentcount, which is capped at _maxcount, the number of upgrades the current
 * stock can pay for. OnUpgradeBtn sends that count. OnFishmealUpgrade reloads the inventory, plays
 * the effect and resets the chooser, and one second later the displayed counts are refreshed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FishmealUpgradePopup : DisappearPopupUI
{
    public DetailBaitMatListItem preFishmeal;
    public DetailBaitMatListItem afterFishmeal;

    public FixedUILabel preCnt;
    public FixedUILabel afterCnt;


    public UISlider fishmealUpgradeCountSlider;
    public UIInput fishmealUpgradeCountInput;

    public GameObject upgradeEffect;

    public AudioClip effectClip;

    /// <summary>
    /// Inventory counts of the current and next grade, the count chosen for upgrading, the largest
    /// affordable count, and how many units one upgrade consumes.
    /// </summary>
    private uint _precount;
    private uint _aftercount;
    private uint _currentcount;

    private uint _maxcount;

    private uint _upgradecount;

    #region create
    
    public static void Create(uint fid)
    {
        ServerFishmealData data = SingletonMonoBehaviour<GameManager>.Instance.GetFishmealData(fid);
        // Integer division turns the area ID into an area index; for example, areaID 305 gives 3,
        // which is blocked when MaxAreaCount is 3.
        if(data.areaID / 100 >= SingletonMonoBehaviour<GameManager>.Instance.MaxAreaCount)
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("nomoreupgrade"));
        }
        else
        {
            SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(fid));
        }
    }

    static IEnumerator Load(uint fid)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "FishmealUpgradePopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;
        GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<UIManager>.Instance.currentUIRoot, prefab);
        go.GetComponent<FishmealUpgradePopup>().Init(fid);
    }
    #endregion

    uint currentFishmealID;
    public void Init(uint fid)
    {
        currentFishmealID = fid;

        preFishmeal.SetFishmeal(fid, Singleton<Inventory>.Instance.GetFishmealCount(fid));

        afterFishmeal.SetFishmeal(fid + 1, Singleton<Inventory>.Instance.GetFishmealCount(fid+1));

        InitFishmeal();

        Open();
    }

    void InitFishmeal()
    {
        _precount = Singleton<Inventory>.Instance.GetFishmealCount(currentFishmealID);
        _aftercount = Singleton<Inventory>.Instance.GetFishmealCount(currentFishmealID + 1);
        ServerFishmealData fmealData = SingletonMonoBehaviour<GameManager>.Instance.GetFishmealData(currentFishmealID);
        _upgradecount = fmealData.upgradeCount;
        // Example: holding 23 units at 5 per upgrade allows 4 upgrades.
        _maxcount = _precount / _upgradecount;

        fishmealUpgradeCountInput.value = "0";
        fishmealUpgradeCountSlider.value = 0;
    }

    public void OnUpgradeBtn()
    {
        // Nothing is sent when no upgrades are chosen.
        if (_currentcount == 0)
        {
            return;
        }

        var param = new Dictionary<string, object>
        {
            { "invenIDX",    Singleton<Inventory>.Instance.GetFishmealByID(currentFishmealID).Index },
            { "makeCount",   _currentcount}
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11003, 1313, OnFishmealUpgrade, param);
    }

    void OnUpgradeEffectEnd()
    {
        // The counts are re-read because the inventory was replaced when the reply arrived.
        _precount = Singleton<Inventory>.Instance.GetFishmealCount(currentFishmealID);
        _aftercount = Singleton<Inventory>.Instance.GetFishmealCount(currentFishmealID + 1);

        preCnt.text = _precount;
        afterCnt.text = _aftercount;
        UpgradeEffectPopup.AddEffect();
    }

    void OnFishmealUpgrade(string json, int ret)
    {
        if (ret == 1)
        {
            Singleton<Inventory>.Instance.InitBaitMats(json);
            InventoryUI.Instance.RefreshItems();

            SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(effectClip);
            // Invoke looks the method up by its name string, so renaming OnUpgradeEffectEnd
            // silently stops the delayed refresh.
            Invoke("OnUpgradeEffectEnd", 1f);
            upgradeEffect.SetActive(true);

            // Recomputes _maxcount from the updated inventory and resets both controls.
            InitFishmeal();
        }
        else if(ret == 2)
        {
            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("nomoreupgrade"));
        }
        else if(ret == 3)
        {

            string str = string.Format(Localization.Get("notenoughitem"), ServerFishmealData.GetFishmealName(currentFishmealID));
            SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, str, PopupType.OK, SortID.GOLD, 0, null, null);
        }
    }

    public void OnMakeCountChanged()
    {
        // The previous count is kept so that unchanged input returns early. If parsing fails,
        // TryParse still writes 0 into _currentcount, and the labels and slider are left
        // unchanged.
        uint nowcount = _currentcount;

        if(uint.TryParse(UIInput.current.value, out _currentcount))
        {
            if (nowcount == _currentcount) return;
            if (_currentcount > _maxcount)
            {
                _currentcount = _maxcount;
            }
            fishmealUpgradeCountInput.label.text = _currentcount.ToString();

            if(_maxcount == 0)
            {
                fishmealUpgradeCountSlider.value = 0;
            }
            else
            {
                // The slider shows the chosen share of the maximum; 2 of 4 places it at 0.5.
                fishmealUpgradeCountSlider.value = (float)_currentcount / (float)_maxcount;
            }
        }
    }

    public void OnSliderChanged()
    {
        float prevalue = UIProgressBar.current.value;
        // The slider value maps to a count by truncation: 0.6 with a maximum of 4 gives 2. The
        // preview then subtracts 2 × 5 = 10 from 23 in red and adds 2 to the next grade in green.
        _currentcount = (uint)(prevalue * _maxcount);
        uint upusecount = _currentcount * _upgradecount;

        if(upusecount > 0)
        {
            preCnt.text = "[ff0000]" + (_precount - upusecount);
            afterCnt.text = "[00ff00]" + (_aftercount + _currentcount);
        }
        else if(upusecount == 0)
        {
            preCnt.text = _precount;
            afterCnt.text = _aftercount;
        }

        fishmealUpgradeCountInput.label.text = _currentcount.ToString();
    }
}
