/*
 * Opens the ranking popup for one boss battle. Create loads the prefab asynchronously, then Init
 * parses the JSON into a BossResultList with JsonUtility, whose keys must match that struct's
 * field names, and hands it with the battle info to the wrap content before opening.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossResultPopup : DisappearPopupUI
{
    public BossResultWrapContent wrapContent;
    
    public static void Create(BossBattleInfo info, string json)
    {
        CoroutineManager.Instance.SetCoroutine(Load(info, json));
    }

    static IEnumerator Load(BossBattleInfo info, string json)
    {
        var ar = AssetManager.LoadPrefabAsync("uiprefab", "BossResultPopup");
        yield return ar;

        var prefab = ar.asset as GameObject;

        var go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);

        var p = go.GetComponent<BossResultPopup>();

        p.Init(info, json);
    }

    void Init(BossBattleInfo info, string json)
    {
		BossResultList list = JsonUtility.FromJson<BossResultList>(json);

        wrapContent.Init(list, info);

        Open();
    }
}
