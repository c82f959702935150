/*
 * Lets the player pick a display language. Create starts a coroutine that loads the prefab
 * asynchronously, attaches it under the popup root and calls Init. Init checks the toggle whose
 * name matches the current language and records that as the pending code. Toggle changes update
 * only the pending code. Back closes at once when the language is unchanged. Otherwise it sends
 * the code to the server and applies it locally only after a successful reply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class LanguagePopup : DisappearPopupUI
{
    /// <summary>
    /// Each toggle's GameObject name is compared with Localization.language, so the names must be
    /// language codes.
    /// </summary>
    public UIToggle[] togleBtns;

    private string _languageCode;

    public static void Create()
    {
        CoroutineManager.Instance.SetCoroutine(Load());
    }

    private static IEnumerator Load()
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "LanguagePopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;

        GameObject go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);
        go.GetComponent<LanguagePopup>().Init();
        yield break;
    }

    private void Init()
    {
        foreach (UIToggle toggle in togleBtns)
        {
            if (toggle.gameObject.name.Equals(Localization.language))
            {
                // The second argument false checks the toggle without raising its change
                // notification.
                toggle.Set(true, false);
            }
        }
        _languageCode = Localization.language;
        Open();
    }

    public void OnChangedToggle()
    {
        // Only the toggle being switched on changes the pending code; the one switched off in the
        // same group is ignored.
        if ( UIToggle.current.value ) _languageCode = UIToggle.current.name;
    }

    public override void Back()
    {
        if (Localization.language.Equals(_languageCode))
        {
            base.Back();
        }
        else
        {
            Dictionary<string, object> sendData = new Dictionary<string, object>();
            sendData.Add("languageCode", _languageCode);

            NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11001, 1107, OnSetLanguageCode, sendData, true, true, PopupType.YES_NO);
        }
    }

    /// <summary>
    /// Any ret other than 1 leaves the language unchanged and the popup open.
    /// </summary>
    public void OnSetLanguageCode(string json, int ret)
    {
        if (ret == 1)
        {
            Localization.language = _languageCode;

            base.Back();
        }
    }
}
