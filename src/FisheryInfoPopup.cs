/*
 * Shows a popup describing a game mode. The prefab is loaded asynchronously under the popup
 * manager, then Init switches on a mode-specific subset of the infos entries, sets a localized
 * title and opens the popup. Init only ever activates entries and never hides any.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class FisheryInfoPopup : DisappearPopupUI
{
    public GameObject[] infos;
    public UILabel titleLb;

    #region create
    public static void Create(GameMode mode)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(mode));
    }

    static IEnumerator Load(GameMode mode)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "FisheryInfoPopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;
        GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
        go.GetComponent<FisheryInfoPopup>().Init(mode);
    }

    void Init(GameMode mode)
    {
        // Entries shown by mode: PVE uses 5–7, PVP uses 0–3, CONTEST uses 5–6, BOSS uses 0 and
        // 2–5, and GUILD uses 0, 5 and 6. PVE needs at least eight entries. Any other mode shows
        // no entries and keeps the prefab title, but the popup still opens.
        switch(mode)
        {
            case GameMode.PVE:
                for(int i=5; i<8; ++i)
                {
                    infos[i].SetActive(true);
                }
                titleLb.text = Localization.Get("gofishing");
                break;
            case GameMode.PVP:
                for (int i = 0; i < 4; ++i)
                {
                    infos[i].SetActive(true);
                }
                titleLb.text = Localization.Get("pvp");
                break;
            case GameMode.CONTEST:
                for (int i = 5; i < 7; ++i)
                {
                    infos[i].SetActive(true);
                }
                titleLb.text = Localization.Get("competition");
                break;
            case GameMode.BOSS:
                infos[0].SetActive(true);
                infos[2].SetActive(true);
                infos[3].SetActive(true);
                infos[4].SetActive(true);
                infos[5].SetActive(true);
                titleLb.text = Localization.Get("bossbattle");
                break;
            case GameMode.GUILD:
                infos[0].SetActive(true);
                infos[5].SetActive(true);
                infos[6].SetActive(true);
                titleLb.text = Localization.Get("guildfishery");
                break;
        }

        Open();
    }
    #endregion
}
